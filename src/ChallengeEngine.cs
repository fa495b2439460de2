/*
 * Runs the challenge-select menu. GoToLevel plays the click sound, stops the menu music and loads
 * scene level + 2, so level 1 opens scene 3. OnEnable reopens the page saved under "Page" by
 * ChangePage, outlines its pagination dot and shows the saved star total.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeEngine : MonoBehaviour {

	public GameObject loadingScreen;
	public GameObject PagesGO;
	public GameObject pagination;
	public Text starsCount;

	public void GoToLevel(int level)
	{
		if (PlayerPrefs.GetInt("Sounds", 1) == 1)
		{
			GameObject.Find("UI").GetComponent<MainMenu>().playSnd1 ();
		}

		GameObject.Find("Settings").transform.FindChild("msc_menu").GetComponent<AudioSource>().Stop();
		Application.LoadLevel(level + 2);
		loadingScreen.SetActive(true);
	}

	void OnEnable()
	{
		// "Page" holds a zero-based child index and defaults to 0. This only activates the saved
		// page and does not hide the others.
		PagesGO.transform.GetChild(PlayerPrefs.GetInt("Page")).gameObject.SetActive(true);

		for (int i = 0; i < pagination.transform.childCount; i++)
		{
			GameObject getpag = pagination.transform.GetChild(i).gameObject;
			getpag.GetComponent<Outline>().enabled = false;
		}
		pagination.transform.GetChild(PlayerPrefs.GetInt("Page")).gameObject.GetComponent<Outline>().enabled = true;

		starsCount.text = PlayerPrefs.GetInt("Stars").ToString();
	}
}
