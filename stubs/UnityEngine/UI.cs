// Stand-in for Unity's UI components: they keep what the scripts set and draw nothing.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color;
		public bool IsActive() => gameObject.activeInHierarchy && enabled;
	}

	public class Slider : Behaviour {
		public float value;
	}
}
