/*
 * A trigger at the far end of the field hides anything reaching it except the floor, and counts it
 * in spawn.disableItems toward ArcanoidSpawn's win check.
 */
using UnityEngine;

public class ArcanoidEnd : MonoBehaviour {

	public ArcanoidSpawn spawn;


	void Start () {
	
	}
	
	void Update () {
	}

	void OnTriggerEnter(Collider go)
	{
		if (go.tag != "Floor")
		{
			go.gameObject.SetActive(false);
			spawn.disableItems++;
		}
	}
}
