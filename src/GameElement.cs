/*
 * Handles a pickup on the field. On enable it moves itself to random spots until one suits it. In
 * the "arcanoid" challenge it slides toward -z while the engine is not paused. Otherwise, after
 * RandomMove, it slides in one of four directions for 3 seconds and then deactivates. OnDrawGizmos
 * marks sack positions in the editor.
 */
using UnityEngine;

public class GameElement : MonoBehaviour {


	public bool dontRemove;
	public float arcanoidSpeed;

	AudioSource appleEat;
	AudioSource giryaSound;
	AudioSource clockSound;

	/// <summary>
	/// Awake runs before OnEnable, so these lookups are in place before checkDistance and Update.
	/// </summary>
	void Awake()
	{
		engine = GameObject.Find("_ENGINE_").GetComponent<GameEngine>();
		gameOver = GameObject.Find("UI").transform.FindChild("gameOver").gameObject;

		appleEat = GameObject.Find("Settings").transform.FindChild("snd_apple").GetComponent<AudioSource>();
		giryaSound = GameObject.Find("Settings").transform.FindChild("snd_girya").GetComponent<AudioSource>();
		clockSound = GameObject.Find("Settings").transform.FindChild("snd_clock").GetComponent<AudioSource>();
	}

	void OnEnable () {
		checkDistance();
	}

	/// <summary>
	/// A spot is accepted only if it is at least 7 from the "Player" object and a radius-1 overlap
	/// there finds exactly two colliders. Otherwise it retries by recursion, with no retry limit.
	/// dontRemove skips all of this.
	/// </summary>
	void checkDistance()
	{
		if (!dontRemove)
		{
			// For Normal Mode
			float distanceBetween = Vector3.Distance(GameObject.FindGameObjectWithTag ("Player").transform.position, transform.position);
			if (distanceBetween < 7)
			{
				if (transform.tag == "Apple" || transform.tag == "Girya")
				{
					// Random.Range with integers excludes the upper bound, so x is -14 to 13 and z
					// is -11 to 10. Apple and Girya sit at y 0, other items at y 0.5.
					Vector3 randomPosition = new Vector3(Random.Range(-14, 14), 0, Random.Range(-11, 11));
					transform.position = randomPosition;
					checkDistance();
				}
				else
				{
					Vector3 randomPosition = new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11));
					transform.position = randomPosition;
					checkDistance();
				}
			}
			else
			{
				Collider[] cols = Physics.OverlapSphere(transform.position, 1.0f);

				if (cols.Length != 2)
				{
					if (transform.tag == "Apple" || transform.tag == "Girya")
					{
						Vector3 randomPosition = new Vector3(Random.Range(-14, 14), 0, Random.Range(-11, 11));
						transform.position = randomPosition;
						checkDistance();
					}
					else
					{
						Vector3 randomPosition = new Vector3(Random.Range(-14, 14), 0.5f, Random.Range(-11, 11));
						transform.position = randomPosition;
						checkDistance();
					}
				}
			}
		}
	}

	GameEngine engine;

	GameObject gameOver;

	[Header("Sack")]
	public bool sack;

	public sack_item item = sack_item.clock;

	public enum sack_item
	{
		girya,
		clock,
		mushroom
	}

	bool randomMove;
	float timerMove;
	int movePos;

	/// <summary>
	/// movePos is 0 to 3: +z, -z, +x or -x, each at 7 units per second.
	/// </summary>
	public void RandomMove()
	{
		timerMove = 3f;
		randomMove = true;
		movePos = Random.Range(0, 4);
	}


	void Update()
	{
		if (gameOver.GetComponent<GameOver>().challengeName == "arcanoid")
		{
			if (!engine._pause)
			{
				transform.position += Vector3.forward * arcanoidSpeed * -1 * Time.deltaTime;
			}
		}
		else
		{
			if (randomMove == true)
			{
				if (movePos == 0)
				{
					transform.position += Vector3.forward * 7 * Time.deltaTime;
				}
				else if (movePos == 1)
				{
					transform.position += Vector3.forward * -7 * Time.deltaTime;
				}
				else if (movePos == 2)
				{
					transform.position += Vector3.right * 7* Time.deltaTime;
				}
				else if (movePos == 3)
				{
					transform.position += Vector3.right * -7 * Time.deltaTime;
				}

				// The timer is tested before it is decremented, so the item hides on the first
				// frame after it reaches zero.
				if (timerMove <= 0)
				{
					gameObject.SetActive(false);
				}
				else if (timerMove > 0)
				{
					timerMove -= 1 * Time.deltaTime;
				}
				
			}
		}
	}

	/// <summary>
	/// Red marks girya and yellow marks clock, both at 70% opacity; mushroom has no gizmo.
	/// </summary>
	void OnDrawGizmos()
	{
		if (sack)
		{
			if (item == sack_item.girya)
			{
				Color tempc = Color.red;
				tempc.a = 0.7f;
				Gizmos.color = tempc;
				Gizmos.DrawSphere(this.transform.position, 0.5f);
			}
			if (item == sack_item.clock)
			{
				Color tempc = Color.yellow;
				tempc.a = 0.7f;
				Gizmos.color = tempc;
				Gizmos.DrawSphere(this.transform.position, 0.5f);
			}
		}
	}
}
