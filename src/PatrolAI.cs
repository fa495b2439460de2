/*
 * Walks a character back and forth along the x axis between spot1 and spot2 at speed. It moves
 * only while the GameEngine on the object named _ENGINE_ reports the game started and not paused.
 */
using UnityEngine;

public class PatrolAI : MonoBehaviour {
	public float speed;
	public float spot1;
	public float spot2;
	private GameEngine engine;

	public bool back;
	private bool forward = true;

	void Awake () {
		engine = GameObject.Find ("_ENGINE_").gameObject.GetComponent<GameEngine>();
	}
	void Start () {

	}

	void Update () {
		if (engine._start == true && engine._pause == false) {
			CharacterController controller = GetComponent<CharacterController>();

			// The character moves along its own facing while x is below spot1, then turns to yaw
			// 270 and switches to the return leg. It turns back to yaw 90 once x is no longer
			// above spot2. With spot1 5 and spot2 -5 it paces between x 5 and -5.
			if (forward == true) {
				if (this.transform.position.x < spot1) {
					Vector3 forward = this.transform.TransformDirection (Vector3.forward);
					controller.SimpleMove (forward * speed);
				} else {
					this.transform.rotation = Quaternion.Euler(0f,270f,0f);
					forward = false;
					back = true;
				}
			}

			if (back == true) {
				if (this.transform.position.x > spot2) {
					Vector3 forward = this.transform.TransformDirection (Vector3.forward);
					controller.SimpleMove (forward * speed);
				} else {
					this.transform.rotation = Quaternion.Euler(0f,90f,0f);
					forward = true;
					back = false;
				}
			}
		}
	}
}
