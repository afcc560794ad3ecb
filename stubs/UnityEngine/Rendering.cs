// Stand-in for Unity's Camera and SpriteRenderer: nothing is drawn; a sprite is visible while its
// position lies in the main camera's view box, and gets OnBecameVisible/OnBecameInvisible.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main =>
            Engine.World().Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfWidth => orthographicSize * Screen.width * rect.width / (Screen.height * rect.height);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            float w = HalfWidth, pixelsWide = Screen.width * rect.width, pixelsHigh = Screen.height * rect.height;
            return new Vector3(rect.x * Screen.width + (position.x - p.x + w) / (2 * w) * pixelsWide,
                rect.y * Screen.height + (position.y - p.y + orthographicSize) / (2 * orthographicSize) * pixelsHigh,
                position.z - p.z);
        }

        internal bool Sees(Vector3 position)
        {
            var p = transform.position;
            return System.Math.Abs(position.x - p.x) <= HalfWidth && System.Math.Abs(position.y - p.y) <= orthographicSize;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        internal bool visible;

        internal static void UpdateVisibility()
        {
            var camera = Camera.main;
            foreach (var r in Engine.World().SelectMany(g => g.components.OfType<SpriteRenderer>()).ToList())
            {
                if (!r.gameObject.activeInHierarchy) continue;
                // Only the transform's position and the main camera count here. Unity uses the
                // renderer's bounds and any camera.
                bool sees = camera != null && camera.Sees(r.transform.position);
                if (sees == r.visible) continue;
                r.visible = sees;
                Engine.SendMessage(r.gameObject, sees ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}
