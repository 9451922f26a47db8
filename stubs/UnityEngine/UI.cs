// Stand-in for the Unity engine's UI (UnityEngine.UI): labels and images, not drawn.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Color color;
		public Sprite sprite;
	}
}
