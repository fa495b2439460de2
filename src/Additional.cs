/*
 * Renders one link in a chain of spheres that trails behind a target object, tinted by the
 * player's saved colour choice. Start picks the colour from the "Color" preference and, if no
 * target was assigned, takes one from the player's PlayerController list. Update then pulls the
 * sphere toward that target whenever the gap grows past `distance`. Each link follows only its own
 * target, so a chain forms when each sphere's target is the previous sphere.
 */
using UnityEngine;

public class Additional : MonoBehaviour {

	public GameObject mainSphere;

	public float speed;

	public GameObject lastSphere;

	public float distance;

	private Vector3 position;


	void Start () {
		mainSphere = GameObject.FindGameObjectWithTag("Player");
		// "Color" codes: 1 red, 2 green, 3 blue, 4 white, 5 yellow, 6 the hex string saved under
		// "CustomColor". A missing key reads as 2 in the first two checks, so it gives green.
		if (PlayerPrefs.GetInt("Color", 2) == 1)
		{
			transform.GetComponent<Renderer>().material.color = Color.red;
		}
		else if (PlayerPrefs.GetInt("Color", 2) == 2)
		{
			transform.GetComponent<Renderer>().material.color = Color.green;
		}
		else if (PlayerPrefs.GetInt("Color") == 3)
		{
			transform.GetComponent<Renderer>().material.color = Color.blue;
		}
		else if (PlayerPrefs.GetInt("Color") == 4)
		{
			transform.GetComponent<Renderer>().material.color = Color.white;
		}
		else if (PlayerPrefs.GetInt("Color") == 5)
		{
			transform.GetComponent<Renderer>().material.color = Color.yellow;
		}
		else if (PlayerPrefs.GetInt("Color") == 6)
		{
			string getCustomColorName = PlayerPrefs.GetString("CustomColor");
			Color customColor;
			ColorUtility.TryParseHtmlString(getCustomColorName, out customColor);
			transform.GetComponent<Renderer>().material.color = customColor;
		}

		speed = mainSphere.GetComponent<PlayerController>().speed;
		// When nothing was assigned, the target is the second-to-last entry of
		// PlayerController.additional, so that list needs at least two entries.
		if (!lastSphere)
		{
			lastSphere = mainSphere.GetComponent<PlayerController>().additional[mainSphere.GetComponent<PlayerController>().additional.Count - 2];
		}
	}


	void Update () {

		position = lastSphere.transform.position - transform.position;
		float distanceBetween = position.magnitude;

		// Example: distance 1 and a gap of 1.5 move the sphere 0.5 along the direction to the
		// target, leaving it exactly 1 away. Within the limit it does not move.
		if (distanceBetween > distance)
		{
			transform.position += position.normalized * (distanceBetween - distance);
			transform.LookAt(lastSphere.transform);
		}
	}
}
