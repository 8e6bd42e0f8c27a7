// Stand-in for the engine (UnityEngine): screen, camera, speaker, GUI and renderer, with no device behind them.
namespace UnityEngine {
	/// <summary>
	/// Fixed at 1920 by 1080 here, where Unity reports the real screen or window size.
	/// </summary>
	public static class Screen {
		public const int width = 1920;
		public const int height = 1080;
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				Object[] cameras = FindObjectsOfType(typeof(Camera));
				return cameras.Length > 0 ? (Camera)cameras[0] : null;
			}
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		// スピーカーの代わりにクリップ名を標準出力へ
		public void PlayOneShot(AudioClip clip) {
			System.Console.WriteLine(clip.name);
		}
	}

	// 描画はしない。Buttonはホストがその見出しをタップしたフレームだけtrue
	public static class GUILayout {
		internal static string tapped;

		public static void Label(string text) {
		}

		public static bool Button(string text) {
			return text == tapped;
		}

		public static void Tap(string text) {
			tapped = text;
		}
	}

	public class Renderer : Component {
		public Material material = new Material();

		internal override Component Clone() {
			Renderer clone = (Renderer)base.Clone();
			clone.material = new Material { color = material.color };
			return clone;
		}
	}

	public class Material {
		public Color color;
	}

	public struct Color {
		public float r, g, b, a;
	}
}
