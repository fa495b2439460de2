/*
 * Runs a sorting challenge. Items from ITEMS appear one at a time at spot, and the player answers
 * with the button for that item's tag. A correct answer sends the item off with RandomMove and
 * advances current. A wrong one locks every button for delayClick seconds. Reaching max correct
 * answers shows the win screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CollectChallenge : MonoBehaviour {

	public Transform spot;

	/// <summary>
	/// True while an item waits for an answer. Update spawns the next one only when this is false.
	/// </summary>
	public bool engage;

	[Space(10)]
	public int current;
	public int max;
	public Button btnGirya;
	public Button btnApple;
	public Button btnCherry;
	public Button btnClock;
	public Button btnMushroom;

	[Space(5)]
	public GameEngine engine;
	public GameOver gameOver;
	public List<GameObject> ITEMS = new List<GameObject>();
	public GameObject frezeTime1;

	public int random;
	Vector3 position;
	GameObject currentGO;
	private float delayTimer;
	[Space(10)]
	public float delayClick = 0.5f;

	public AudioSource btnTrue;
	public AudioSource btnFalse;

	void Start () 
	{
		// The spawn point is read once at Start; moving spot later has no effect.
		position = spot.position;

		btnTrue = GameObject.Find("Settings").transform.FindChild("snd_btnTrue").GetComponent<AudioSource>();
		btnFalse = GameObject.Find("Settings").transform.FindChild("snd_btnFalse").GetComponent<AudioSource>();
	}
	
	void Update ()
	{
		if (engine._start)
		{
			// SPAWN
			if (!engage && current < max + 1)
			{
				currentGO = Instantiate(ITEMS[current], position, Quaternion.identity);
				engage = true;
			}

			// DELAY FOR NOT TAP
			if (delayTimer > 0)
			{
				delayTimer -= 1 * Time.deltaTime;
				btnGirya.interactable = false;
				btnApple.interactable = false;
				btnCherry.interactable = false;
				btnClock.interactable = false;
				btnMushroom.interactable = false;
			}
			else
			{
				btnApple.interactable = true;
				btnCherry.interactable = true;
				btnGirya.interactable = true;
				btnClock.interactable = true;
				btnMushroom.interactable = true;
			}
		}

	}

	/// <summary>
	/// The answer is compared with the tag of the ITEMS entry, not of the spawned object. Example:
	/// an Apple entry answered with "Cherry" sets delayTimer to 0.5 and plays the wrong-answer
	/// sound.
	/// </summary>
	public void buttonCollect(string tag)
	{
		// A correct clock answer adds 1 to freezeTime and places frezeTime1 under "UI". A correct
		// mushroom answer adds 1 to random.
		if (ITEMS[current].tag == "Clock" && tag == "Clock")
		{
			GameObject free = Instantiate(frezeTime1 , new Vector3(0,0,0), Quaternion.identity);
			free.transform.parent = GameObject.Find("UI").transform;
			engine.freezeTime ++;
		}
		if (ITEMS[current].tag == "Mushroom" && tag == "Mushroom")
		{
			random++;
		}
		// CHECK
		if (ITEMS[current].tag == tag)
		{
			currentGO.GetComponent<GameElement>().RandomMove ();
			current++;
			engage = false;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				btnTrue.Play();
			}
		}
		else
		{
			delayTimer = delayClick;

			if (PlayerPrefs.GetInt("Sounds", 1) == 1)
			{
				btnFalse.Play();
			}
		}

		// Checked after the increment, so the win comes on the max-th correct answer.
		if (current == max)
		{
			gameOver.ChallengeWin = true;
			gameOver.gameObject.SetActive(true);
		}
	}
}
