// Stand-in for Unity's UI (UnityEngine.UI), not Unity: the values that the scripts set and read.
namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Slider : Component {
		public float value;
	}

	public class Image : Component {
		public Sprite sprite;
	}

	public class Button : Component {
		public bool interactable = true;
	}
}
