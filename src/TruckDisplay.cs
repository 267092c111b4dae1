/*
 * Places a truck on the x axis each frame from its entry in TradingManager.Trucks, found through
 * TruckID in Initialize, which must run first. While more than half the trip remains, the truck
 * drives away with product cargo, steam and a departure sound. Afterwards it comes back and lines
 * up by index, showing money cargo while the truck holds money. It toots after a delay.
 */
using UnityEngine;

public class TruckDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject cargoProduct;
    [SerializeField]
    private GameObject cargoMoney;
    [SerializeField]
    private ParticleSystem steam;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip truckIncomingSound;
    [SerializeField]
    private AudioClip truckDrivingAwaySound;
    [SerializeField]
    private AudioClip truckTootSound;

    public int TruckID;
    public float StartPositionX;

    private int truckIndex;
    private float truckQueuePosition;

    public void Initialize()
    {
        truckIndex = TradingManager.Trucks.FindIndex(obj => obj.ID == TruckID);
    }

    private void Update()
    {
        if (GameManager.Player != null)
        {
            // The trip lasts 30 seconds per player level, capped at 600, so level 5 gives 150.
            float driveDuration = Mathf.Min(30 * GameManager.Player.Level, 600);
            // A negative transit time is clamped to zero.
            float transitDuration = TradingManager.Trucks[truckIndex].TransitDuration > 0 ? TradingManager.Trucks[truckIndex].TransitDuration : 0;

            float posX;

            if (transitDuration > driveDuration * 0.5f)
            {
                // With drive 150 and transit 100, posX is StartPositionX + 100, and it grows as
                // transit falls toward 75.
                posX = StartPositionX + ((driveDuration - transitDuration)*2);

                if(AudioManager.GetSoundVolume() > 0 && !audioSource.isPlaying)
                {
                    audioSource.clip = truckDrivingAwaySound;
                    audioSource.Play();
                }

                if(!steam.isPlaying)
                    steam.Play();

                if(!cargoProduct.activeSelf)
                {
                    cargoProduct.SetActive(true);
                    cargoMoney.SetActive(false);
                }
            }
            else
            {
                // Each index adds 1.25 to the queue offset; a larger offset shrinks at 0.25 per
                // second and never drops below that floor.
                if (truckQueuePosition <= truckIndex * 1.25f)
                    truckQueuePosition = truckIndex * 1.25f;
                else
                    truckQueuePosition -= Time.deltaTime * 0.25f;

                // With transit 40 and offset 1.25, posX is StartPositionX - 81.25, and the truck
                // reaches StartPositionX - 1.25 at zero.
                posX = StartPositionX - truckQueuePosition - (transitDuration*2);

                if (!audioSource.isPlaying && AudioManager.GetSoundVolume() > 0)
                {
                    if (transitDuration > 0)
                    {
                        audioSource.clip = truckIncomingSound;
                        audioSource.Play();
                    }
                    else if (transitDuration <= 0 && TradingManager.Trucks[truckIndex].Money > 0 && !TutorialManager.TutorialActive)
                    {
                        audioSource.clip = truckTootSound;
                        // The toot is scheduled 30 seconds ahead, and only while money waits and
                        // no tutorial runs.
                        audioSource.PlayDelayed(30);
                    }
                }
                else if (audioSource.clip == truckTootSound && TradingManager.Trucks[truckIndex].Money <= 0)
                {
                    // Cancels a pending toot once the money has been collected.
                    audioSource.Stop();
                }

                if (transitDuration > 0 && !steam.isPlaying)
                    steam.Play();
                else if (transitDuration <= 0 && steam.isPlaying)
                    steam.Stop();

                cargoMoney.SetActive(TradingManager.Trucks[truckIndex].Money > 0);

                if(cargoProduct.activeSelf)
                    cargoProduct.SetActive(false);
            }

            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
        }
    }

    public void OnClick()
    {
        // Every truck forwards its click to the trading post's Action.
        BuildingTradingPost.Instance.Action(false);
    }
}
