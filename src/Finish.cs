/*
 * When the player enters this trigger, it marks the challenge as won, stops the player by zeroing
 * PlayerController.speed and shows the game-over UI.
 */
using UnityEngine;

public class Finish : MonoBehaviour {

	public GameObject player;
	public GameObject gameOverUI;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider go)
	{

		if (go.CompareTag("Player"))
		{
			// The flag is set before the panel is activated, so it is already in place when the
			// panel enables.
			gameOverUI.GetComponent<GameOver>().ChallengeWin = true;
			player.GetComponent<PlayerController>().speed = 0;
			gameOverUI.SetActive(true);
		}
	}
}
