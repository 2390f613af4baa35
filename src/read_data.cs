/*
 * Downloads the videos whose addresses jsondata stored. It reads "val" addresses from the numbered
 * "url" keys and keeps each one's last path segment as a file name under numbered "file" keys. It
 * then fetches each address in turn and writes the bytes to the persistent data folder when no
 * file of that name exists there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class read_data : MonoBehaviour
{

    public static read_data _inst;

     string url_new1;
     string url_new2;
     string url_new3;
     string url_new4;
     string url_new5;
    public bool ischeck;
    public List<string> url_new = new List<string>();
    public List<string[]> split_url = new List<string[]>();

    [HideInInspector]
    public string[] split_url1;
    [HideInInspector]
    public string[] split_url2;
    [HideInInspector]
    public string[] split_url3;
    [HideInInspector]
    public string[] split_url4;
    [HideInInspector]
    public  string[] split_url5;

    int split_val = 1;

    int url_counter = 1;
   


    IEnumerator Start()
    {


        for (int i = 1; i <= PlayerPrefs.GetInt("val"); i++)
        {
           

            url_new.Add(PlayerPrefs.GetString("url" + i));
            split_url.Add(PlayerPrefs.GetString("url" + i).Split('/'));
        }
        foreach (string[] a in split_url)
        {
            // The part after the last '/' is the file name, so a/b/clip.mp4 gives clip.mp4.
            string file_name = a[a.Length - 1];

            PlayerPrefs.SetString("file" + split_val, file_name);
            PlayerPrefs.SetInt("split_val", split_val);
            split_val++;
        }



        foreach(string url in url_new)
        {

            using WWW www = new WWW(url);
            yield return www;
            // url_counter starts at 1 and rises once per address, matching the numbered keys. A
            // download is written only when it finished without error and the file is absent.
            if (!File.Exists(Application.persistentDataPath + "/" + PlayerPrefs.GetString("file" + url_counter)) && www.isDone &&
               string.IsNullOrEmpty(www.error))

            {


                string localPath = Path.Combine(Application.persistentDataPath, PlayerPrefs.GetString("file" + url_counter));
                File.WriteAllBytes(localPath, www.bytes);
                Debug.Log("download");
                PlayerPrefs.SetString("FileName" + url_counter, PlayerPrefs.GetString("file" + url_counter));
                // The loop stops after writing the second file; a skipped or failed item still
                // advances the counter.
                if (url_counter == 2)
                    break;

            }
           
            url_counter++;
        }
    }

    // Use this for initialization
    void Awake()
    {
        _inst = this;

    }


    
    void Update()
    {
    }
}
