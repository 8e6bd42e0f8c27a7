/*
 * Spawns butterflies as children at timed intervals inside a local box and picks their templates
 * by the current color. It clears and restarts them when SceneController calls Reset. A TouchHit
 * message asks SceneController to advance the color, which leads back to Reset.
 */
using UnityEngine;

public class ButterflyGenerator : MonoBehaviour, IReceiver {

	public int butterflyGenerateInterval = 40;
	public int butterflyNum = 6;
	public Vector3 butterflyArea;
	public Vector3 butterflyAreaOffset;
	public GameObject[] templetes;
	
	private int btfColor = 0;
	private int count = 0;
	private int genCount = 0;
	private SceneController controller;

	// Use this for initialization
	void Start () {
		// Blocks spawning until Reset sets the first deadline.
		genCount = int.MaxValue;
		controller = transform.parent.GetComponent<SceneController>();
	}
	
	// Update is called once per frame
	void Update () {
		// With an interval of 40 after Reset, spawns happen at counts 40, 80 and so on. While the
		// group is full, genCount waits, so a freed slot refills at once.
		if(count >= genCount && transform.childCount < butterflyNum) {
			genCount += butterflyGenerateInterval;
			Generate();
		}
			
		count++;
	}

	public void OnReceiveMessage(GameObject sender, string message, float[] param) {
		//蝶の色を切り替えるメッセージ
		if (message == "TouchHit") {
			controller.ButterflyReset();
		}

	}

	private void Generate() {
		// Templates are paired per color, so color 1 with 3 children picks index 3.
		GameObject obj = (GameObject)Instantiate(templetes[btfColor * 2 + transform.childCount % 2]);
		obj.transform.parent = transform;
		obj.transform.localPosition = GenNewPos();
		obj.transform.localRotation = new Quaternion();
		obj.transform.localScale = Vector3.one;
		obj.AddComponent<Butterfly>();
	}

	public Vector3 GenNewPos() {
		return new Vector3(
			Random.Range(-butterflyArea.x/2, butterflyArea.x/2) + butterflyAreaOffset.x,
			Random.Range(-butterflyArea.y/2, butterflyArea.y/2) + butterflyAreaOffset.y,
			Random.Range(-butterflyArea.z/2, butterflyArea.z/2) + butterflyAreaOffset.z
			);
	}

	public void Reset(int butterflyColor){
		SoundManager.PlaySound(2);
		
		//蝶の消去
		for(int i = 0; i < transform.childCount; ++i){
			Destroy(transform.GetChild(i).gameObject);
		}
		
		count = 0;
		genCount = butterflyGenerateInterval;
		
		btfColor = butterflyColor;
	}
}
