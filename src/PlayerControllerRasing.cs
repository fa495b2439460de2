/*
 * Controls a lane-based variant of the snake head. Forward motion, steering, camera, pickups and
 * growth mirror the free-roaming controller. Side buttons hop the head one unit along x between
 * lanes leftMax and rightMax, with currentTrack recording the lane. A mushroom pickup reverses
 * those buttons for seven seconds, swapping their sprites and which direction each one moves. Each
 * frame Update also disables whichever button would step past the outer lanes. Like the other
 * controller, it depends on GameEngine for start, pause, freeze time, ads and apple spawning, and
 * on GameOver for challenge rules.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerControllerRasing : MonoBehaviour {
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

	public Button leftStick;
	public Button rightStick;

	private float boost;

	private bool _right;
	private bool _left;

	private CrossPlatformInputManager.VirtualAxis horizontalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis verticalVirtualAxis;
	private Vector2 rotate;
	float giryaTimer;


	bool mushroom = false;
	/// <summary>
	/// Lane index, kept within leftMax and rightMax by LeftDown and RightDown. Each step moves the
	/// head exactly one unit along x.
	/// </summary>
	public int currentTrack = 2;
	public int leftMax = 1;
	public int rightMax = 3;

	/// <summary>
	/// Seconds of reversed side controls remaining. A mushroom sets it to 7, and Update counts it
	/// down.
	/// </summary>
	float mushroomTimer = 0f;

	Sprite leftImage;
	Sprite rightImage;

	public AudioSource appleEat;
	public AudioSource giryaSound;
	public AudioSource clockSound;


	public int initSphere = 4;

	private float giryaSpeed = 1;

	void Awake () {
		if (!mainCamera) {
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		}

		// Each line requires the object named Settings and its named child with an AudioSource; a
		// missing one throws.
		appleEat = GameObject.Find ("Settings").transform.FindChild ("snd_apple").GetComponent<AudioSource> ();
		giryaSound = GameObject.Find ("Settings").transform.FindChild ("snd_girya").GetComponent<AudioSource> ();
		clockSound = GameObject.Find ("Settings").transform.FindChild ("snd_clock").GetComponent<AudioSource> ();
	}

	void Start () {
		engine.GetComponent<GameEngine>()._pause = false;
		// Caches the two buttons' original sprites before any swap, so Update can restore them
		// after the reversal ends.
		leftImage = leftStick.GetComponent<Image> ().sprite;
		rightImage = rightStick.GetComponent<Image> ().sprite;
		// Builds the initial follower chain: the first segment follows the head, and each later
		// one follows the previous segment.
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
				// Speed is divided by giryaSpeed, which is 2 under a weight. After Boost it is
				// also multiplied by boost, which equals speed: speed 3 gives 9 boosted, or 4.5
				// boosted under a weight.
				if (boost == 0) {
					controller.SimpleMove (forward * speed/giryaSpeed);
				} else {
					controller.SimpleMove (forward * speed * boost/giryaSpeed);
				}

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

					// The 0.5 dead zone keeps the look vector non-zero. The head turns toward the
					// stick by a fraction of deltaTime × 1.5 per frame.
					if (Mathf.Abs (rotate.x) > 0.5f || Mathf.Abs (rotate.y) > 0.5f) {
						var movement = new Vector3 (rotate.x, 0f, rotate.y);
						var roll = Quaternion.LookRotation (movement);
						transform.rotation = Quaternion.Lerp (transform.rotation, roll, Time.deltaTime * 1.5f);
					}
				}
			}

			// Both countdowns run whenever the game has started, paused or not.
			if (giryaTimer > 0) {
				giryaTimer -= 1 * Time.deltaTime;
				giryaSpeed = 2;
			} else {
				giryaSpeed = 1;
			}

			// While the reversal lasts, the sprites are swapped every frame. Otherwise the cached
			// originals are reassigned, which undoes the swap on the first frame after the timer
			// reaches zero.
			if (mushroomTimer > 0) {
				mushroomTimer -= 1 * Time.deltaTime;
				mushroom = true;
				leftStick.GetComponent<Image> ().sprite = rightImage;
				rightStick.GetComponent<Image> ().sprite = leftImage;
			} else {
				mushroom = false;
				leftStick.GetComponent<Image> ().sprite = leftImage;
				rightStick.GetComponent<Image> ().sprite = rightImage;
			}

			// At leftMax the button that would move further left is disabled: the left one
			// normally, the right one during reversal. The next block does the same at rightMax.
			// With leftMax 1 and rightMax 3, lane 1 disables only the left-moving button, and lane
			// 2 enables both buttons.
			if (currentTrack == leftMax) {
				if (mushroom == true) {
					rightStick.interactable = false;
				} else {
					leftStick.interactable = false;
				}
			} else {
				if (mushroom == true) {
					rightStick.interactable = true;
				} else {
					leftStick.interactable = true;
				}
			}

			if (currentTrack == rightMax) {
				if (mushroom == true) {
					leftStick.interactable = false;
				} else {
					rightStick.interactable = false;
				}
			} else {
				if (mushroom == true) {
					leftStick.interactable = true;
				} else {
					rightStick.interactable = true;
				}
			}
		}
	}





	void LateUpdate () {
		// The camera closes 10% of the gap to the spot 9 units above the head each frame, so it
		// trails the head smoothly, and faster at higher frame rates.
		mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, new Vector3 (this.transform.position.x, 9f, this.transform.position.z), 0.1f);
	}

	public void Boost () {
		boost = speed;
	}

	public void UnBoost () {
		boost = 0f;
	}

	/// <summary>
	/// Normally this moves one lane right (x + 1) unless already at rightMax. During reversal it
	/// moves one lane left instead, guarded by leftMax.
	/// </summary>
	public void RightDown () {
		if (mushroom == true) {
			if (currentTrack != leftMax) {
				currentTrack -= 1;
				this.transform.position = new Vector3 (this.transform.position.x - 1f, transform.position.y, transform.position.z);
			}
		} else {
			if (currentTrack != rightMax) {
				currentTrack += 1;
				this.transform.position = new Vector3 (this.transform.position.x + 1f, transform.position.y, transform.position.z);
			}
		}
	}

	/// <summary>
	/// Mirror of RightDown: normally one lane left unless at leftMax, and one lane right during
	/// reversal.
	/// </summary>
	public void LeftDown () {
		if (mushroom == true) {
			if (currentTrack != rightMax) {
				currentTrack += 1;
				this.transform.position = new Vector3 (this.transform.position.x + 1f, transform.position.y, transform.position.z);
			}
		} else {
			if (currentTrack != leftMax) {
				currentTrack -= 1;
				this.transform.position = new Vector3 (this.transform.position.x - 1f, transform.position.y, transform.position.z);
			}
		}
	}


	void OnTriggerEnter (Collider go) {
		



		if (go.CompareTag("Wall")) {
			engine.GetComponent<GameEngine>().ShowADS();
			speed = 0f;
			gameUI.SetActive (false);
			gameOver.SetActive (true);
		}

		if (go.CompareTag("SnakeSphere")) {
			// Requires at least two entries in additional. The two segments nearest the head never
			// end the run.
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
			clone.transform.parent = GameObject.Find ("UI").transform;
			// Each clock adds 3 seconds to GameEngine.freezeTime, and repeated clocks stack.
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

		// Restarts the reversal at a full 7 seconds even if one is already running; it plays the
		// apple sound.
		if (go.CompareTag ("Mushroom")) {
			go.gameObject.SetActive (false);

			mushroomTimer = 7f;

			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				appleEat.Play ();
			}
		}

		if (go.CompareTag ("Sack")) {
			// The sack's parent GameElement decides whether it acts as a weight or a clock. Any
			// other item is ignored here.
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

			if (PlayerPrefs.GetInt ("Sounds", 1) == 1) {
				appleEat.Play ();
			}

			// The counter shows plain apples outside a challenge. In collect mode it shows
			// progress against maxApple, and reaching it stops the snake and opens the win screen.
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

			// Speed grows by 1% per apple, for example 3 to 3.03.
			speed = speed + speed * 1f/100;

			// The new segment spawns 0.8 units behind the last segment along z and is linked to
			// follow it.
			Vector3 pos = additional [additional.Count - 1].transform.position;
			pos.z -= 0.8f;

			additional.Add (Instantiate (additionalPrefab, pos, Quaternion.identity));
			additional [additional.Count - 1].GetComponent<Additional> ().lastSphere = additional [additional.Count - 2];
			engine.GetComponent<GameEngine>().SpawnApple();


		}
	}
}
