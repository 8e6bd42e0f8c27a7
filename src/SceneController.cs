/*
 * Holds the plant and butterfly color indices as statics and hands out plant positions spaced
 * apart. It drives every PlantGenerator child and the ButterflyGenerator child once on the second
 * frame. It drives them again on each Reset or ButterflyReset, which advance the matching color.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneController : MonoBehaviour {

	public int plantRadius;
	public Vector2 plantArea;
	public Vector2 plantAreaOffset;
	
	private const int PLANT_COLOR_MAX = 5;
	private const int BUTTERFLY_COLOR_MAX = 4;
	
	private static int plantColor = 0;
	private static int butterflyColor = 0;
	private List<Vector3> positions = new List<Vector3>();
	private int plantRadiusSqr;
	private int count = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Waiting until count 1 lets the children run Start first, so ButterflyGenerator.Start
		// cannot overwrite the deadline that Reset sets.
		if(count == 1) {
			Generate();
			ButterflyGenerate();
		}
		
		count++;
	}

	public Vector3 GetPosition() {
		plantRadiusSqr = plantRadius * plantRadius;
		Vector3 pos = GenNewPos();
		
		bool locked = false;
		
		// Makes up to 8 tries for a point farther than plantRadius from every earlier one, so
		// radius 3 rejects points within distance 3. If every try fails, the last one is used
		// anyway.
		for(int a = 0; !locked && a < 8; ++a)
		{
			if(a > 0)
			{
				pos = GenNewPos();
			}
			locked = true;
			foreach(Vector3 test in positions)
			{
				if((pos - test).sqrMagnitude <= plantRadiusSqr)
				{
					locked = false;
					break;
				}
			}
		}
		
		positions.Add(pos);
		
		return pos;
	}
	
	public void Reset(){
		plantColor = (plantColor + 1)%PLANT_COLOR_MAX;
		Util.Reset();
		Generate();
	}
	
	public void ButterflyReset(){
		butterflyColor = (butterflyColor + 1)%BUTTERFLY_COLOR_MAX;
		ButterflyGenerate();
	}

	private Vector3 GenNewPos() {
		return new Vector3(
			Random.Range(-plantArea.x/2, plantArea.x/2) + plantAreaOffset.x,
			0,
			Random.Range(-plantArea.y/2, plantArea.y/2) + plantAreaOffset.y
			);
	}

	private void Generate(){
		PlantGenerator[] controllers = GetComponentsInChildren<PlantGenerator>();
		foreach(PlantGenerator controller in controllers) {
			controller.Generate(plantColor);
		}
	}

	private void ButterflyGenerate(){
		ButterflyGenerator controller = GetComponentInChildren<ButterflyGenerator>();
		controller.Reset(butterflyColor);
	}
	
	public static int GetButterflyColor(){
		return butterflyColor;
	}
}
