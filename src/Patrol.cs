/*
 * Makes the object shuttle between its start point and a random point ahead, pausing a random time
 * between flights. Update counts down only while no flight runs, then starts the FlyToward
 * coroutine and flips isForward, so flights alternate outward and back. The random source is
 * static and shared by all instances.
 */
using System;
using System.Collections;
using UnityEngine;
using Zaldatra.Utils;

public class Patrol : MonoBehaviour
{
    public float FlySpeed = 150;
    public float LerpSpeed = 0.5f;
    public Vector2 DistanceRange = new Vector2(400, 600);
    public Vector2 TimeBetween = new Vector2(10, 15);

    private WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

    private float timeTillNext;
    private bool isInBehavior;

    private bool isForward = false;
    private Vector3 startPosition;
    private static System.Random random = new System.Random();

    void Start()
    {
        startPosition = transform.position;

        // The first wait is anywhere from 0 to TimeBetween.y, so instances started together fly at
        // staggered times.
        timeTillNext = (float)random.NextDouble() * TimeBetween.y;
    }

    void Update()
    {
        if (!isInBehavior)
        {
            timeTillNext -= Time.deltaTime;
            if (timeTillNext < 0)
            {
                var finalPosition = Vector3.zero;

                if (isForward)
                {
                    finalPosition = startPosition;

                }
                else
                {
                    float distance = (float)random.NextDouble() * (DistanceRange.y - DistanceRange.x) + DistanceRange.x;
                    finalPosition = transform.position + (transform.forward * distance);
                }

                float newTime = (float)random.NextDouble() * (TimeBetween.y - TimeBetween.x) + TimeBetween.x;
                // The countdown pauses during the flight, so this wait starts when the object
                // arrives.
                timeTillNext = newTime;

                StartCoroutine(FlyToward(finalPosition));

                isForward = !isForward;
            }
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        isInBehavior = false;
    }

    private IEnumerator FlyToward(Vector3 finalPosition)
    {
        isInBehavior = true;
        Vector3 targetPosition = transform.position;
        // The target point advances at FlySpeed while the object lerps toward it and trails
        // behind. Because y follows the object, arrival is judged in the horizontal plane, within
        // 0.1.
        while (Mathf.Abs((transform.position - finalPosition).magnitude) > .1f)
        {
            finalPosition.y = transform.position.y;
            targetPosition = Vector3.MoveTowards(targetPosition, finalPosition, Time.deltaTime * FlySpeed);
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * LerpSpeed);
            yield return endOfFrame;
        }
        isInBehavior = false;
    }
}
