/*
 * Plays a short jab on a hand transform. Over the first half of the duration the hand moves along
 * the aim direction and grows. Over the second half it returns to the rest pose captured in Awake.
 * A new call stops any running jab, so its first frame snaps the hand back to rest before
 * extending again.
 */
using UnityEngine;
using System.Collections;

public class PunchEffect : MonoBehaviour
{
    [Header("Assign the hand transform")]
    public Transform rightHand;

    [Header("Punch Motion")]
    public float extendDistance = 0.25f;
    public float scaleMultiplier = 1.4f;
    public float duration = 0.1f;

    private Vector3 startLocalPos;
    private Vector3 startLocalScale;

    private Coroutine routine;

    void Awake()
    {
        if (rightHand == null)
            rightHand = transform;

        // The rest pose is captured once here, and every punch lerps out from it and back to it.
        startLocalPos = rightHand.localPosition;
        startLocalScale = rightHand.localScale;
    }

    public void PlayPunch(Vector2 aimDirWorld)
    {
        // Stopping first keeps two coroutines from writing the hand's transform at the same time.
        if (routine != null)
            StopCoroutine(routine);

        routine = StartCoroutine(PunchRoutine(aimDirWorld));
    }

    IEnumerator PunchRoutine(Vector2 aimDirWorld)
    {
        // The world aim is converted into the parent's space because localPosition is measured
        // there.
        Vector3 aimLocal =
            rightHand.parent.InverseTransformDirection(
                (Vector3)aimDirWorld.normalized
            );

        Vector3 targetPos =
            startLocalPos + aimLocal * extendDistance;

        Vector3 targetScale =
            startLocalScale * scaleMultiplier;

        // With a duration of 0.1, the hand spends 0.05 going out and 0.05 coming back. At the
        // midpoint it is offset 0.25 units and scaled 1.4 times.
        float half = duration * 0.5f;
        float t = 0f;

        while (t < half)
        {
            float k = t / half;
            rightHand.localPosition = Vector3.Lerp(startLocalPos, targetPos, k);
            rightHand.localScale = Vector3.Lerp(startLocalScale, targetScale, k);
            t += Time.deltaTime;
            yield return null;
        }

        t = 0f;
        while (t < half)
        {
            float k = t / half;
            rightHand.localPosition = Vector3.Lerp(targetPos, startLocalPos, k);
            rightHand.localScale = Vector3.Lerp(targetScale, startLocalScale, k);
            t += Time.deltaTime;
            yield return null;
        }

        // Sets the exact rest pose, because the loops exit with k still below 1.
        rightHand.localPosition = startLocalPos;
        rightHand.localScale = startLocalScale;
        routine = null;
    }
}
