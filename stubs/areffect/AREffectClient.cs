// Stand-in for the AR recognizer's client on the main camera: it recognizes nothing; whoever plays the camera's
// part writes into result what the camera sees.
using UnityEngine;

namespace areffect {
	public class AREffectClient : MonoBehaviour {
		public class Result {
			public bool isRecognized;
			public Vector3 position;
			public Quaternion rotation = Quaternion.identity;
			public int faceCount;
			public Face[] faces;
		}

		// 角度はラジアン
		public class Face {
			public Vector2 position;
			public Vector2 size;
			public float roll, pitch, yaw;
		}

		public Result result = new Result();
		public int cameraId = 0;  // 0は背面カメラ
		public bool moveMainCamera = false;
	}
}
