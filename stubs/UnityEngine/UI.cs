// Stand-in for the Unity engine: UI holders (UnityEngine.UI) and the event system (UnityEngine.EventSystems).
namespace UnityEngine
{
    public sealed class RectTransform : Transform { }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        // The last event system enabled.
        public static EventSystem current { get; set; }
        internal GameObject selected;

        /// <summary>
        /// Only stores the object. Unity's version also sends deselect and select events to the old
        /// and new selections.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        void OnEnable() => current = this;
        void OnDisable() { if ((object)current == this) current = null; }
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class GraphicRaycaster : UIBehaviour { }
}
