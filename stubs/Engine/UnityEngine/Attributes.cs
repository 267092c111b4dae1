// Stand-in for Unity's UnityEngine attributes: SerializeField, HideInInspector, ContextMenu.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as set in the editor (the engine fills it with a placeholder when a reference is missing).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

namespace UnityEngine.UI
{
    // Stand-in for Unity's UnityEngine.UI namespace: imported by the game, no type of it used.
    internal static class NamespaceMarker
    {
    }
}
