/*
 * Switches the challenge menu to a page and remembers the choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePage : MonoBehaviour {

	public GameObject pagination;
	/// <summary>
	/// page is 1-based; page 2 shows child 1 and outlines pagination child 1. It saves 1 under
	/// "Page", which ChallengeEngine.OnEnable reads back as a zero-based index.
	/// </summary>
	public void OpenPage(int page)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject _child = transform.GetChild(i).gameObject;
			_child.SetActive(false);
		}
		transform.GetChild(page - 1).gameObject.SetActive(true);

		for (int i = 0; i < pagination.transform.childCount; i++)
		{
			GameObject getpag = pagination.transform.GetChild(i).gameObject;
			getpag.GetComponent<Outline>().enabled = false;
		}

		pagination.transform.GetChild(page - 1).gameObject.GetComponent<Outline>().enabled = true;

		PlayerPrefs.SetInt("Page", page - 1);
	}


}
