// The example host: it plays the engine's part for the scripts. It builds the scene that a scene file would,
// with blank placeholder art, then reads commands from standard input: the frames, the camera's results, the taps.
using System.Globalization;
using UnityEngine;
using areffect;

public static class Program {
	/// <summary>
	/// Set once by Build and read by Run and the tests, so Build has to run before any command.
	/// </summary>
	public static AREffectClient client;
	/// <summary>
	/// The roots that tap and show walk: marker carries the scene with plants and butterflies, face
	/// the face butterfly generator.
	/// </summary>
	public static GameObject marker, face;

	/// <summary>
	/// Reads until end of input, where ReadLine gives null, so a piped file runs line by line and
	/// then the program exits.
	/// </summary>
	public static void Main() {
		Build();
		string line;
		while((line = System.Console.ReadLine()) != null) {
			Run(line);
		}
	}

	/// <summary>
	/// Wires the camera with the recognizer client, sound and terms dialog, then the marker and
	/// face targets. Every AddComponent wakes its component at once, so values set afterwards
	/// arrive after Awake but before Start in the first frame.
	/// </summary>
	public static void Build() {
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		client = camera.AddComponent<AREffectClient>();
		// SoundManager.PlaySound looks this AudioSource up on the same object at each call.
		camera.AddComponent<AudioSource>();
		SoundManager sound = camera.AddComponent<SoundManager>();
		// The stub AudioSource prints a clip's name, so sound0 to sound3 are what appears on
		// standard output when a sound plays.
		sound.clips = new AudioClip[4];
		for(int i = 0; i < 4; ++i) {
			sound.clips[i] = new AudioClip { name = "sound" + i };
		}
		camera.AddComponent<TermsDialog>().terms = "This app uses the camera. Press Agree to go on.";

		marker = new GameObject("Marker");
		marker.AddComponent<AREffectEffector>();
		SceneController scene = Child(marker, "Scene").AddComponent<SceneController>();
		scene.plantRadius = 3;
		scene.plantArea = new Vector2(10, 10);
		// Only plants and butterflies get a TouchSender, so only they can forward a tap; the three
		// plant generators below share one pair of template arrays.
		GameObject[] plants = Art("plant", 5, true), particles = Art("particle", 5, false);
		for(int i = 0; i < 3; ++i) {
			PlantGenerator plant = Child(scene.gameObject, "Plants" + i).AddComponent<PlantGenerator>();
			plant.plantTempletes = plants;
			plant.particleTempletes = particles;
		}
		ButterflyGenerator butterflies = Child(scene.gameObject, "Butterflies").AddComponent<ButterflyGenerator>();
		// The tests count on these: a butterfly every 40 frames, up to six, within a 10 by 4 by 10
		// box raised by 3.
		butterflies.butterflyGenerateInterval = 40;
		butterflies.butterflyNum = 6;
		butterflies.butterflyArea = new Vector3(10, 4, 10);
		butterflies.butterflyAreaOffset = new Vector3(0, 3, 0);
		butterflies.templetes = Art("butterfly", 8, true);

		face = new GameObject("Face");
		// The marker's effector keeps its default target type; only this one follows a face.
		face.AddComponent<AREffectEffector>().targetType = AREffectEffector.TargetType.FACE;
		Child(face, "FaceButterfly").AddComponent<FaceButterflyGenerator>().makes = Art("faceButterfly", 8, false);
	}

	private static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// Placeholder art named after its colour (and variant, two a colour, where there are eight).
	private static GameObject[] Art(string name, int count, bool touch) {
		GameObject[] art = new GameObject[count];
		for(int i = 0; i < count; ++i) {
			// With eight, i gives colour i / 2 and variant a or b, so i = 5 makes butterfly2b;
			// with five, i = 3 makes plant3.
			art[i] = new GameObject(count == 8 ? name + i / 2 + "ab"[i % 2] : name + i);
			// The Renderer gives each copy a material whose alpha Show prints.
			art[i].AddComponent<Renderer>();
			if(touch) {
				art[i].AddComponent<TouchSender>();
			}
		}
		return art;
	}

	public static void Run(string line) {
		// Repeated spaces give no empty words; a blank line has no words and so reaches the
		// default case.
		string[] word = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		// Result is a class, so writes through seen land in the client's result that the scripts
		// read on the next frame.
		AREffectClient.Result seen = client.result;
		try {
			switch(word.Length > 0 ? word[0] : "") {
			case "frames":
				// A count of zero or less runs no frame.
				for(int i = int.Parse(word[1]); i > 0; --i) {
					Engine.RunFrame();
				}
				break;
			case "agree":
				// Only records the label; the dialog's Button sees it during the next frame's
				// OnGUI, after which RunFrame clears it, so agree needs at least one frame to take
				// effect.
				GUILayout.Tap("Agree");
				break;
			case "marker":
				// The optional fourth number is a turn about Y in degrees, as in marker 1 2 3 90;
				// without it the rotation resets to none.
				seen.isRecognized = true;
				seen.position = new Vector3(Number(word[1]), Number(word[2]), Number(word[3]));
				seen.rotation = Quaternion.AngleAxis(word.Length > 4 ? Number(word[4]) : 0, Vector3.up);
				break;
			case "face":
				// Replaces any earlier faces with exactly one, with the numbers as given, and
				// leaves roll, pitch and yaw at 0.
				AREffectClient.Face one = new AREffectClient.Face();
				one.position = new Vector2(Number(word[1]), Number(word[2]));
				one.size = new Vector2(Number(word[3]), Number(word[4]));
				seen.faces = new AREffectClient.Face[] { one };
				seen.faceCount = 1;
				break;
			case "lost":
				// Drops the marker and the faces in one step; the old faces array is kept and only
				// faceCount goes to 0.
				seen.isRecognized = false;
				seen.faceCount = 0;
				break;
			case "camera":
				client.cameraId = int.Parse(word[1]);
				break;
			// Picks the generator by index in hierarchy order and sends OnMouseDown to its first
			// child, whose TouchSender passes the tap to the parent's IReceiver; a missing word
			// after tap fails in the when clause and is caught below.
			case "tap" when word[1] == "plant":
				marker.GetComponentsInChildren<PlantGenerator>()[int.Parse(word[2])].transform.GetChild(0).gameObject.SendMessage("OnMouseDown");
				break;
			case "tap" when word[1] == "butterfly":
				// Index k selects the k-th live child of the butterfly generator.
				marker.transform.GetComponentInChildren<ButterflyGenerator>().transform.GetChild(int.Parse(word[2])).gameObject.SendMessage("OnMouseDown");
				break;
			case "pause":
				// Each GameObject has exactly one Transform, so every object gets
				// OnApplicationPause(true) once.
				foreach(Object obj in Object.FindObjectsOfType(typeof(Transform))) {
					((Transform)obj).gameObject.SendMessage("OnApplicationPause", true);
				}
				break;
			case "show":
				Show(marker.transform, 0);
				Show(face.transform, 0);
				break;
			default:
				System.Console.WriteLine("unknown command: " + line);
				break;
			}
		} catch(System.Exception e) when(e is System.FormatException || e is System.IndexOutOfRangeException || e is System.ArgumentOutOfRangeException) {
			// Bad numbers, missing words and indices past the end of an array or child list only
			// print this and the loop goes on; any other exception propagates out of Run.
			System.Console.WriteLine("cannot run (a number is missing or wrong, or no such object): " + line);
		}
	}

	/// <summary>
	/// Invariant culture so 0.5 parses the same under any system locale.
	/// </summary>
	private static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// One line per object, indented two spaces a level, with name, layer, world position to one
	/// decimal and, where there is a Renderer, its alpha to two, then its children depth-first in
	/// child order.
	/// </summary>
	private static void Show(Transform t, int depth) {
		Vector3 p = t.position;
		Renderer renderer = t.GetComponent<Renderer>();
		System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} layer {2} ({3:F1}, {4:F1}, {5:F1}){6}",
			new string(' ', depth * 2), t.gameObject.name, t.gameObject.layer, p.x, p.y, p.z,
			renderer == null ? "" : string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", renderer.material.color.a)));
		for(int i = 0; i < t.childCount; ++i) {
			Show(t.GetChild(i), depth + 1);
		}
	}
}
