// Stand-in for Unity's UI (Image, Text, Button) and its event system: raycasts over the Images'
// rects, topmost first, and the pointer handlers that a drag reaches.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1, 1, 1, 1);

        private static readonly Material uiDefault = new Material(new Shader { name = "UI/Default" });

        private Material assigned;

        public Material material { get => assigned ?? defaultMaterial; set => assigned = value; }

        public Material defaultMaterial => uiDefault;

        public bool raycastTarget { get; set; } = true;

        public void SetNativeSize() => ((RectTransform)transform).sizeDelta = sprite.size;
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }

        public bool interactable { get; set; } = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() => current = this;

        // Enabled raycast-target Images of active objects whose rect holds the point, drawn last first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var hits = new List<RaycastResult>();
            foreach (var root in Engine.Roots)
            {
                Collect(root, eventData.position, hits);
            }
            hits.Reverse();
            // Hits are appended without clearing the list first, unlike Unity's RaycastAll, which
            // clears the results list before filling it.
            raycastResults.AddRange(hits);
        }

        private static void Collect(GameObject go, Vector2 point, List<RaycastResult> hits)
        {
            if (!go.activeSelf)
            {
                return;
            }
            var image = go.GetComponent<Image>();
            var tr = (RectTransform)go.transform;
            if (image != null && image.enabled && image.raycastTarget
                && Math.Abs(point.x - tr.position.x) <= tr.sizeDelta.x / 2 && Math.Abs(point.y - tr.position.y) <= tr.sizeDelta.y / 2)
            {
                hits.Add(new RaycastResult { gameObject = go });
            }
            foreach (var child in go.Children())
            {
                Collect(child, point, hits);
            }
        }
    }
}
