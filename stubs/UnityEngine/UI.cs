// Stand-in for the Unity engine: the UI components and the event system's selection. Nothing is drawn;
// the host reads the state.
namespace UnityEngine.UI {

	public class Text : Behaviour { public string text = ""; }
	public class Image : Behaviour { public Sprite sprite; }
	public class Slider : Behaviour { public float value; }
	public class Button : Behaviour { }
}

namespace UnityEngine.EventSystems {

	public class EventSystem : Behaviour {
		public static EventSystem current;
		public GameObject currentSelectedGameObject { get; private set; }

		void Awake () { if (current == null) current = this; }

		public void SetSelectedGameObject (GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
	}

	public class BaseEventData {
		public BaseEventData (EventSystem eventSystem) { }
	}
}
