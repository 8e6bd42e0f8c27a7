using UnityEngine;

public class Butterfly : MonoBehaviour {

	private float SPEED = 0.5f / 5;

	private Vector3 vec;
	private Quaternion from;
	private Quaternion to;

	private int SPIN_FRAME = 10;
	private int count = 0;
	private int targetCount = 0;
	private ButterflyGenerator controller;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		// Moves a fixed 0.1 units per frame along the current unit direction.
		transform.position += vec * SPEED;

		float now = count;
		if(now > SPIN_FRAME) {
			now = SPIN_FRAME;
		}
		// Turns toward the new heading over SPIN_FRAME frames, then holds it.
		transform.rotation = Quaternion.Slerp(from, to, now/SPIN_FRAME);
		
		count++;
		if(count > targetCount) {
			genTargetPos();
			count = 0;
		}

	}
	void genTargetPos() {
		count = 0;
		controller = transform.parent.GetComponent<ButterflyGenerator>();
		Vector3 to = controller.transform.TransformPoint(controller.GenNewPos());
		vec = Vector3.Normalize(to - transform.position);
		
		from = transform.rotation;
		Quaternion target = Quaternion.LookRotation(vec);
		Quaternion slide = Quaternion.Euler(0, 180, 0);
		// The extra 180 degree yaw faces the model along the flight direction.
		this.to = target * slide;
		
		// Frame count is based on the distance to the target; e.g. distance 2 gives 20 frames.
		targetCount = (int)((to - transform.position).magnitude / SPEED);
	}
}
