using UnityEngine;
using System.Collections;

[System.Serializable]
public class ad_all{
	public ad_info[] ad_info ;
	public float time_space ;
}
[System.Serializable]
public class ad_info{
	public string id ;
	public string url;
	public string platform;
	public string pic;
	public string[] tag ;
	public float weight ;
	public int showed_time ;
	public int only_first;
}
[System.Serializable]
public class lduniad : MonoBehaviour {
	public string game_id = "w2tank";
	public UICamera uicamera;
	public GameObject ad_plane;
	public GameObject close_button;
	public bool in_show = false;
	public string lduniad_url ;
	public float start_time ;
	public bool showed = false;
	public Texture2D ad_tex ;
	[System.NonSerialized]
	static public ad_all ad_info_cache ;
	[System.NonSerialized]
	static public int[] showed_ad_id;
	public int cur_ad_id;
	public string game_platform;
	[System.NonSerialized]
	static public float last_show_time = 0 ;
	public ad_all ad_info_cache_watch;
	public int[] showed_ad_id_watch;
	[System.NonSerialized]
	static public Texture2D[] tex_cache;
	[System.NonSerialized]
	static public bool not_first_lunch = false;
	public void Start () {
		Debug.Log("+++ lduniad_Start");
		Adunion4Unity.Instance.HideGameAd();
		Adunion4Unity.Instance.ShowFirstIcon();
		Adunion4Unity.Instance.CloseBanner();
		AdVedioCallBack.Instance.DoDelay("10");
		start_time = Time.time;
		StartCoroutine(download_ad());
		StartCoroutine(mark_lunch());
	}
	public IEnumerator mark_lunch()
	{
		yield return new WaitForSeconds(6f);
		not_first_lunch = true;
	}
	public void check_show_ad()
	{
		float check_time = 200 ;
		if(ad_info_cache!=null)
			check_time = ad_info_cache.time_space ;
		if((Time.time - start_time > 3 && not_first_lunch) || ( !not_first_lunch && (Time.time - start_time > 6) ))
		if((Time.time - last_show_time > check_time) || last_show_time == 0)
		if(!showed && ad_tex && ad_info_cache!=null)
		{
			if(ad_tex.width >= 700)
			{
				last_show_time = Time.time;
				show_ad();
			}
			else
			{
				StartCoroutine(download_ad_tex());
			}
		}
	}
	public IEnumerator download_ad()
	{
		WWWForm form = new WWWForm();             
		form.AddField( "game_id", game_id );
		form.AddField( "platform", game_platform );
		WWW www = new WWW(lduniad_url,form);
		yield return www;       
		if( System.String.IsNullOrEmpty(www.error) )
		{
			print ("==="+www.text);
			var data = JsonUtility.FromJson<ad_all>(www.text);
			if(data!=null && data.ad_info.Length > 0)
			{
				ad_info_cache_watch = data;
				ad_info_cache = data;
				get_next_show_ad_id();
				tex_cache = new Texture2D[ad_info_cache.ad_info.Length];
				StartCoroutine(download_ad_tex());
			}
		}
	}
	public void get_next_show_ad_id()
	{
		cur_ad_id = 99;
		float rand = Random.value ;
		if(ad_info_cache!=null)
		{
			float all_rand = 0 ;
			float now_rand = 0 ;
			if(last_show_time==0)
			{
				for(int i=0;i<ad_info_cache.ad_info.Length;i++)
				{
					all_rand+=ad_info_cache.ad_info[i].weight ;
				}
				for(int i=0;i<ad_info_cache.ad_info.Length;i++)
				{
					now_rand+=ad_info_cache.ad_info[i].weight ;
					if(!(rand > now_rand/all_rand) && !(showed_ad_id != null && System.Array.IndexOf(showed_ad_id, i) >= 0))
					{
						cur_ad_id = i ;
						break ;
					}
				}
				if(cur_ad_id == 99)
					cur_ad_id = Random.Range(0, ad_info_cache.ad_info.Length);
			}
			else
			{
				for(int i=0;i<ad_info_cache.ad_info.Length;i++)
				{
					if(ad_info_cache.ad_info[i].only_first==0)
						all_rand+=ad_info_cache.ad_info[i].weight ;
				}
				for(int i=0;i<ad_info_cache.ad_info.Length;i++)
				{
					if(ad_info_cache.ad_info[i].only_first==0)
					{
						now_rand+=ad_info_cache.ad_info[i].weight ;
						if(!(rand > now_rand/all_rand) && !(showed_ad_id != null && System.Array.IndexOf(showed_ad_id, i) >= 0) )
						{
							cur_ad_id = i ;
							break ;
						}
					}
				}
				if(cur_ad_id == 99)
				{
					cur_ad_id = Random.Range(0, ad_info_cache.ad_info.Length);
					if(ad_info_cache.ad_info[cur_ad_id].only_first==1)
						cur_ad_id = Random.Range(0, ad_info_cache.ad_info.Length);
					if(ad_info_cache.ad_info[cur_ad_id].only_first==1)
						cur_ad_id = Random.Range(0, ad_info_cache.ad_info.Length);
					if(ad_info_cache.ad_info[cur_ad_id].only_first==1)
						cur_ad_id = Random.Range(0, ad_info_cache.ad_info.Length);
				}
			}
		}
	}
	public IEnumerator download_ad_tex()
	{
		Debug.Log("+++ download_ad_tex");
		if(ad_info_cache.ad_info!=null && !tex_cache[cur_ad_id])
		{
			WWW www = new WWW(ad_info_cache.ad_info[cur_ad_id].pic);
			yield return www;
			if( System.String.IsNullOrEmpty(www.error) && www.texture && www.texture.width > 760)
			{
				ad_tex = www.texture;
				#if UNITY_WP8
					foreach(Renderer r in ad_plane.GetComponentsInChildren<Renderer>())
					{
						r.material.mainTexture = ad_tex;
					}
				#endif
				tex_cache[cur_ad_id] = ad_tex;
			}
		}
		else
		{
			if(tex_cache[cur_ad_id])
			{
				ad_tex = tex_cache[cur_ad_id];
				print("use cache tex!");
			}
		}
	}
	public void show_ad()
	{
		Debug.Log("+++ show_ad");
		if(uicamera)
			uicamera.enabled = false ;
		in_show = true ;
		showed = true ;
		ad_plane.SetActive(true);
	}
	public void open_ad()
	{
		Debug.Log("+++ open_ad");
		Application.OpenURL(ad_info_cache.ad_info[cur_ad_id].url);
		close_ad();
	}
	public void close_ad()
	{
		if(uicamera)
			uicamera.enabled = true ;
		in_show = false ;
		ad_plane.SetActive(false);
	}
	public void Update () 
	{
		if(AdVedioCallBack.Instance.CheckVideo(AdVedioCallBack.Video.mig))
		{
			Adunion4Unity.Instance.ShowVideoAd ("22");
			AdVedioCallBack.Instance.SetCallback(VideoCallback_MIG);
		}
		if(AdVedioCallBack.Instance.CheckVideo(AdVedioCallBack.Video.fyber))
		{
			Adunion4Unity.Instance.ShowVideoAd ("23");
			AdVedioCallBack.Instance.SetCallback(VideoCallback_5000);
		}
		if(in_show && Input.GetMouseButtonUp(0))
		{
			var ray = this.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit ;  
			if(Physics.Raycast(ray,out hit,100))  
			{ 
				if(hit.collider.gameObject == ad_plane)
					open_ad();
				else if(hit.collider.gameObject == close_button)
					close_ad();
			}  
		}
	}
	public void Main ()
	{
		InvokeRepeating("check_show_ad",1f ,0.5f);
	}
	public void VideoCallback_MIG()
	{
		Adunion4Unity.Instance.MIGCallback ();
	}
	
	public void VideoCallback_5000()
	{
		Adunion4Unity.Instance.FKCallback ();
	}
}
