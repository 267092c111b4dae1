/*
 * Gives each fish its own countdown; when it expires, the fish jumps to a random point and plays
 * its animation and particles. The boat animation restarts whenever it stops.
 */
using UnityEngine;

public class FishingHutAnimation : MonoBehaviour
{
    [SerializeField]
    private Transform[] transformFish;
    [SerializeField]
    private Animation[] animationFish;
    [SerializeField]
    private ParticleSystem[] particleFish;
    [SerializeField]
    private Animation animationBoat;
    [SerializeField]
    private Transform[] transformFishPoints;

    /// <summary>
    /// The first jumps come after 2 and 5 seconds, with one timer per fish index.
    /// </summary>
    private float[] timer = new float[] { 2, 5 };

    private void Update()
    {
        for (int i = 0; i < transformFish.Length; i++)
        {
            timer[i] -= Time.deltaTime;
            if (timer[i] <= 0)
            {
                transformFish[i].position = transformFishPoints[Random.Range(0, transformFishPoints.Length)].position;
                animationFish[i].Play();
                particleFish[i].Play();
                // The next jump comes between 1.5 and 3 seconds later.
                timer[i] = 1.5f + Random.value * 1.5f;
            }
        }

        if (!animationBoat.isPlaying)
            animationBoat.Play();
    }
}
