/*
 * Lets the player buy the custom-colour editor for 100 coins. OnEnable enables the buy button only
 * when "Coins" is at least 100. BuyEditor deducts the coins, sets the "Editor" flag and reloads
 * scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCustomColor : MonoBehaviour {

	public Button buyButton;

	void OnEnable()
	{
		if (PlayerPrefs.GetInt("Coins") >= 100)
		{
			buyButton.interactable = true;
		}
		else
		{
			buyButton.interactable = false;
		}
	}

	public void BuyEditor()
	{
		// No balance check here; this relies on OnEnable having disabled the button.
		PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - 100);
		PlayerPrefs.SetInt("Editor", 1);
		gameObject.SetActive(false);
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}
}
