/*
 * Moves a ball straight ahead and, at Start, builds a trail of initSphere Additional spheres
 * behind it. On touching the platform it raises the platform's appleCount and hides itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArkanoidBall : MonoBehaviour {

	public float speed;

	[Space(10)]
	public GameObject additionalPrefab;
	public GameObject engine;

	public int initSphere = 4;

	[Header("Additional")]
	public List<GameObject> additional = new List<GameObject>();


	void Start () {
		engine.GetComponent<GameEngine>()._pause = false;
		while (additional.Count < initSphere)
		{

			// New spheres spawn far away; Additional.Update then pulls each into place behind its
			// target.
			Vector3 randomPos = new Vector3(-90, -90, -90);
			GameObject mySpere = Instantiate(additionalPrefab, randomPos, Quaternion.identity);

			// The first sphere follows the ball and each later one follows the sphere before it.
			// Setting lastSphere before that sphere's Start runs makes Additional skip its
			// PlayerController lookup.
			if (additional.Count == 0)
			{
				mySpere.GetComponent<Additional>().lastSphere = transform.gameObject;
			}
			else
			{
				mySpere.GetComponent<Additional>().lastSphere = additional[additional.Count - 1];
			}


			additional.Add(mySpere);
		}

	}



	void Update () {
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	void OnTriggerEnter(Collider go)
	{
		if (go.CompareTag("Platform"))
		{
			go.GetComponent<ArkanoidPlatform>().appleCount++;
			transform.gameObject.SetActive(false);
		}
	}
}
