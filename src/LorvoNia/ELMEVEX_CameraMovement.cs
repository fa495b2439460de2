/*
 * Moves the camera back and forth forever between the position it had at Start and targePosition,
 * each leg a straight glide lasting about duration seconds. The editor draws that path when the
 * object is selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorvoNia {
	
	public class ELMEVEX_CameraMovement : MonoBehaviour {
		[SerializeField] private Vector3 targePosition;
		private Vector3 startPostion;
		[SerializeField] private float duration = 25f;

		private IEnumerator Start() {
			startPostion = transform.position;

			while (true) {
				yield return StartCoroutine(MoveCamera(startPostion, targePosition));
				yield return StartCoroutine(MoveCamera(targePosition, startPostion));
			}
		}

		/// <summary>
		/// i rises by deltaTime/duration each frame, so with duration 25 a 0.02 s frame adds
		/// 0.0008. Lerp clamps i above 1, so the last frame lands exactly on targetPoint.
		/// </summary>
		private IEnumerator MoveCamera(Vector3 startPoint, Vector3 targetPoint) {
			float i = 0f;
			float rate = 1f/duration;
			while (i < 1f) {
				i += Time.deltaTime*rate;
				transform.position = Vector3.Lerp(startPoint, targetPoint, i);
				yield return null;
			}
		}

		void OnDrawGizmosSelected() {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(this.transform.position, 0.3f);
			Gizmos.DrawLine (this.transform.position, targePosition);
			Gizmos.DrawWireSphere(targePosition, 0.3f);
		}
	}
}
