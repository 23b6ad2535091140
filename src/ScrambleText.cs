/*
 * Shows a message with a few characters that keep changing to random ones. Scramble sets the text
 * mesh, message and timing, and creates count ScrambledLetter slots. Update then advances each
 * slot's timer and writes prefix, the current characters and suffix to the mesh each frame, until
 * EndScramble clears the mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Constantly scrambles the text of a tk2d TextMesh
/// </summary>
public class ScrambleText : MonoBehaviour 
{
	public tk2dTextMesh TextToScamble = null;
	
	[SerializeField]
	private string prefix = null;
	[SerializeField]
	private string suffix = null; 

	[SerializeField]
	private string message = null;
	private string scrambledMessage = string.Empty;

	private float switchChance = 0.1f;
	private float switchDelay = 1f;

	private List<ScrambledLetter> ScrambledLetters = new List<ScrambledLetter>();
	
	[Serializable]
	public class ScrambledLetter
	{
		public ScrambledLetter(int randomTo, float delay)
		{
			scrambledChar = UnityEngine.Random.Range(0, randomTo);
			waitDelay = delay;
			waitTime = UnityEngine.Random.Range(0f, delay);
		}
		
		public int scrambledChar;
		public float waitDelay;
		public float waitTime;
	}
	
	public void Scramble(tk2dTextMesh textMesh, string text, int count, float speed = .1f, 
	                     float changeChance = .1f, float changeDelay = 1f, string prefix = "", string suffix = "")
	{
		TextToScamble = textMesh;
		this.message = text;
		this.prefix = prefix;
		this.suffix = suffix;
		switchChance = changeChance;
		switchDelay = changeDelay;
		scrambledMessage = message;
		
		ScrambledLetters.Clear();
		
		for(var i = 0; i < count; i++)
		{
			// message must be non-empty when count is above zero, since each slot's index comes
			// from Range(0, message.Length).
			ScrambledLetters.Add(new ScrambledLetter(message.Length, speed));
		}
	}

	public void EndScramble()
	{
		TextToScamble = null;
	}
	
	
	void Update()
	{
		if (TextToScamble != null)
		{
			char[] chars = scrambledMessage.ToCharArray();

			foreach (ScrambledLetter letter in ScrambledLetters)
			{
				letter.waitTime -= Time.deltaTime;
				if (letter.waitTime < 0)
				{
					letter.waitTime = letter.waitDelay ;
					// Range(0, 100) returns 0 to 99, so a chance of 0.1 passes for 0 to 10, which
					// is 11 times in 100. The slot then restores the true character and jumps to a
					// new index.
					if (UnityEngine.Random.Range(0, 100) <= switchChance * 100)
					{
						letter.waitTime = switchDelay;
						chars[letter.scrambledChar] = message[letter.scrambledChar];
						letter.scrambledChar = UnityEngine.Random.Range( 0, chars.Length );
					}
					else
					{
						chars[letter.scrambledChar] = Char.ToUpper(Convert.ToChar(UnityEngine.Random.Range(32, 127)));
					}
				}
			}

			scrambledMessage = new string(chars);
			TextToScamble.text = prefix + scrambledMessage + suffix;
		}
	}
	
	private int GetNextRandomLetter(int max)
	{
		int ret = -1;
		do
		{
			ret = UnityEngine.Random.Range(0, max);
		} while (max < ScrambledLetters.Count && !ScrambledLetters.TrueForAll(letter=> letter.scrambledChar != ret));
		return ret;
	}
}
