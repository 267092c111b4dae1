/*
 * Keeps a stable's animal models in line with the owned animal count and its productions.
 * InstantiateAnimals adds models on random free spawn points, or removes one surplus model per
 * shop update. SetFatAnimals runs a frame after each request, makes as many animals fat as the
 * building has productions, and sets the finished and sleep displays. The lean animal nearest the
 * pointer can be enlarged, and Update plays animal sounds on a random timer.
 */
using System.Collections;
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries

using UnityEngine;

public class BuildingStable : BuildingMoveable
{
    #region Enums & Structs



    #endregion

    #region Unity Editor

    public List<Transform> AnimalSpawnPoints = new List<Transform>();
    public float CameraMoveToBuildingSpeed;
    public ParticleSystem AnimalSpawnParticle;

    #endregion

    #region Events


    #endregion

    #region Properties

    /// <summary>
    /// Shown animal models, each parented to its spawn point; the free-point search relies on that
    /// parent.
    /// </summary>
    private readonly List<Animal> animals = new List<Animal>();
    private float animalSoundTimer = 0;

    /// <summary>
    /// Starts true, so requests are ignored until LateStart; SetFatAnimals also sets it for the
    /// frame it waits.
    /// </summary>
    private bool isChangingState = true;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private GameObject particleFinished;

    private UIObjectInfoDisplay sleepDisplay;

    #endregion

    #region Methods

    #region Unity Methods
    #endregion

    #region Custom Methods

    public override void LateStart()
    {
        isChangingState = false;

        // At start, animals appear without the bought-animal camera sequence.
        InstantiateAnimals(true);

        if (!isChangingState)
        {
            StartCoroutine(SetFatAnimals());
        }

        AudioManager.AmbientAudioSources.Add(audioSource);
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            if (!isChangingState)
            {
                StartCoroutine(SetFatAnimals());
            }
        }
        else if (buildingState == BuildingActionState.Shop)
        {
            // A shop change may add or remove animals before the fat states are rechecked.
            InstantiateAnimals(false);

            if (!isChangingState)
            {
                StartCoroutine(SetFatAnimals());
            }
        }
    }

    private void InstantiateAnimals(bool gameStart)
    {
        ProductionManager.Animal animal = ProductionManager.Animals.Find(obj => obj.BuildingID == data.ID);

        // Spawning is capped by free spawn points: with Amount 5, 2 shown and 4 points, the loop
        // stops after 2 new models.
        if (animal != null && animals.Count < animal.Amount)
        {
            int newAmount = animal.Amount - animals.Count;

            // Animals beyond the free spawn points are owned but not shown.
            for (int i = 0; i < newAmount && animals.Count < AnimalSpawnPoints.Count; i++)
            {
                GameObject animalGO = (GameObject)Resources.Load("Animals/Animal" + animal.ID);
                if (animalGO != null)
                {
                    Animal instantiatedAnimal = ((GameObject)Instantiate(animalGO)).GetComponent<Animal>();

                    // The retry loop can end because fewer animals than spawn points exist and
                    // each animal occupies its own point.
                    int randomSpawnPointNumber = 0;
                    // Picks random free spawn points.
                    do
                    {
                        randomSpawnPointNumber = Random.Range(0, AnimalSpawnPoints.Count);
                    }
                    while (animals.Exists(obj => obj.transform.parent == AnimalSpawnPoints[randomSpawnPointNumber]));

                    instantiatedAnimal.transform.parent = AnimalSpawnPoints[randomSpawnPointNumber];
                    instantiatedAnimal.transform.localPosition = Vector3.zero;
                    instantiatedAnimal.transform.localEulerAngles = new Vector3(0, Random.value * 360, 0);
                    animals.Add(instantiatedAnimal);
                    if (!gameStart)
                    {
                        StartCoroutine(ShowBoughtAnimalAnimation(instantiatedAnimal));
                    }
                }
                else
                {
                    Debug.LogWarning("No Resource available for Animals/Animal" + animal.ID);
                }
            }
        }
        else if (!gameStart)
        {
            // With no matching entry, or more shown than owned, the last shown animal is removed.
            // Each call removes at most one, so 3 shown and 1 owned needs two calls.
            if (animals.Count > 0 && (animal == null || animals.Count > animal.Amount))
            {
                Animal lastAnimal = animals[animals.Count - 1];
                animals.Remove(lastAnimal);
                Destroy(lastAnimal.gameObject);
            }
        }
    }

    private IEnumerator SetFatAnimals()
    {
        isChangingState = true;
        yield return null;
        isChangingState = false;

        int productionCount = ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID).Count;
        int fatCount = animals.FindAll(obj => obj.IsFat).Count;
        // The difference decides the direction. With 3 productions and 1 fat animal, two passes
        // each look for a lean animal and set it fat; with more fat animals than productions, fat
        // animals are set lean.
        if (productionCount != fatCount)
        {
            for (int i = 0; i < Mathf.Abs(productionCount - fatCount); i++)
            {
                Animal animal = animals.Find(obj => obj.IsFat == productionCount < fatCount);
                if (animal != null)
                {
                    animal.SetState(productionCount > fatCount);
                }
            }
        }
        
        // Any production of this stable with no time left counts as finished; no Started check
        // applies here.
        bool isFinished = ProductionManager.Productions.Exists(obj => obj.BuildingID == data.ID.Value && obj.Duration <= 0);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);

        SetSleepDisplay(productionCount == 0);
    }

    private void SetSleepDisplay(bool setActive)
    {
        if (GameManager.ActualVisitedFriendID == null)
        {
            if (setActive && sleepDisplay == null)
            {
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
            }
            else if (!setActive && sleepDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
            }
        }
    }

    /// <summary>
    /// The new animal stays hidden for the camera's move time plus 0.25 seconds, then appears with
    /// a spawn particle. After 2 seconds the camera returns to the stored position.
    /// </summary>
    private IEnumerator ShowBoughtAnimalAnimation(Animal animal)
    {
        animal.gameObject.SetActive(false);
        CameraController.StorePosition();
        CameraController.CenterOnPoint(new Vector2(transform.position.x, transform.position.z), CameraMoveToBuildingSpeed, 4.5f);
        yield return new WaitForSeconds(CameraMoveToBuildingSpeed + 0.25f);
        animal.gameObject.SetActive(true);

        Instantiate(AnimalSpawnParticle, animal.transform.position, AnimalSpawnParticle.transform.rotation);
        yield return new WaitForSeconds(2);
        CameraController.MoveToStoredPosition(CameraMoveToBuildingSpeed);
    }

    public void HighlightAnimalForProduction()
    {
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("Floor");
        // A raycast from the last input position onto the Floor layer gives the point to measure
        // against; without a hit or without animals, nothing changes.
        if (animals.Count > 0 && Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hit, Mathf.Infinity, layerMask))
        {
            // Lean animals sort first, nearest to the hit point ahead, and fat animals sort last,
            // so the enlarged first entry is fat only when all animals are.
            animals.Sort((x, y) =>
            {
                if (x.IsFat && y.IsFat || x == y)
                {
                    return 0;
                }
                else if (x.IsFat)
                {
                    return 1;
                }
                else if (y.IsFat)
                {
                    return -1;
                }
                else
                {
                    return Vector3.Distance(hit.point, x.transform.position) < Vector3.Distance(hit.point, y.transform.position) ? -1 : 1;
                }
            });

            animals[0].transform.localScale = Vector3.one * 1.5f;
            for (int i = 1; i < animals.Count; i++)
            {
                animals[i].transform.localScale = Vector3.one;
            }
        }
    }

    public void ResetHighlightForProduction()
    {
        for (int i = 0; i < animals.Count; i++)
        {
            animals[i].transform.localScale = Vector3.one;
        }
    }

    public void PlayAnimalSound()
    {
        if (animals != null && animals.Count > 0)
        {
            // The clip is drawn from the first animal's sounds; it is set but not played when the
            // sound volume is zero.
            audioSource.clip = animals[0].Sounds[Random.Range(0, animals[0].Sounds.Count)];

            if (AudioManager.GetSoundVolume() > 0)
            {
                audioSource.Play();
            }

            // The next sound comes after 5 to 70/count seconds, e.g. 5 to 10 with 7 animals, so
            // bigger herds call more often.
            animalSoundTimer = Random.Range(5, 70f / animals.Count);
        }
    }

    private void Update()
    {
        // With no animals the timer is not reset, so the call repeats every frame until animals
        // exist.
        animalSoundTimer -= Time.deltaTime;
        if (animalSoundTimer <= 0)
        {
            PlayAnimalSound();
        }
    }

    #endregion

    #region Coroutines



    #endregion

    #endregion
}
