/*
 * Builds the scene backdrop at startup: spawns one random background and one random sky at the
 * origin, sets fog colour to match the chosen sky, randomises fog density, then re-renders the
 * reflection probe.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class back_manager : MonoBehaviour
{
	public GameObject[] back_all;

	public GameObject[] sky_all;

	public Color[] fog_color;

	public ReflectionProbe reflectionprobe;

	
	public virtual IEnumerator Start()
	{
		Debug.Log("+++ Back_Manager");
		int id = Random.Range(0, back_all.Length);
		yield return Object.Instantiate(back_all[id], Vector3.zero, back_all[id].transform.rotation);
		id = Random.Range(0, sky_all.Length);
		yield return Object.Instantiate(sky_all[id], Vector3.zero, sky_all[id].transform.rotation);
		// fog_color is read with the sky index, so it needs at least as many entries as sky_all.
		RenderSettings.fogColor = fog_color[id];
		RenderSettings.fogDensity = Random.Range(0.0003f, 0.0014f);
		reflectionprobe.RenderProbe();
	}
}
