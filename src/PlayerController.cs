/*
 * Drives the snake's head and its trail of follower segments. Each frame the head moves forward
 * through its CharacterController while GameEngine reports the game started and not paused. It
 * steers by held left/right buttons or by joystick axes, depending on the stored Controller
 * preference. The camera follows overhead. Trigger contacts end the run on walls or the snake's
 * own body, and apply pickups: clocks add freeze time to GameEngine, weights halve speed for ten
 * seconds, and apples grow the trail, raise speed and may win a collect challenge through
 * GameOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour {
	[Header("Controller Setting")]
	public float speed;
	public float rotation = 45f;

	[Header ("UI")]
	public int apples;
	public Text appleCount;
	public GameObject gameUI;
	public GameObject gameOver;
	public GameObject freezeTimeItem;

	[Header("Additional")]
	public List<GameObject> additional = new List<GameObject>();

	[Header("Technical")]
	public GameObject mainCamera;
	public GameObject additionalPrefab;
	public GameObject engine;
	public GameObject gameOverUI;

	private float boost;

	private bool _right;
	private bool _left;

	private CrossPlatformInputManager.VirtualAxis horizontalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis verticalVirtualAxis;
	private Vector2 rotate;
	private float giryaTimer;

	public GameObject setting;
	public AudioSource appleEat;
	public AudioSource giryaSound;
	public AudioSource clockSound;

	public int s = 373;

	public int initSphere = 4;


	/// <summary>
	/// Divisor on movement: 1 normally and 2 while giryaTimer runs, so a weight pickup halves the
	/// snake's speed.
	/// </summary>
	private float giryaSpeed = 1;

	void Awake () {
		if (!mainCamera) {
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		}
		// Requires a scene object named Settings with children snd_apple, snd_girya and snd_clock
		// that carry AudioSources; if any is absent, these lookups throw.
		setting = GameObject.Find ("Settings").gameObject;
		appleEat = setting.transform.FindChild ("snd_apple").GetComponent<AudioSource> ();
		giryaSound = setting.transform.FindChild ("snd_girya").GetComponent<AudioSource> ();
		clockSound = setting.transform.FindChild ("snd_clock").GetComponent<AudioSource> ();
	}

	void Start () {
		engine.GetComponent<GameEngine>()._pause = false;
		// Builds the initial chain: the first segment follows the head, and each later one follows
		// the segment before it. Segments start at (-90, -90, -90) until they are moved.
		while (additional.Count < initSphere) {
			Vector3 posInit = new Vector3 (-90f,-90f,-90f);

			GameObject clone = Instantiate (additionalPrefab, posInit, Quaternion.identity);
			if (additional.Count == 0) {
				clone.GetComponent<Additional> ().lastSphere = this.gameObject;
			} else {
				clone.GetComponent<Additional> ().lastSphere = additional [additional.Count - 1];
			}
			additional.Add (clone);
		}
	}

	void Update () {
		if (engine.GetComponent<GameEngine>()._start == true) {
			CharacterController controller = GetComponent<CharacterController> ();

			Vector3 forward = this.transform.TransformDirection (Vector3.forward);
			if (engine.GetComponent<GameEngine> ()._pause == false) {
				// With speed 3 the head moves at 3 units per second, or 1.5 under a weight. After
				// Boost, boost equals speed, so the rate becomes 3 × 3 = 9, or 4.5 under a weight.
				if (boost == 0) {
					controller.SimpleMove (forward * speed/giryaSpeed);
				} else {
					controller.SimpleMove (forward * speed * boost/giryaSpeed);
				}

				// Controller modes 2 and 3 turn the head at rotation degrees per second while a
				// side button is held. Modes 0 and 1 steer by the joystick instead.
				if (PlayerPrefs.GetInt ("Controller") == 2 || PlayerPrefs.GetInt ("Controller") == 3) {
					if (_right) {
						transform.Rotate (Vector3.up * rotation * Time.deltaTime);
					} 
					if (_left) {
						transform.Rotate (Vector3.up * (-1) * rotation * Time.deltaTime);
					}
				}

				if (PlayerPrefs.GetInt ("Controller") == 0 || PlayerPrefs.GetInt ("Controller") == 1) {
					rotate = new Vector2 (CrossPlatformInputManager.GetAxis ("Horizontal"), CrossPlatformInputManager.GetAxis ("Vertical"));

					// This dead zone also keeps the look vector from being zero. The head then
					// eases toward the stick direction by a fraction of deltaTime × 1.3 each frame
					// rather than snapping.
					if (Mathf.Abs (rotate.x) > 0.5f || Mathf.Abs (rotate.y) > 0.5f) {
						var movement = new Vector3 (rotate.x, 0f, rotate.y);
						var roll = Quaternion.LookRotation (movement);
						transform.rotation = Quaternion.Lerp (transform.rotation, roll, Time.deltaTime * 1.3f);
					}
				}
			}

			// The countdown sits outside the pause check, so a weight's ten seconds keep running
			// while the game is paused.
			if (giryaTimer > 0) {
				giryaTimer -= 1 * Time.deltaTime;
				giryaSpeed = 2f;
			} else {
				giryaSpeed = 1f;
			}
		}
	}





	void LateUpdate () {
		// Keeps the camera at height 9 directly over the head each frame, after movement has been
		// applied.
		mainCamera.transform.position = new Vector3 (this.transform.position.x, 9f, this.transform.position.z);
	}

	public void Boost () {
		// The boost factor equals the speed at the moment of pressing. Later speed gains from
		// apples do not update it until Boost is called again.
		boost = speed;
	}

	public void UnBoost () {
		boost = 0f;
	}

	public void RightDown () {
		_right = true;
	}

	public void RightUp () {
		_right = false;
	}

	public void LeftDown () {
		_left = true;
	}

	public void LeftUp () {
		_left = false;
	}





	void OnTriggerEnter (Collider go) {
		



		if (go.CompareTag("Wall")) {
			engine.GetComponent<GameEngine>().ShowADS();
			speed = 0f;
			gameUI.SetActive (false);
			gameOver.SetActive (true);
		}

		if (go.CompareTag("SnakeSphere")) {
			// Needs at least two segments in additional, which Start provides when initSphere is 2
			// or more. The two segments nearest the head never end the run.
			if (go.gameObject != additional [0] && go.gameObject != additional[1]) {
				engine.GetComponent<GameEngine>().ShowADS();
				speed = 0f;
				gameUI.SetActive (false);
				gameOver.SetActive (true);
			}
		}

		if (go.CompareTag ("Clock")) {
			go.gameObject.SetActive (false);

			GameObject clone = Instantiate (freezeTimeItem, new Vector3 (0f, 0f, 0f), Quaternion.identity);
			// Parents the freeze indicator under the object named UI. Each clock adds 3 seconds to
			// GameEngine.freezeTime, so two clocks stack to 6.
			clone.transform.parent = GameObject.Find ("UI").transform;
			engine.GetComponent<GameEngine> ().freezeTime += 3f;

			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				clockSound.Play ();
			}
		}

		if (go.CompareTag ("Girya")) {
			go.gameObject.SetActive (false);

			giryaTimer = 10f;

			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				giryaSound.Play ();
			}
		}

		if (go.CompareTag ("Sack")) {
			// A sack acts as whatever its parent's GameElement item says: a weight or a clock. Any
			// other item leaves it untouched.
			if (go.transform.parent.gameObject.GetComponent<GameElement> ().item == GameElement.sack_item.girya) {
				go.gameObject.SetActive (false);

				giryaTimer = 10f;

				if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
					giryaSound.Play ();
				}
			}

			if (go.transform.parent.gameObject.GetComponent<GameElement> ().item == GameElement.sack_item.clock) {
				go.gameObject.SetActive (false);

				GameObject clone = Instantiate (freezeTimeItem, new Vector3 (0f, 0f, 0f), Quaternion.identity);
				clone.transform.parent = GameObject.Find ("UI").transform;
				engine.GetComponent<GameEngine> ().freezeTime += 3f;

				if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
					clockSound.Play ();
				}
			}
		}

		if (go.CompareTag ("Apple")) {
			
			go.gameObject.SetActive (false);

			apples += 1;
			s += 1;

			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				appleEat.Play ();
			}

			// With no challenge the counter shows the plain count. In the collect challenge it
			// shows progress such as 4/10, and reaching maxApple stops the snake and opens the win
			// screen.
			if (gameOverUI.GetComponent<GameOver> ().challengeName == string.Empty) {
				appleCount.text = apples.ToString ();
			} else if (gameOverUI.GetComponent<GameOver> ().challengeName == "collect") {
				appleCount.text = apples.ToString () + "/" + gameOverUI.GetComponent<GameOver> ().maxApple.ToString ();

				if (apples == gameOverUI.GetComponent<GameOver> ().maxApple) {
					speed = 0f;

					gameOverUI.GetComponent<GameOver> ().ChallengeWin = true;
					gameOverUI.SetActive (true);

				}
			}

			// Each apple raises speed by 1%, so 3 becomes 3.03, then about 3.06.
			speed = speed + speed * 1f/100;

			// The new segment appears 0.8 units behind the current last segment along world z.
			Vector3 pos = additional [additional.Count - 1].transform.position;
			pos.z -= 0.8f;

			additional.Add (Instantiate (additionalPrefab, pos, Quaternion.identity));
			engine.GetComponent<GameEngine>().SpawnApple();


		}
	}
}
