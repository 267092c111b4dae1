/*
 * Animates the sky. The sunlight turns at 10 degrees per second, weather alternates on a random
 * timer between dry and wet phases that fade snowfall in or out, and sunbeam bursts briefly
 * brighten the light during dry phases. Light changes are coroutines that run in parallel with
 * Update. StartRain and StopRain step the rain particles and rain sound up or down over two
 * 10-second stages.
 */
using UnityEngine;
using System.Collections;

public class WeatherManager : MonoBehaviour
{
	[SerializeField] private Light sunlight;
	[SerializeField] private ParticleSystem rainDrops;
	[SerializeField] private ParticleSystem rainGround;
	[SerializeField] private ParticleSystem sunbeams;
	[SerializeField] private ParticleSystem snowFall;

	[SerializeField] private AudioClip rainSound;

	public static Light Sunlight
	{
		get
		{
			return instance.sunlight;
		}
	}

	#region private variables
	private float rainTimer;
	private float sunbeamTimer;
	private Transform sunlightTransform;
	private bool isRaining;
	private int? rainSoundIndex;

	private static WeatherManager instance;
	#endregion

	#region private methods

	void Awake()
	{
		instance = this;

		// isRaining starts true so that the first SetNewRainTimer call flips it to false. The
		// weather therefore begins with a dry phase of 100 to 300 seconds, and NewSunbeam here
		// does not brighten the light.
		sunlight.intensity = 0.475f;
		isRaining = true;

		rainDrops.enableEmission = false;
		rainGround.enableEmission = false;
		snowFall.enableEmission = false;

		NewSunbeam();
		SetNewRainTimer();

		sunlightTransform = sunlight.transform;
		// Starts the sun at a random heading so each session shows a different time of day.
		sunlightTransform.eulerAngles = new Vector3(sunlightTransform.eulerAngles.x, (Random.value * 360f), sunlightTransform.eulerAngles.z);
	}

	void Update()
	{
		// At 10 degrees per second, one full turn takes 36 seconds.
		sunlightTransform.eulerAngles = new Vector3(sunlightTransform.eulerAngles.x, sunlightTransform.eulerAngles.y + (10f * Time.deltaTime), sunlightTransform.eulerAngles.z);
		rainTimer -= Time.deltaTime;

		if (rainTimer < 0f)
		{
			SetNewRainTimer();
		}

		sunbeamTimer -= Time.deltaTime;

		if (sunbeamTimer < 0f)
		{
			// A due sunbeam waits until the heading passes 330 degrees, which is about 3 seconds
			// of each turn. The timer stays negative until then.
			if (sunlightTransform.eulerAngles.y > 330f)
			{
				NewSunbeam();
			}
		}
	}

	private void SetNewRainTimer()
	{
		isRaining = !isRaining;

		if (isRaining)
		{
			// A wet phase lasts 250 to 500 seconds; a dry phase lasts 100 to 300 seconds.
			rainTimer = 250f + Random.value * 250f;
			StartCoroutine(StartSnow());
		}
		else
		{
			rainTimer = 100f + Random.value * 200f;
			StartCoroutine(StopSnow());
		}
	}

	private void NewSunbeam()
	{
		sunbeamTimer = 40f + Random.value * 300f;

		if (!isRaining)
		{
			// Brightens from the current level to 0.6 over 3 seconds. The second coroutine waits 5
			// seconds, then returns the light to 0.475 over 3 seconds.
			StartCoroutine(SetLightIntensity(0.6f, 3f, 0f));
			StartCoroutine(SetLightIntensity(0.475f, 3f, 5f));
			sunbeams.Play();
		}
	}

	private IEnumerator StartRain()
	{
		StartCoroutine(SetLightIntensity(0.4f, 10f, 0f));
		rainDrops.enableEmission = true;
		rainGround.enableEmission = true;
		rainDrops.emissionRate = 50f;
		rainGround.emissionRate = 50f;

		if (AudioManager.GetSoundVolume() > 0f)
		{
			rainSoundIndex = AudioManager.FadeInMusic(rainSound, 0.3f);
		}

		yield return new WaitForSeconds(10f);
		rainDrops.emissionRate = 200f;
		rainGround.emissionRate = 200f;

		if (AudioManager.GetSoundVolume() > 0f)
		{
			// Only called with a stored index. This works because the same volume check came
			// before FadeInMusic stored rainSoundIndex.
			AudioManager.FadeMusic((int)rainSoundIndex, 0.6f);
		}

		yield return new WaitForSeconds(10f);
		rainDrops.emissionRate = 1000f;
		rainGround.emissionRate = 1000f;

		if (AudioManager.GetSoundVolume() > 0f)
		{
			AudioManager.FadeMusic((int)rainSoundIndex, 1f);
		}
	}

	private IEnumerator StopRain()
	{
		StartCoroutine(SetLightIntensity(0.475f, 10f, 0f));
		rainDrops.emissionRate = 200f;
		rainGround.emissionRate = 200f;

		if (rainSoundIndex != null && AudioManager.GetSoundVolume() > 0f)
		{
			AudioManager.FadeMusic((int)rainSoundIndex, 0.6f);
		}

		yield return new WaitForSeconds(10f);
		rainDrops.emissionRate = 50f;
		rainGround.emissionRate = 50f;

		if (rainSoundIndex != null)
		{
			AudioManager.FadeOutMusic((int)rainSoundIndex);
			rainSoundIndex = null;
		}

		yield return new WaitForSeconds(10f);
		rainDrops.enableEmission = false;
		rainGround.enableEmission = false;
	}

	private IEnumerator StartSnow()
	{
		snowFall.enableEmission = true;
		snowFall.emissionRate = 40f;

		yield return new WaitForSeconds(15f);

		// After 15 seconds, settles on a random rate from 80 to 219 particles, since the integer
		// Random.Range excludes its upper bound.
		snowFall.emissionRate = (float)Random.Range(80, 220);
	}

	private IEnumerator StopSnow()
	{
		snowFall.emissionRate = 40f;

		yield return new WaitForSeconds(20f);

		snowFall.enableEmission = false;
	}

	private IEnumerator SetLightIntensity(float val, float time, float delay)
	{
		while (delay > 0f)
		{
			delay -= Time.deltaTime;
			yield return null;
		}

		// The rate is fixed from the intensity when the delay ends. For example, going from 0.475
		// to 0.6 over 3 seconds adds about 0.042 per second.
		float changePerSecond = (val - sunlight.intensity) / time;

		while (time > 0f)
		{
			time -= Time.deltaTime;
			sunlight.intensity += changePerSecond * Time.deltaTime;
			yield return null;
		}
	}

	private IEnumerator SetLightColor(Color color, float time, float delay)
	{
		while (delay > 0f)
		{
			delay -= Time.deltaTime;
			yield return null;
		}

		float maxTime = time;
		Color startColor = sunlight.color;

		while (time > 0f)
		{
			time -= Time.deltaTime;
			// The lerp factor runs from 1 down to 0, so the color moves from the starting color
			// toward the target.
			sunlight.color = Color.Lerp(color, startColor, (time / maxTime));
			yield return null;
		}
	}

	#endregion
}
