/*
 * Contract for objects that take a named message with float parameters.
 */
using UnityEngine;

public interface IReceiver
{
	/*
	 * メッセージを受け取る。
	 * senderは送信元、messageは自由に定義して送ってください。
	 * int,Vector3,floatなどはパラムの配列に追加してください。
	 */
	void OnReceiveMessage(GameObject sender, string message, float[] param);
}
