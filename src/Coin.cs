using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves one icon along an arc toward endPosition, then pops and destroys it.
/// </summary>
public class Coin : MonoBehaviour
{
    public Vector3 endPosition;
    public Vector3 startPosition;
    public float delay;

    public NormalSoundType sound;

    private bool scaled;
    private float journeyTime = 1.25f;
    private float minJourneyTime = 0.75f;
    private float startTime = -1;

    private void Start()
    {
        // Steps every 0.01 s after the delay, independently of frame rate.
        this.InvokeRepeating("Move", delay, 0.01f);
    }

    private void Move()
    {
        if (startTime < 0f)
        {
            startTime = Time.time;
            // The sound plays on the first step, after the stagger delay, so each icon sounds as
            // it launches.
            HESingleton<AudioManager>.Instance.PlaySound(sound);
        }

        // Calculate the middle point of the start and end positions.
        // Make sure the middle position is lower than the others,
        // so the flight path is an arc instead of a straight line.
        var mid = (endPosition + startPosition) * 0.5f;
        mid -= new Vector3(0, 60, 0);

        // Calculate vectors from the middle position to the other two positions,
        // to be passed into the Slerp function below.
        var center1 = startPosition - mid;
        var center2 = endPosition - mid;

        // Journey time shrinks toward the minimum as elapsed time grows, speeding the icon up;
        // once elapsed reaches 1 s, Lerp clamps to exactly minJourneyTime.
        journeyTime = Mathf.Lerp(journeyTime, minJourneyTime, Time.time - startTime);
        var fractionOfJourney = (Time.time - startTime) / journeyTime;

        transform.position = Vector3.Slerp(center1, center2, fractionOfJourney);  // Animate along the arc!
        transform.position += mid;

        // Final position check and little animation to finish off the clip.
        if (journeyTime == minJourneyTime && !scaled)
        {
            scaled = true;
            transform.DOScale(Vector3.one * 1.5f, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    transform.DOScale(Vector3.one, 0.1f).OnComplete(() =>
                        {
                            GameObject.Destroy(transform.gameObject);
                        });
                });
        }
    }
}
