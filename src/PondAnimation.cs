/*
 * Plays the pond animation and both particle systems after 5 seconds, then again every 4 to 10
 * seconds at random.
 */
using UnityEngine;

public class PondAnimation : MonoBehaviour
{
    [SerializeField]
    private Animation ani;
    [SerializeField]
    private ParticleSystem particle1;
    [SerializeField]
    private ParticleSystem particle2;

    private float timer = 5;

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 4 + Random.value * 6;
            ani.Play();
            particle1.Play();
            particle2.Play();
        }
    }
}
