/*
 * Places itself once at a spread-out spot from SceneController, rebuilds one plant and one
 * particle child on Generate, and fades its renderers in. TouchHit asks SceneController to reset,
 * which calls Generate on every PlantGenerator.
 */
using UnityEngine;

public class PlantGenerator : MonoBehaviour, IReceiver {

	public GameObject[] plantTempletes;
	public GameObject[] particleTempletes;
	private SceneController controller;
	private float alpha = 0;

	// Use this for initialization
	void Start () {
		controller = transform.parent.GetComponent<SceneController>();
		
		transform.localPosition = controller.GetPosition();
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha steps up by 0.05 per frame and reaches 1 after about 20 frames. The clamp makes it
		// exactly 1, so fading stops.
		if(alpha != 1) {
			alpha += 0.05f;
			if(alpha > 1) {
				alpha = 1;
			}
			setChildAlpha(this.gameObject, alpha);
		}
	}

	public static void setChildAlpha(GameObject obj, float alpha) {
		foreach(Renderer renderer in obj.GetComponentsInChildren<Renderer>()) {
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
		}
	}

	public void OnReceiveMessage(GameObject sender, string message, float[] param) {
		//植物を更新するメッセージ
		if (message == "TouchHit") {
			controller.Reset();
		}

	}

	public void Generate(int index){
		// Restarting at 0 makes the new plant fade in.
		alpha = 0;

		SoundManager.PlaySound(3);
		
		//植物の消去
		for(int i = 0; i < transform.childCount; ++i){
			Destroy(transform.GetChild(i).gameObject);
		}
		
		int chosenIndex = index;
		// An index past the array picks at random, so index 4 with 3 templates picks 0 to 2. An
		// empty array skips creation.
		if(plantTempletes.Length <= chosenIndex) {
			chosenIndex = Random.Range(0, plantTempletes.Length);
		}
		if(plantTempletes.Length > 0) {
			//植物を発生
			GameObject plant = (GameObject)Instantiate(plantTempletes[chosenIndex]);
			plant.transform.parent = transform;
			plant.transform.localPosition = Vector3.zero;
			plant.transform.localRotation = new Quaternion();
			plant.transform.localScale = Vector3.one;
		}
		
		chosenIndex = index;
		if(particleTempletes.Length <= chosenIndex) {
			chosenIndex = Random.Range(0, particleTempletes.Length);
		}
		if(particleTempletes.Length > 0) {
			GameObject particle = (GameObject)Instantiate(particleTempletes[chosenIndex]);
			particle.transform.parent = transform;
			// The particle child sits 16 units above the plant's local origin.
			particle.transform.localPosition = new Vector3(0,16, 0);
			particle.transform.localRotation = new Quaternion();
			particle.transform.localScale = Vector3.one;
		}
	}
}
