/*
 * At wake, hides its own game object unless GameManager's stored video flag is set; clicking only
 * logs.
 */
using UnityEngine;

public class ButtonReplay : MonoBehaviour 
{
    void Awake()
    {
        if (!FindObjectOfType<GameManager>().haveVideo)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClickedOpenReplay()
    {
        print("OnClickedOpenReplay");
    }
}
