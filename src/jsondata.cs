/*
 * Downloads a JSON menu at start and copies it into PlayerPrefs: the status string, each item's
 * video address and package name under numbered keys, and the item count under "val".
 */
using DG.Tweening;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class jsondata : MonoBehaviour
{

    public static jsondata _jsonInsta;

    private string path;

    /// <summary>
    /// Numbering starts at 1, giving keys "url1", "pakg1" and so on.
    /// </summary>
    public int i = 1;

  

    void Awake()
    {

        _jsonInsta = this;

    }

    // Use this for initialization
    IEnumerator Start()
    {
        string url = "http://ads.example/gameads/slither.json";
       
        WWW www = new WWW(url);
        yield return www;
        var data = JSON.Parse(www.text);
        string status = data["menu"]["status"].Value;

        PlayerPrefs.SetString("status", status);
        Debug.Log(PlayerPrefs.GetString("status"));




        // Reset to 0 first, so an empty item list leaves 0; after three items it holds 3, which
        // GameManager and read_data read.
        PlayerPrefs.SetInt("val", 0);
        foreach (JSONNode slot in data["menu"]["items"])
        {
            
            string pkg_name = slot["package"].Value;
            string video_name = slot["video"].Value;
            PlayerPrefs.SetString("url" + i, video_name);
            PlayerPrefs.SetString("pakg" + i, pkg_name);


            PlayerPrefs.SetInt("val", i);



            i++;

        }


    }


}
