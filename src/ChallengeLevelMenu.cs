/*
 * Sets up one challenge button from saved progress when it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLevelMenu : MonoBehaviour {

	public string challengeName;
	public bool locked = false;
	public int needStars;

	[Space(5)]
	public GameObject bronze;
	public GameObject silver;
	public GameObject gold;

	void OnEnable()
	{
		// Unlocked when "Stars" reaches needStars. Child 0 is shown and child 2 hidden, and child
		// 3's text is cleared. When locked, those flip and child 3 shows the stars needed.
		if (PlayerPrefs.GetInt("Stars") >= needStars)
		{
			transform.GetComponent<Button> ().interactable = true;
			transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(2).gameObject.SetActive(false);
			transform.GetChild(3).GetComponent<Text>().text = string.Empty;
		}
		else
		{
			transform.GetComponent<Button> ().interactable = false;
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(2).gameObject.SetActive(true);
			transform.GetChild(3).GetComponent<Text>().text = needStars.ToString();
		}

		// The value saved under challengeName gives the medal count from 0 to 3. Example: 2 shows
		// bronze and silver. Medals are only switched on here, never off.
		if (PlayerPrefs.GetInt(challengeName) == 3)
		{
			bronze.SetActive(true);
			silver.SetActive(true);
			gold.SetActive(true);
		}
		else if (PlayerPrefs.GetInt(challengeName) == 2)
		{
			bronze.SetActive(true);
			silver.SetActive(true);
		}
		else if (PlayerPrefs.GetInt(challengeName) == 1)
		{
			bronze.SetActive(true);
		}
	}
}
