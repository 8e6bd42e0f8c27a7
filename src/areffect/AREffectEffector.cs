/*
 * Moves and shows this object using the first AREffectClient in the scene. In AR mode it applies
 * the recognized model pose, and in FACE mode it follows a detected face. In both modes it toggles
 * visibility by setting the layer on all descendants. The client is looked up in the first Update
 * after the terms are accepted. It is looked up again after any disable, pause or destroy clears
 * enabled_.
 */
using UnityEngine;

namespace areffect {
	// 座標計算スクリプト

	public sealed class AREffectEffector : MonoBehaviour {
		// Inspector にて指定
		public enum TargetType {
			AR,  // Model等に対するエフェクト
			FACE,  // 顔認識の部位に対するエフェクト
		}
		public TargetType targetType = TargetType.AR;  // エフェクトを出す対象の指定
		public int targetNo = 0;  // 対象の識別番号

		// 計算で使うローカル変数達
		private AREffectClient client_ = null;
		private bool enabled_ = false;

		// ユーザーが指定
		public bool hide = false;

		//見た目の都合で顔認識の結果を返すプロパティ
		public AREffectClient.Face targetFace {
			get {
				if(enabled_) {
					AREffectClient.Result result = client_.result;
					// Returns null unless enabled, in FACE mode, and targetNo is below faceCount.
					if(targetType == TargetType.FACE && result.faceCount > targetNo) {
						return result.faces[targetNo];
					}
				}

				return null;
			}
		}

		// 初期化（初回実行）
		private void DoCreate() {
		}

		// 初期化（有効時）
		private void DoEnable() {
			//すでに初期化されていたら何もしない
			if(enabled_) {
				return;
			}
			
			//AREffectClientを取得（シーンからの取得しか出来ないのでパフォーマンス悪し）
			AREffectClient[] clientArray = (AREffectClient[])FindObjectsOfType(typeof(AREffectClient));
			if(clientArray != null && clientArray.Length > 0) {
				client_ = clientArray[0];
			}
			
			enabled_ = true;
			// Resets the descendants to this object's own layer.
			setChildLayer(gameObject, gameObject.layer);
		}
		/// <summary>
		/// Walks every descendant depth-first, but not obj itself.
		/// </summary>
		void setChildLayer(GameObject obj, int layer) {
			int childCount = obj.transform.childCount;
			for(int i = 0; i < childCount; ++i) {
				GameObject child = obj.transform.GetChild(i).gameObject;
				if(layer != child.layer) {
					child.layer = layer;
				}
				
				if(child.transform.childCount > 0) {
					setChildLayer(child, layer);
				}
			}
		}

		// バックグラウンド状態に移る時
		private void DoDisable() {
			//すでにdisableだったら何もしない
			if(!enabled_) {
				return;
			}
			
			enabled_ = false;
		}

		// デスクトップに戻る時（だけではない、未検証）
		private void DoDestroy() {
		}

		// 初回起動時だけ実行
		private void Awake() {
			DoCreate();
		}

		// OnEnableよりもあとーーーー
		private void Start() {
		}

		// アクティブになった時
		private void OnEnable() {
		}

		// 非アクティブになった時
		private void OnDisable() {
			DoDisable();
		}

		// デスクトップに戻る時（だけではない、未検証）
		private void OnDestroy() {
			DoDisable();
			DoDestroy();
		}

		// バックグラウンド状態に移る時
		private void OnApplicationFocus( bool focus ) {
		}

		// バックグラウンド状態に移る時
		private void OnApplicationPause( bool pause ) {
			DoDisable();
		}

		// 終了時
		private void OnApplicationQuit() {
			DoDisable();
			DoDestroy();
		}

		// 毎フレーム
		private void Update() {
			//規約に同意するまでは見えなくしとく
			if(!TermsDialog.accepted) {
				setChildLayer(gameObject, 9);
				return;
			}
			
			DoEnable();

			if(targetType == TargetType.AR) {
				AREffectClient.Result result = client_.result;

				bool cameraFrag = (Camera.main.GetComponent<AREffectClient>().cameraId == 0);

				// Children show on layer 0 only when the model is recognized and the main camera's
				// client reports cameraId 0. Otherwise they go to layer 9.
				setChildLayer(gameObject, (result.isRecognized && cameraFrag) ? 0 : 9);

				if (result.isRecognized) {
					if(client_.moveMainCamera) {
						return;
					}

					//moveMainCameraがfalse
					transform.position = -result.position;
					transform.rotation = Quaternion.identity;
					
					float angle;
					Vector3 axis;
					result.rotation.ToAngleAxis(out angle, out axis);
					transform.RotateAround(Vector3.zero, axis, angle);
					
					//Unityとあーるくおどで座標軸が違うから補正
					transform.RotateAround(Vector3.zero, Vector3.right, 90);
				}

				return;
			}

			//顔認識
			if(targetType == TargetType.FACE) {
				//対象の取得
				AREffectClient.Face target = targetFace;
				bool active = (target != null);

				//最初は表示しない
				if(hide && !active) {
					// hide stays true while a face is present from the start and clears on the
					// first frame without one. Showing therefore waits until a face is lost and
					// found again.
					hide = false;
				}

				//レイヤーの変更で表示/非表示を切り替える
				setChildLayer(gameObject, (active && !hide) ? 8 : 9);

				//認識中なら状態の更新
				if(target != null) {
					
					float scale = (float)Screen.width / Screen.height;
					
					transform.position = new Vector3(
						target.position.x * scale,
						target.position.y,
						10 / target.size.y );
					transform.rotation = Quaternion.AngleAxis(target.roll * Mathf.Rad2Deg, new Vector3(0, 0, 1)) *
						Quaternion.AngleAxis(target.pitch * Mathf.Rad2Deg, new Vector3(1, 0, 0)) *
						Quaternion.AngleAxis(target.yaw * Mathf.Rad2Deg, new Vector3(0, 1, 0));
					transform.localScale = new Vector3(
						target.size.x * scale,
						target.size.y,
						target.size.y);
				}

				return;
			}
		}
	}
}
