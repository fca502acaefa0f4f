/*
 * Holds static choices shared across scenes, such as the chosen mission, stage, boss type and
 * plane, and acts as a transition scene: after 2 seconds it loads the scene named in levelname.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class loading : MonoBehaviour
{
	[NonSerialized]
	public static bool acefight;
	[NonSerialized]
	public static string levelname;
	[NonSerialized]
	public static int plane_id;
	[NonSerialized]
	public static bool gamestart;
	[NonSerialized]
	public static bool showad;
	[NonSerialized]
	public static int select_mission;
	[NonSerialized]
	public static int bosstype;
	[NonSerialized]
	public static int select_stage;

	public virtual IEnumerator Start()
	{
		Debug.Log("+++ loading");
		Adunion4Unity.Instance.HiddenVideoIcon();
		// Restores normal time and sound, which the scene being left may have changed.
		Time.timeScale = 1f;
		AudioListener.volume = 1f;
		yield return new WaitForSeconds(2f);
		Application.LoadLevel(levelname);
	}
}
