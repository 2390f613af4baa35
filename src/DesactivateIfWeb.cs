/*
 * Deactivates its own game object each time it is enabled on a mobile platform.
 */
using UnityEngine;

public class DesactivateIfWeb : MonoBehaviour
{
    void OnEnable()
    {
        if (Application.isMobilePlatform)
            gameObject.SetActive(false);

    }
}
