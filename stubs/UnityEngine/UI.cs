// Stand-in for the Unity engine's UI (UnityEngine.UI) and the Standard Assets image effect: they
// hold their state; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
	{
		public float intensity = 0.036f;
		public float chromaticAberration = 0.2f;
	}
}
