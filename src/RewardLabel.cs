/*
 * After setValue, waits delay seconds, spawns rewardEffect, and then counts the label up to the
 * target over duration. It ends with a sound and sparkleEffect.
 */
using UnityEngine;

public class RewardLabel : MonoBehaviour
{
	public float     duration;
	public float     delay;
	public Transform rewardEffect;
	public Transform sparkleEffect;
	public tk2dTextMesh    textLabel;
	
	protected float delayLeft;
	protected float timeLeft;
	protected int   targetValue;
	
	void Start ()
	{
	}

	void Update ()
	{
		if (delayLeft > 0)
		{
			delayLeft -= Time.deltaTime;
			if (delayLeft <= 0)
			{
				playAnimation(rewardEffect);
			}
			return;
		}

		if (timeLeft > 0)
		{
			if (timeLeft < duration - 0.5)
			{
				textLabel.gameObject.SetActive(true);
			}
			// The value is the truncated share of elapsed time: duration 2, target 100 and
			// timeLeft 0.5 give 75. The label appears after the first half second.
			int value = (int)(((duration - timeLeft) / duration) * targetValue);
			textLabel.text = "" + value;
			timeLeft -= UnityEngine.Time.deltaTime;

			// A target of 0 matches at once, so the count ends on its first frame.
			if((timeLeft <= 0 && targetValue > 0) ||  value == targetValue)
			{
				Managers.Audio.PlaySound("victory_loot");
				playAnimation(sparkleEffect);
				textLabel.text = "" + targetValue;
				timeLeft = 0;
			}
		}
	}
	


	protected Transform playAnimation(Transform anim)
	{
		Transform sparkle = (Transform) Instantiate(anim);
		sparkle.parent = transform;
		sparkle.localPosition = new Vector3(0, 0, 1);
		return sparkle;
	}

	public void setValue(int v){
		timeLeft = duration;
		delayLeft = delay;
		targetValue = v;
		textLabel.gameObject.SetActive(false);
	}
}
