/*
 * Saves the hex text as "CustomColor", which Additional uses when "Color" is 6, then reloads scene
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorEDITOR : MonoBehaviour {

	public InputField hex;

	public void ApplyColor()
	{
		PlayerPrefs.SetString("CustomColor", hex.text);
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}

}
