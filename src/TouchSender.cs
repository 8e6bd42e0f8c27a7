/*
 * Forwards a touch to the parent's IReceiver as TouchHit with no values.
 */
using UnityEngine;

public class TouchSender : MonoBehaviour {

	// タッチされたら親のIReceiverへ"TouchHit"を送る
	void OnMouseDown () {
		transform.parent.GetComponent<IReceiver>().OnReceiveMessage(gameObject, "TouchHit", new float[0]);
	}
}
