/*
 * Logs the persistent data path on start. It draws, from the screen's center, the text or error
 * that the Load coroutine fetches over FTP.
 */
using UnityEngine;
using System.Collections;


public class test : MonoBehaviour {

	public GameObject oo;
	private string  testtar = string.Empty;

	void Start () {
		Debug.LogError (Application.persistentDataPath);
	}

	IEnumerator Load()
	{
		WWW www = new WWW ("ftp://192.168.1.119/1001/test.txt");
		yield return www;

		if (www.error == null)
		{
			Debug.Log (www.text);
			testtar = www.text;
		}
		else
		{
			Debug.LogError (www.error);
			testtar = www.error;
		}
	}

	void OnGUI()
	{
		GUI.Label (new Rect(Screen.width*0.5f, Screen.height*0.5f, 1000, 1000), testtar);
	}

}
