// The jobs, each through the scene as the example program joins it, starting behind the terms dialog.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using areffect;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test rebuilds the one shared scene, swaps Console output and resets script statics, which
/// is why parallel runs are disabled for the assembly.
/// </summary>
public class SceneTests {
	private static StringWriter output;

	// A new start of the app: the old scene goes, the scripts' statics take the values of a fresh load, the example builds the scene.
	private static void Start(bool agree = true) {
		// Marks every object for destruction; the frame below removes them, after letting the old
		// scene run one last Start, Update and OnGUI pass.
		foreach(Object obj in Object.FindObjectsOfType(typeof(Transform))) {
			Object.Destroy(((Transform)obj).gameObject);
		}
		Engine.RunFrame();
		Assembly scripts = typeof(SceneController).Assembly;
		// A second, collectible load of the same script assembly supplies the statics' initial
		// values.
		Assembly fresh = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(scripts.Location);
		BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		// Only global-namespace types and only fields that are neither const nor readonly get
		// copied, so statics of namespaced types are left as the last test set them.
		foreach(System.Type type in scripts.GetTypes().Where(t => t.Namespace == null)) {
			foreach(FieldInfo field in type.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly)) {
				field.SetValue(null, fresh.GetType(type.FullName).GetField(field.Name, statics).GetValue(null));
			}
		}
		// A fresh writer per test, so asserts on output see only this test's lines, such as clip
		// names from the stub AudioSource.
		output = new StringWriter();
		System.Console.SetOut(output);
		Program.Build();
		if(agree) {
			// This only queues the tap; the test's first frame takes it.
			Run("agree");
		}
	}

	private static void Run(params string[] lines) {
		foreach(string line in lines) {
			Program.Run(line);
		}
	}

	private static void Near(Vector3 expected, Vector3 actual) {
		// Distance under 1e-4; the failure message shows the actual vector.
		Assert.True((expected - actual).magnitude < 1e-4f, $"({actual.x}, {actual.y}, {actual.z})");
	}

	private static string Name(Transform parent, int child) {
		return parent.GetChild(child).gameObject.name;
	}

	private static PlantGenerator[] Plants() {
		// The three generators in hierarchy order, Plants0 to Plants2.
		return Program.marker.GetComponentsInChildren<PlantGenerator>();
	}

	private static Transform Swarm() {
		return Program.marker.transform.GetComponentInChildren<ButterflyGenerator>().transform;
	}

	private static Transform FaceButterfly() {
		return Program.face.transform.GetChild(0);
	}

	[Fact]
	public void PlantsGrowOnTheSecondFrameApart() {
		Start();
		SceneController scene = Program.marker.transform.GetComponentInChildren<SceneController>();
		scene.plantArea = new Vector2(1000, 0);
		// The first frame must print nothing; the second must grow the plants and play sound3.
		Run("frames 1");
		Assert.Empty(output.ToString());
		Run("frames 1");
		Assert.Contains("sound3", output.ToString());
		foreach(PlantGenerator plant in Plants()) {
			Assert.Equal("plant0(Clone)", Name(plant.transform, 0));
			Assert.Equal("particle0(Clone)", Name(plant.transform, 1));
			// The particle copy is expected 16 above its plant.
			Assert.Equal(new Vector3(0, 16, 0), plant.transform.GetChild(1).localPosition);
		}
		// On a line 1000 long each plant blocks 6: without the spacing rule 30 spots nearly always clash.
		Vector3[] spots = Plants().Select(p => p.transform.position).Concat(Enumerable.Range(0, 27).Select(i => scene.GetPosition())).ToArray();
		for(int i = 0; i < spots.Length; ++i) {
			for(int j = 0; j < i; ++j) {
				Assert.True((spots[i] - spots[j]).sqrMagnitude > 9);
			}
		}
	}

	[Fact]
	public void ButterfliesAreBornOneAnIntervalAndFly() {
		Start();
		// Marker at (0, 0, 50); no butterfly yet after 41 frames.
		Run("marker 0 0 50", "frames 41");
		Assert.Equal(0, Swarm().childCount);
		// Then one is born on each 40th frame, alternating variants a and b of colour 0, and none
		// in the 39 frames between.
		for(int i = 0; i < 6; ++i) {
			Run("frames 1");
			Assert.Equal(i + 1, Swarm().childCount);
			Assert.Equal("butterfly0" + "ab"[i % 2] + "(Clone)", Name(Swarm(), i));
			Run("frames 39");
			Assert.Equal(i + 1, Swarm().childCount);
		}
		// Six is the cap: 41 more frames add none.
		Run("frames 41");
		Assert.Equal(6, Swarm().childCount);
		Vector3 from = Swarm().GetChild(0).position;
		Run("frames 1");
		// One frame moves a butterfly 0.1, checked to four decimals.
		Assert.Equal(0.1f, (Swarm().GetChild(0).position - from).magnitude, 4);
		// Far from the world's origin they still keep to their area about the generator.
		Run("frames 400");
		// The 10 by 4 by 10 area, raised by 3, gives local x and z in -5..5 and y in 1..5; the
		// bounds add 0.2 slack.
		Assert.All(Enumerable.Range(0, 6).Select(i => Swarm().GetChild(i).localPosition),
			p => Assert.True(System.Math.Abs(p.x) < 5.2f && p.y > 0.8f && p.y < 5.2f && System.Math.Abs(p.z) < 5.2f));
	}

	[Fact]
	public void NothingShowsBeforeTheTermsAreAgreed() {
		Start(false);
		// A seen marker and face must leave both on layer 9 while the terms stand; agreeing then
		// moves the scene to layer 0 and the face butterfly to 8.
		Run("marker 0 0 5", "face 0 0 1 1", "frames 3");
		Assert.Equal(9, Program.marker.transform.GetChild(0).gameObject.layer);
		Assert.Equal(9, FaceButterfly().gameObject.layer);
		Run("agree", "frames 2");
		Assert.Equal(0, Program.marker.transform.GetChild(0).gameObject.layer);
		Assert.Equal(8, FaceButterfly().gameObject.layer);
	}

	[Fact]
	public void MarkerOnTheBackCameraShowsTheSceneAtItsInversePose() {
		Start();
		Transform marker = Program.marker.transform;
		Run("marker 1 2 3 90", "frames 2");
		Assert.Equal(0, marker.GetChild(0).gameObject.layer);
		// The inverse of a 90 degree turn about Y and a move to (1, 2, 3), then a quarter turn about X.
		Near(new Vector3(-3, -1, -2), marker.position);
		Near(new Vector3(3, 1, 2), marker.rotation * new Vector3(1, 2, 3));
		Run("lost", "frames 1");
		Assert.Equal(9, marker.GetChild(0).gameObject.layer);
		// The front camera, id 1, keeps the scene on layer 9 even with the marker seen.
		Run("marker 1 2 3", "camera 1", "frames 1");
		Assert.Equal(9, marker.GetChild(0).gameObject.layer);
		Program.client.moveMainCamera = true;
		Run("camera 0", "marker 7 7 7", "frames 1");
		Assert.Equal(0, marker.GetChild(0).gameObject.layer);
		Near(new Vector3(-1, 3, -2), marker.position);
	}

	[Fact]
	public void FaceShowsItsChildrenAtTheFace() {
		Start();
		Run("face 0.5 0.2 0.3 0.4", "frames 2");
		Assert.Equal(8, FaceButterfly().gameObject.layer);
		// Screen x and width are scaled by the stub's 1920 by 1080 aspect, 16/9, so 0.5 becomes
		// about 0.889 at depth 25; the face height 0.4 also sets the z scale.
		Near(new Vector3(0.5f * 16 / 9, 0.2f, 25), Program.face.transform.position);
		Near(new Vector3(0.3f * 16 / 9, 0.4f, 0.4f), Program.face.transform.localScale);
		// Target index 1 with a single face seen must send the child back to layer 9.
		Program.face.GetComponent<AREffectEffector>().targetNo = 1;
		Run("frames 1");
		Assert.Equal(9, FaceButterfly().gameObject.layer);
		Program.face.GetComponent<AREffectEffector>().targetNo = 0;
		Run("lost", "frames 1");
		Assert.Equal(9, FaceButterfly().gameObject.layer);
	}

	[Fact]
	public void FaceButterflyFollowsTheFaceAndTheColour() {
		Start();
		Run("face 0 0 1 1", "frames 2");
		Assert.Equal(1, FaceButterfly().childCount);
		Assert.Matches("^faceButterfly0[ab]\\(Clone\\)$", Name(FaceButterfly(), 0));
		// One butterfly of colour 0, either variant, sits at local (0, -1, 0) under the face.
		Assert.Equal(new Vector3(0, -1, 0), FaceButterfly().GetChild(0).localPosition);
		Run("lost", "frames 1");
		Assert.Equal(0, FaceButterfly().childCount);
		// After the face returns, a butterfly reset must bring the face butterfly back in colour
		// 1.
		Run("face 0 0 1 1", "frames 1");
		Program.marker.transform.GetComponentInChildren<SceneController>().ButterflyReset();
		Run("frames 1");
		Assert.Equal(1, FaceButterfly().childCount);
		Assert.Matches("^faceButterfly1[ab]", Name(FaceButterfly(), 0));
	}

	[Fact]
	public void TappedPlantRegrowsEveryPlantInTheNextColour() {
		Start();
		// Two frames grow the plants; each tap on plant 2 then moves all three to the next of five
		// colours, wrapping from 4 back to 0.
		Run("frames 2");
		for(int colour = 1; colour <= 5; ++colour) {
			Run("tap plant 2", "frames 1");
			foreach(PlantGenerator plant in Plants()) {
				// Two children means the old plant and particle were gone by the end of the tap's
				// frame.
				Assert.Equal(2, plant.transform.childCount);
				Assert.Equal("plant" + colour % 5 + "(Clone)", Name(plant.transform, 0));
				Assert.Equal("particle" + colour % 5 + "(Clone)", Name(plant.transform, 1));
			}
		}
	}

	[Fact]
	public void TappedButterflyBreedsTheSwarmAgainInTheNextColour() {
		Start();
		// 42 frames give the first butterfly to tap.
		Run("frames 42");
		for(int colour = 1; colour <= 4; ++colour) {
			output.GetStringBuilder().Clear();
			// A tap must empty the swarm and play only sound2; 40 frames later the first butterfly
			// is variant a of the next of four colours.
			Run("tap butterfly 0", "frames 1");
			Assert.Equal(0, Swarm().childCount);
			Assert.Equal("sound2", output.ToString().Trim());
			Run("frames 40");
			Assert.Equal("butterfly" + colour % 4 + "a(Clone)", Name(Swarm(), 0));
		}
	}

	[Fact]
	public void NewPlantFadesInOverTwentyFrames() {
		Start();
		Run("frames 2", "tap plant 0");
		Transform plant = Plants()[0].transform;
		// Right after the tap, with no frame run, the new plant and particle are expected at
		// children 2 and 3, ahead of the deferred destruction of the old pair.
		Renderer[] fresh = { plant.GetChild(2).GetComponent<Renderer>(), plant.GetChild(3).GetComponent<Renderer>() };
		Assert.All(fresh, r => Assert.Equal(0, r.material.color.a));
		// Alpha must stay below 1 for 19 frames and reach exactly 1 on the 20th.
		Run("frames 19");
		Assert.All(fresh, r => Assert.True(r.material.color.a < 1));
		Run("frames 1");
		Assert.All(fresh, r => Assert.Equal(1, r.material.color.a));
	}

	[Fact]
	public void PlantResetRegrowsAShownFaceButterfly() {
		Start();
		Run("face 0 0 1 1", "frames 2");
		Transform shown = FaceButterfly().GetChild(0);
		// A plant tap must replace the shown face butterfly with a new object within two frames.
		Run("tap plant 0", "frames 2");
		Assert.Equal(1, FaceButterfly().childCount);
		Transform regrown = FaceButterfly().GetChild(0);
		Assert.NotSame(shown, regrown);
		// Three more frames must keep that same object, so the reset is handled once and not every
		// frame.
		Run("frames 3");
		Assert.Same(regrown, FaceButterfly().GetChild(0));
	}
}
