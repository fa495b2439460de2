/*
 * Button handlers that load scene 43 and scene 1 by build index.
 */
using UnityEngine;

public class Creators : MonoBehaviour {

	public void SceneCreators()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(43);
	}

	public void GoToMenu()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}
}
