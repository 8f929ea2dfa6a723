/*
 * In the macOS or Windows editor only, rotates the main camera while the left mouse button is
 * held, scaling the raw mouse axes by 10.
 */
using UnityEngine;

namespace Burger.Utils
{
	public class CameraController : MonoBehaviour{

		public CameraController(){

		}
		void Update () {
			if (Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.WindowsEditor) {

				Vector3 curUp = Camera.main.transform.up;
				Vector3 prevAngle = Camera.main.transform.localEulerAngles;
				if (Input.GetMouseButton (0)) {
					Camera.main.transform.Rotate (Input.GetAxisRaw ("Mouse Y") * 10, Input.GetAxisRaw ("Mouse X") * 10, 0);
				}
				Vector3 nextUp = Camera.main.transform.up;

				// When a frame's rotation turns the up vector more than 90 degrees, the previous
				// angles are restored, which keeps the camera from flipping over.
				if (Vector3.Angle (curUp, nextUp) > 90) {
					Camera.main.transform.localEulerAngles = prevAngle;
				}
			}
		}
	}
}
