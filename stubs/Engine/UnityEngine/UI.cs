// Stand-in for UnityEngine.EventSystems and UnityEngine.UI: the pointer-event interfaces src/DragUI.cs implements.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

// src only imports UnityEngine.UI; the base of its UI components is enough for the namespace to exist.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
