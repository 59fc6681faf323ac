// Stand-in for the Unity engine: UI, event system and scene management namespaces.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
	}

	public class Button : MonoBehaviour
	{
		public virtual void OnPointerDown(EventSystems.PointerEventData eventData) { }
		public virtual void OnPointerUp(EventSystems.PointerEventData eventData) { }
		public virtual void OnPointerExit(EventSystems.PointerEventData eventData) { }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
