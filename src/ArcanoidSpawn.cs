/*
 * Drops the falling items of the arcanoid challenge one at a time and declares a win when enough
 * of them are gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcanoidSpawn : MonoBehaviour {

	public float maxLeft;
	public float maxRight;

	public List<GameObject> ITEMS = new List<GameObject>();

	public int current;

	public float timer;
	public float delay;


	public int maxItems;

	public int disableItems;
	
	public GameEngine engine;
	public GameOver gameOver;

	void Start () {
	}

	void Update () {
		// The win check runs every frame, even before the start or during a pause. disableItems is
		// raised by ArcanoidEnd and ArkanoidPlatform.
		if (disableItems == maxItems)
		{
			gameOver.ChallengeWin = true;
			gameOver.gameObject.SetActive(true);
		}

		if (engine._start)
		{
			if (!engine._pause)
			{
				// Indices 0 through maxItems are spawned, so ITEMS needs maxItems + 1 entries.
				if (current < maxItems + 1)
				{
					if (timer <= 0)
					{
						// The x position is random between maxLeft and maxRight; y and z come from
						// this spawner.
						Vector3 pos = new Vector3(Random.Range(maxLeft, maxRight), transform.localPosition.y, transform.localPosition.z);
						Instantiate(ITEMS[current], pos, Quaternion.identity);
						current++;
						timer = delay;
					}
					else
					{
						timer -= 1 * Time.deltaTime;
					}
				}
			}
		}
	}
}
