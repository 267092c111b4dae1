using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places ambient animals: wild animals on unowned extensions, plus fixed counts of birds and sea
/// animals at random positions.
/// </summary>
public class AmbientAnimalManager : MonoBehaviour {
    private static AmbientAnimalManager instance; //Instanz des Managers

    [SerializeField]
    private List<AmbientAnimal> farmAnimalPrefabs; //Tierprefabs
    [SerializeField]
    private List<AmbientAnimal> wildAnimalPrefabs; //Tierprefabs

    [SerializeField]
    private List<ParticleSystem> butterflyPrefabs; //Tierprefabs

    [SerializeField]
    private List<AmbientAnimal> birdPrefabs; //Tierprefabs

    [SerializeField]
    private List<AmbientAnimal> seaAnimalPrefabs; //Tierprefabs

    [SerializeField]
    private Transform animalTransform; //Elternknoten der Tiere

    private List<GameObject> instantiatedAnimals {
        get;
        set;
    }

    #region monoBehaviour Implementations
    void Awake() {
        //Initialisierung der Instanz
        instance = this;
    }
    #endregion

    /// <summary>
    /// Spawnt alle Tiere auf die einzelne Erweiterungen zufällig
    /// </summary>
    public static void SpawnAnimals() {
        // Replaces the list without destroying earlier animals, so calling this twice leaves the
        // old ones untracked in the scene.
        instance.instantiatedAnimals = new List<GameObject>();

        //Spawn aller "normalen" Tiere zufällig auf verfügbaren Erweiterungen
        //Liste aller verfügbaren Erweiterungsparzellen
        List<Extension> openExtensions = ExtensionManager.Extensions.FindAll(obj => !obj.Data.Owned);
        // One wild animal per five unowned extensions, rounded; 12 open extensions give 2 spawns,
        // and fewer than 3 give none.
        for (int i = Mathf.RoundToInt(openExtensions.Count * 0.2f); i > 0; i--) { //Die Menge an SpawnVorgängen der Wildtiere, als Abhänigkeit von der Menge der verfügbaren Erweiterungen
            // Picks with repetition, so one extension can receive several animals.
            int extensionIndex = Random.Range(0, openExtensions.Count); //Index der Liste der offenen Erweiterungen, welche ausgesucht wird, um ein Wildtierprefab auf ihr zu instantiieren

            GameObject animal = (GameObject)Instantiate(instance.wildAnimalPrefabs[Random.Range(0, instance.wildAnimalPrefabs.Count)].gameObject, openExtensions[extensionIndex].transform.position, Quaternion.identity); //Erstellung des Tierobjekt als Kopie des Prefabs mit der Position der gewählten Erweiterung
            animal.transform.parent = instance.animalTransform; //Zuweisung des Elternknoten

            instance.instantiatedAnimals.Add(animal); //Füge das Tierobjekt als instantiiert zu
        }

        //Spawn aller "Vögel" zufällig in der oberen Luftschicht
        for (int i = 0; i < 10; i++) {
            // Birds spread over x and z from -10 to 35 at heights between 2.8 and 3.4.
            GameObject animal = (GameObject)Instantiate(instance.birdPrefabs[Random.Range(0, instance.birdPrefabs.Count)].gameObject, new Vector3(-10f + Random.value * (35 + 10), 2.8f + Random.value * (3.4f - 2.8f), -10f + Random.value * (35 + 10)), Quaternion.identity); //Erstellung des Tierobjekt als Kopie des Prefabs mit zufälliger Position in der Luft
            animal.transform.parent = instance.animalTransform; //Zuweisung des Elternknoten

            instance.instantiatedAnimals.Add(animal); //Füge das Tierobjekt als instantiiert zu
        }

        //Spawn aller "Fische" zufällig im Meer
        for (int i = 0; i < 4; i++) {
            // Sea animals stay at y -1 with z from -17 to -5.
            GameObject animal = (GameObject)Instantiate(instance.seaAnimalPrefabs[Random.Range(0, instance.seaAnimalPrefabs.Count)].gameObject, new Vector3(-10f + Random.value * (35 + 10), -1f, -17f + Random.value * 12), Quaternion.identity); //Erstellung des Tierobjekt als Kopie des Prefabs mit zufälliger Position im Meer
            animal.transform.parent = instance.animalTransform; //Zuweisung des Elternknoten

            instance.instantiatedAnimals.Add(animal); //Füge das Tierobjekt als instantiiert zu
        }
    }

    /// <summary>
    /// Löscht Tiere, die sich im Areal der Erweiterung befinden
    /// </summary>
    /// <param name="extension">Area der Erweiterung</param>
    public static void DeleteAnimalsInExtension(ExtensionManager.ExtensionData extension) {
        // The extension's 2D StartPos.y and EndPos.y are compared with world z, with one unit of
        // margin on each side.
        List<GameObject> animals = instance.instantiatedAnimals.FindAll(obj => obj.transform.position.x >= extension.StartPos.x - 1f && obj.transform.position.x <= extension.EndPos.x + 1f && obj.transform.position.z >= extension.StartPos.y - 1f && obj.transform.position.z <= extension.EndPos.y + 1f); //Suchen aller möglichen Tiere
        foreach (GameObject animal  in animals) {
            // Only raccoons and deer are removed; birds and sea animals flying over the area stay.
            if (animal.GetComponent<AmbientAnimalRacoon>() != null || animal.GetComponent<AmbientAnimalDeer>() != null) { //Löschen aller Wildtiere
                instance.instantiatedAnimals.Remove(animal);
                Destroy(animal);
            }
        }
     }
 }
