/*
 * Splash screen: after 2 seconds it opens the help scene until "help" is saved as nonzero,
 * otherwise the main menu.
 */
using System;
using System.Collections;
using Prime31;
using UnityEngine;

[Serializable]
public class logo : MonoBehaviour
{
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);
        // An unset key reads as 0, so a first launch goes to help.
        if (PlayerPrefs.GetInt("help") == 0)
            Application.LoadLevel("help");
        else
		Application.LoadLevel("mainbar");
	}
}
