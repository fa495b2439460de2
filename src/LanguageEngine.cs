/*
 * Calls OnLanguage on every active SetLanguage object in the scene so each one reapplies the
 * current language.
 */
using UnityEngine;

public class LanguageEngine : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void setGameLanguage()
    {
        SetLanguage[] languages = FindObjectsOfType(typeof(SetLanguage)) as SetLanguage[];
        foreach (SetLanguage setObj in languages)
        {
            setObj.OnLanguage();
        }
    }
}
