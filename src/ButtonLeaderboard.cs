/*
 * The button handler for opening a leaderboard only prints a message and returns.
 */
using UnityEngine;

public class ButtonLeaderboard : MonoBehaviour
{
    void Awake()
    {
    }

    public void OnClickedOpenLeaderboard()
    {
        print("OnClickedOpenLeaderboard : works only on mobile (iOS & Android), with Very Simple Leaderboard : http://u3d.as/qxf");
        return;
    }
}
