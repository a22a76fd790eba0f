// Stand-in for UnityEngine (Unity engine): the components that draw or show things (Camera, Canvas,
// CanvasGroup, renderers, ParticleSystem, Animator). Nothing is drawn: they hold what the scripts set and read back;
// what no script reads back (an Animator's states, a particle system playing) goes nowhere.
// The camera is orthographic, looks along +z and is not rotated; the screen is Screen.width x Screen.height.

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Nothing = 4
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public enum SpriteDrawMode
    {
        Simple,
        Sliced
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject tObject in Player.Objects)
                {
                    if (!tObject.mDestroyed && tObject.activeInHierarchy)
                    {
                        Camera tCamera = tObject.GetComponent<Camera>();
                        if (tCamera != null && tCamera.enabled)
                        {
                            return tCamera;
                        }
                    }
                }
                return null;
            }
        }

        // Width over height: the screen's.
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        private Vector2 ViewSize
        {
            get { return new Vector2(2f * orthographicSize * aspect, 2f * orthographicSize); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 tOffset = position - transform.position;
            Vector2 tSize = ViewSize;
            return new Vector3(tOffset.x / tSize.x + 0.5f, tOffset.y / tSize.y + 0.5f, tOffset.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 tViewport = WorldToViewportPoint(position);
            return new Vector3(tViewport.x * Screen.width, tViewport.y * Screen.height, tViewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 tSize = ViewSize;
            Vector3 tCamera = transform.position;
            return new Vector3(
                tCamera.x + (position.x / Screen.width - 0.5f) * tSize.x,
                tCamera.y + (position.y / Screen.height - 0.5f) * tSize.y,
                tCamera.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)));
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
    }

    public class CanvasGroup : Behaviour
    {
        private float mAlpha = 1f;

        public float alpha
        {
            get { return mAlpha; }
            set { mAlpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
    }

    public class Renderer : Component
    {
        private Material mMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // Unity hands each renderer its own material.
        public Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material();
                    mMaterial.name = name + " (Instance)";
                }
                return mMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; } = SpriteDrawMode.Simple;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // Nothing is drawn: there is nothing to play.
        public void Play()
        {
        }
    }

    // There are no animation clips to run: the parameters and states set go nowhere.
    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; } = AnimatorUpdateMode.Normal;

        public void SetBool(string name, bool value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        public void Play(string stateName)
        {
        }

        public void Play(string stateName, int layer)
        {
        }

        public void Rebind()
        {
        }
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        // The overlay model: screen pixels are world units.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 tLocal = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return rect.rect.Contains(tLocal);
        }
    }
}
