using UnityEngine;

/// <summary>
/// A component used to destroy the game object this component is attached to.
/// </summary>
public class Destroyer : MonoBehaviour
{
    [SerializeField]
    private float lifespan;

    public void Initialize(float time)
    {
        lifespan = time;
    }

    /// <summary>
    /// Counts down each frame and destroys the object at zero or below. A lifespan of zero destroys
    /// it on the first Update. Initialize overrides the inspector value.
    /// </summary>
    void Update()
    {
        lifespan -= Time.deltaTime;
        if(lifespan <= 0)
        {
            DestroyObject();
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
