/*
 * Shows a leaderboard panel filled from a server reply. Each time the object is enabled, it starts
 * a two-second cooldown and a download. Update keeps the refresh button disabled until the
 * cooldown runs out, and Refresh restarts both the cooldown and the download. The reply is split
 * on '|' and read in groups of four fields, one group per row under statistic, for up to ten rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuRating : MonoBehaviour 
{
	public GameObject loading;
	public GameObject statistic;
    public Button btnRefresh;
    /// <summary>
    /// Seconds left before Refresh can be pressed again. It counts down in Update and is reset to 2
    /// by OnEnable and Refresh.
    /// </summary>
    private float timer;
    
    /// <summary>
    /// Endpoint whose reply is read as pipe-separated fields; field 0 is never used.
    /// </summary>
    string readUrl = "http://snake-server.example/funny_snake/read.php";

	private void Start () 
	{
		
	}

	/// <summary>
	/// Runs on every activation, not only the first, so reopening the panel fetches new data.
	/// </summary>
	private void OnEnable () 
	{
		timer = 2f;
		StartCoroutine(readStatistic());
	}

	private void Update()
	{
		// Subtracting frame time makes the cooldown last about two seconds of game time. The
		// button state is set on every frame, not only when it changes.
		if (timer > 0)
		{
			timer -= 1*Time.deltaTime;
			btnRefresh.interactable = false;
		}
		else
		{
			btnRefresh.interactable = true;
		}
	}

	/// <summary>
	/// Row k, counting from 0, takes fields 4k+1 to 4k+4 and is filled only when the reply has at
	/// least 4k+5 pieces. A reply of 9 pieces fills rows 0 and 1. An empty reply splits into one
	/// piece and fills no rows.
	/// </summary>
	IEnumerator readStatistic()
	{
		WWW www = new WWW(readUrl);
    yield return www;

    string data = www.text;
    string[] txt = data.Split('|');

    // Within a row, the four fields go to text children 4, 1, 2 and 3 in that order, and the row
    // object is activated afterwards.
    if (txt.Length >= 5)
    {
        statistic.transform.GetChild(0).transform.GetChild(4).GetComponent<Text>().text = txt[1];
        statistic.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = txt[2];
        statistic.transform.GetChild(0).transform.GetChild(2).GetComponent<Text>().text = txt[3];
        statistic.transform.GetChild(0).transform.GetChild(3).GetComponent<Text>().text = txt[4];
        statistic.transform.GetChild(0).gameObject.SetActive(true);
    }

    // Nothing here deactivates a row, so a row shown after an earlier, longer reply keeps its old
    // text.
    if (txt.Length >= 9)
    {
        statistic.transform.GetChild(1).transform.GetChild(4).GetComponent<Text>().text = txt[5];
        statistic.transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = txt[6];
        statistic.transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = txt[7];
        statistic.transform.GetChild(1).transform.GetChild(3).GetComponent<Text>().text = txt[8];
        statistic.transform.GetChild(1).gameObject.SetActive(true);
    }

    if (txt.Length >= 13)
    {
        statistic.transform.GetChild(2).transform.GetChild(4).GetComponent<Text>().text = txt[9];
        statistic.transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = txt[10];
        statistic.transform.GetChild(2).transform.GetChild(2).GetComponent<Text>().text = txt[11];
        statistic.transform.GetChild(2).transform.GetChild(3).GetComponent<Text>().text = txt[12];
        statistic.transform.GetChild(2).gameObject.SetActive(true);
    }

    if (txt.Length >= 17)
    {
        statistic.transform.GetChild(3).transform.GetChild(4).GetComponent<Text>().text = txt[13];
        statistic.transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = txt[14];
        statistic.transform.GetChild(3).transform.GetChild(2).GetComponent<Text>().text = txt[15];
        statistic.transform.GetChild(3).transform.GetChild(3).GetComponent<Text>().text = txt[16];
        statistic.transform.GetChild(3).gameObject.SetActive(true);
    }

    if (txt.Length >= 21)
    {
        statistic.transform.GetChild(4).transform.GetChild(4).GetComponent<Text>().text = txt[17];
        statistic.transform.GetChild(4).transform.GetChild(1).GetComponent<Text>().text = txt[18];
        statistic.transform.GetChild(4).transform.GetChild(2).GetComponent<Text>().text = txt[19];
        statistic.transform.GetChild(4).transform.GetChild(3).GetComponent<Text>().text = txt[20];
        statistic.transform.GetChild(4).gameObject.SetActive(true);
    }

    if (txt.Length >= 25)
    {
        statistic.transform.GetChild(5).transform.GetChild(4).GetComponent<Text>().text = txt[21];
        statistic.transform.GetChild(5).transform.GetChild(1).GetComponent<Text>().text = txt[22];
        statistic.transform.GetChild(5).transform.GetChild(2).GetComponent<Text>().text = txt[23];
        statistic.transform.GetChild(5).transform.GetChild(3).GetComponent<Text>().text = txt[24];
        statistic.transform.GetChild(5).gameObject.SetActive(true);
    }

    if (txt.Length >= 29)
    {
        statistic.transform.GetChild(6).transform.GetChild(4).GetComponent<Text>().text = txt[25];
        statistic.transform.GetChild(6).transform.GetChild(1).GetComponent<Text>().text = txt[26];
        statistic.transform.GetChild(6).transform.GetChild(2).GetComponent<Text>().text = txt[27];
        statistic.transform.GetChild(6).transform.GetChild(3).GetComponent<Text>().text = txt[28];
        statistic.transform.GetChild(6).gameObject.SetActive(true);
    }

    if (txt.Length >= 33)
    {
        statistic.transform.GetChild(7).transform.GetChild(4).GetComponent<Text>().text = txt[29];
        statistic.transform.GetChild(7).transform.GetChild(1).GetComponent<Text>().text = txt[30];
        statistic.transform.GetChild(7).transform.GetChild(2).GetComponent<Text>().text = txt[31];
        statistic.transform.GetChild(7).transform.GetChild(3).GetComponent<Text>().text = txt[32];
        statistic.transform.GetChild(7).gameObject.SetActive(true);
    }

    if (txt.Length >= 37)
    {
        statistic.transform.GetChild(8).transform.GetChild(4).GetComponent<Text>().text = txt[33];
        statistic.transform.GetChild(8).transform.GetChild(1).GetComponent<Text>().text = txt[34];
        statistic.transform.GetChild(8).transform.GetChild(2).GetComponent<Text>().text = txt[35];
        statistic.transform.GetChild(8).transform.GetChild(3).GetComponent<Text>().text = txt[36];
        statistic.transform.GetChild(8).gameObject.SetActive(true);
    }

    if (txt.Length >= 41)
    {
        statistic.transform.GetChild(9).transform.GetChild(4).GetComponent<Text>().text = txt[37];
        statistic.transform.GetChild(9).transform.GetChild(1).GetComponent<Text>().text = txt[38];
        statistic.transform.GetChild(9).transform.GetChild(2).GetComponent<Text>().text = txt[39];
        statistic.transform.GetChild(9).transform.GetChild(3).GetComponent<Text>().text = txt[40];
        statistic.transform.GetChild(9).gameObject.SetActive(true);
    }
    
    Debug.Log(txt.Length);

		// This is reached for every reply, so the loading indicator is hidden even when no row was
		// filled.
		loading.SetActive(false);
	}

	/// <summary>
	/// Shows the loading indicator before starting another download. The cooldown is then reset, so
	/// the next Update disables the button again.
	/// </summary>
	public void Refresh()
	{
		loading.SetActive(true);
		StartCoroutine(readStatistic());
		timer = 2f;
	}

	/// <summary>
	/// After the panel is deactivated, its next activation runs OnEnable and fetches again.
	/// </summary>
	public void closeRatin()
	{
		transform.gameObject.SetActive(false);
	}
}
