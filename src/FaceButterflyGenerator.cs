/*
 * Shows one butterfly child while this object's layer is 8. It removes the butterfly when the
 * layer becomes 9, when SceneController's color changes, or when Util reports a reset.
 */
using UnityEngine;

public class FaceButterflyGenerator : MonoBehaviour {

	public GameObject[] makes;
	public int minSeIndex;
	public int maxSeIndex;
	private int count = 0;
	private int nowIndex = 0;
	private int oldColor;
	private bool hide = true;

	void Start () {
		Util.RegisterResetListener();
		
		oldColor = SceneController.GetButterflyColor();
	}
	
	void Update () {
		
		// A color change drops the current butterfly, so the next frame on layer 8 spawns one in
		// the new color.
		if(oldColor != SceneController.GetButterflyColor()) {
			if(transform.childCount > 0) {
				Destroy(transform.GetChild(0).gameObject);
			}
			hide = true;
		}

		oldColor = SceneController.GetButterflyColor();
		
		if(!hide && gameObject.layer == 9) {
			if(transform.childCount > 0) {
				Destroy(transform.GetChild(0).gameObject);
			}
			hide = true;
		}
		
		if(hide && gameObject.layer == 8) {
			hide = false;
			
			// Picks one of the two templates for the color, so color 2 gives index 4 or 5.
			nowIndex = SceneController.GetButterflyColor()*2 + Random.Range(0,2);
			Reset();
		}
		
		if(!hide && Util.IsResetted()){
			Util.SetResetProcessed();
			
			hide = true;
		}
	}

	private void Reset() {
		count = 0;
		
		//蝶の消去
		if(transform.childCount > 0) {
			Destroy(transform.GetChild(0).gameObject);
		}
		
		//蝶を発生
		GameObject obj = (GameObject)Instantiate(makes[nowIndex]);
		obj.transform.parent = this.transform;
		obj.transform.localPosition = new Vector3(0,-1,0);
		obj.transform.localRotation = new Quaternion(0,180,0,1);
		obj.transform.localScale = Vector3.one;
	}
}
