/*
 * Loads the scene at build index 1 as soon as it starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScript : MonoBehaviour {

	void Start () {
        SceneManager.LoadScene(1);
	}
	
	void Update () {
	
	}
}
