using UnityEngine;

/// <summary>
/// Simple component, useful for the Culling component.
/// 
/// In Unity, if you have a transparent object that is touching an opaque object, the two objects won't you will probably get ugly clipping
/// artifacts between the two as they Z compete with each other.To solve this problem, you need to make sure that the opaque objects render 
/// before the transparent ones.
/// You can do this in the Unity Material Inspector by changing the render queue setting in a material’s advanced drop-down.
/// The default value for a transparent material is 3000; 1000 is the default value for an opaque material.
/// Simply give your transparent material a higher number (for example: 4000) and Unity will make certain that it renders after all opaque objects are drawn.
/// </summary>
public class RenderQueue : MonoBehaviour
{
    /// <summary>
    /// The new render queue for the renderer component.
    /// You can see the render queue between transparent (3000) and opaque (1000).
    /// </summary>
    [SerializeField]
    private int index;
    public void Awake()
    {
        // Accessing renderer.material gives this object its own material instance, so the new
        // queue applies only to this renderer. It is set once, in Awake.
        renderer.material.renderQueue = index;
    }
}
