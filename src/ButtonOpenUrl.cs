/*
 * Opens the public URL field in the system browser; Awake wires this to the sibling Button's click
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonOpenUrl : MonoBehaviour
{
    public string URL = "http://studio.example";

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClickedOpenURL);
    }

    public void OnClickedOpenURL()
    {
        Application.OpenURL(URL);
    }
}
