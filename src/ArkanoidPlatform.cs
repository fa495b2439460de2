/*
 * Drives the arcanoid paddle from two UI buttons and handles everything it catches. The press
 * handlers set _left or _right, and Update moves the paddle within maxLeft/maxRight. The girya
 * pickup halves paddle speed for 10 seconds. The mushroom pickup swaps the controls and button
 * sprites for 7 seconds. Every caught item except the skull adds to spawn.disableItems, which
 * ArcanoidSpawn compares with maxItems to declare a win.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArkanoidPlatform : MonoBehaviour {


	public float speed;

	/// <summary>
	/// Applied to the x scale every frame, so changing it resizes the paddle at once.
	/// </summary>
	public float size;

	// GIRYA

	public float giryaTimer;

	/// <summary>
	/// Divisor of the paddle speed. Update sets it to 2 while giryaTimer runs, so speed 10 becomes
	/// 5 units per second.
	/// </summary>
	public float giryaSpeed = 1.0f;

	// APPLE

	[Header("Challenge")]
	public int appleCount;

	public Text countUI;

	public int maxSnake;

	public float maxLeft;
	public float maxRight;
	public GameObject engine;
	public ArcanoidSpawn spawn;
	public GameObject freezeTimeItem;
	/// <summary>
	/// Set by the button handlers and read by Update.
	/// </summary>
	bool _right;
	bool _left;

	public GameObject gameOver;

	public Button leftStick;
	public Button rightStick;

	/// <summary>
	/// True while mushroomTimer runs; the press handlers then swap directions.
	/// </summary>
	private bool mushroom;
	private float mushroomTimer;
	/// <summary>
	/// The original button sprites, captured in Start so they can be swapped and put back.
	/// </summary>
	private Sprite leftImage;
	private Sprite rightImage;

	public AudioSource appleEat;
	public AudioSource giryaSound;
	public AudioSource clockSound;

	void Start () {
		// Sounds come from children of the "Settings" object and replace any inspector values.
		appleEat = GameObject.Find("Settings").transform.FindChild("snd_apple").GetComponent<AudioSource>();
		giryaSound = GameObject.Find("Settings").transform.FindChild("snd_girya").GetComponent<AudioSource>();
		clockSound = GameObject.Find("Settings").transform.FindChild("snd_clock").GetComponent<AudioSource>();

		countUI.text = appleCount.ToString();

		leftImage = leftStick.GetComponent<Image>().sprite;
		rightImage = rightStick.GetComponent<Image>().sprite;
	}
	

	void Update () {

		transform.localScale = new Vector3(size, 1, 0.2f);

			if (_left)
			{
				// The bound is checked before the step, so the paddle can end up one frame's step
				// past maxLeft or maxRight.
				if (maxLeft <= transform.position.x)
				{
					transform.position = new Vector3(transform.position.x - (speed / giryaSpeed) * Time.deltaTime, transform.position.y, transform.position.z);
				}
			}

			if (_right)
			{
				if (maxRight >= transform.position.x)
				{
					transform.position = new Vector3(transform.position.x + (speed / giryaSpeed) * Time.deltaTime, transform.position.y, transform.position.z);
				}
			}


		if (giryaTimer > 0)
		{
			giryaTimer -= 1 * Time.deltaTime;
			giryaSpeed = 2;
		}
		else
		{
			giryaSpeed = 1;
		}


		// Sprites are reassigned every frame, and the else branch restores the originals once the
		// timer runs out.
		if (mushroomTimer > 0)
		{
			mushroomTimer -= 1 * Time.deltaTime;
			mushroom = true;
			leftStick.GetComponent<Image>().sprite = rightImage;
			rightStick.GetComponent<Image>().sprite = leftImage;
		}
		else
		{
			mushroom = false;
			leftStick.GetComponent<Image>().sprite = leftImage;
			rightStick.GetComponent<Image>().sprite = rightImage;
		}

	}

	/// <summary>
	/// With the mushroom active, the left button drives the paddle right.
	/// </summary>
	public void ArcanoidLeftDown()
	{
		if (mushroom)
		{
			_right = true;
		}
		else
		{
			_left = true;
		}
	}
	/// <summary>
	/// Releasing either button clears both directions, so letting go of one stops the paddle even
	/// if the other is still held.
	/// </summary>
	public void ArcanoidLeftUp()
	{
		_right = false;
		_left = false;
	}

	public void ArcanoidRightDown()
	{
		if (mushroom)
		{
			_left = true;
		}
		else
		{
			_right = true;
		}
	}
	public void ArcanoidRightUp()
	{
		_right = false;
		_left = false;
	}

	/// <summary>
	/// Each tag is checked on its own. The sound plays only when the "Sounds" preference is 1,
	/// which is its default.
	/// </summary>
	void OnTriggerEnter(Collider go)
	{
		if (go.CompareTag("Apple") || go.CompareTag("Cherry"))
		{
			go.gameObject.SetActive(false);
			appleCount++;
			countUI.text = appleCount.ToString();

			spawn.disableItems ++;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				appleEat.Play();
			}
		}

		if (go.CompareTag("Girya"))
		{
			go.gameObject.SetActive(false);
			giryaTimer = 10f;
			spawn.disableItems ++;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				giryaSound.Play();
			}
		}
		// A mushroom also counts as an apple on the score, besides starting the 7-second swap.
		if (go.CompareTag("Mushroom"))
		{
			go.gameObject.SetActive(false);
			mushroomTimer = 7f;

			appleCount++;
			countUI.text = appleCount.ToString();

			spawn.disableItems ++;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				appleEat.Play();
			}
		}
		// The skull ends the game and is not counted in disableItems.
		if (go.CompareTag("Skull"))
		{
			go.gameObject.SetActive(false);
			gameOver.SetActive(true);
		}
		if (go.CompareTag("Clock"))
		{
			go.gameObject.SetActive(false);
			GameObject free = Instantiate(freezeTimeItem , new Vector3(0,0,0), Quaternion.identity);
			free.transform.parent = GameObject.Find("UI").transform;
			spawn.disableItems ++;

			// Each clock adds 3 to the engine's freezeTime and places freezeTimeItem under the
			// "UI" object.
			engine.GetComponent<GameEngine>().freezeTime += 3;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				clockSound.Play();
			}
		}
	}
}
