/*
 * CameraControll destroys one object tagged Hamburger, if any, then instantiates target and places
 * the main camera 3 units back and 1 unit up from target's position, facing target.
 */
using UnityEngine;
public class TestScript : MonoBehaviour {

	public GameObject target;

	public void CameraControll(){
		GameObject game_obj = GameObject.FindWithTag ("Hamburger");
		if (game_obj != null) {
			Destroy (game_obj.gameObject);
		}

         
        if (target != null) {

			Instantiate (target);
			GameObject camera_obj = Camera.main.gameObject;
			Vector3 target_pos = target.transform.position;
			camera_obj.transform.position = target_pos;
			camera_obj.transform.position += Vector3.back * 3;
			camera_obj.transform.position += Vector3.up * 1;
			camera_obj.transform.LookAt (target.transform);
		}
	}
}
