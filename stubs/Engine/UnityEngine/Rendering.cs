// Stand-in for Unity's UnityEngine rendering (Camera, Renderer, Material, Light, Texture): state and camera math, no drawing.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public int renderQueue { get; set; } = 2000;
    }

    public class Texture : Object
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        private Material[] mats;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return Materials[0]; }
            set { Materials[0] = value; }
        }

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>A copy of the renderer's materials, as in Unity; assign the array to change them.</summary>
        public Material[] materials
        {
            get { return (Material[])Materials.Clone(); }
            set { mats = (Material[])value.Clone(); }
        }

        private Material[] Materials
        {
            get
            {
                if (mats == null)
                    mats = new Material[] { new Material { name = "Default-Material" } };
                return mats;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;
    }

    /// <summary>A perspective camera looking along its forward axis over Screen.width x Screen.height pixels.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                            return camera;
                    }
                return null;
            }
        }

        private float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The direction in camera space through a screen pixel, at depth 1.</summary>
        private Vector3 ViewDirection(Vector3 screen)
        {
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            return new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * ViewDirection(position));
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f)
                return new Vector3(0f, 0f, 0f);
            float nx = local.x / (local.z * TanHalf * Aspect);
            float ny = local.y / (local.z * TanHalf);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, local.z);
        }
    }
}
