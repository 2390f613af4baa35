/*
 * Keeps the last and best scores in PlayerPrefs, both defaulting to 0, and wraps random ranges and
 * reloading the active scene. SetLastScore raises the best only for a strictly higher score, then
 * saves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Util
{
    public static int GetLastScore()
    {
        return PlayerPrefs.GetInt("LAST_SCORE", 0);
    }

    public static int GetBestScore()
    {
        return PlayerPrefs.GetInt("BEST_SCORE", 0);
    }

    public static void SetLastScore(int point)
    {
        PlayerPrefs.SetInt("LAST_SCORE", point);
        if (point > GetBestScore())
        {
            PlayerPrefs.SetInt("BEST_SCORE", point);
        }
        PlayerPrefs.Save();
    }

    public static float GetRandomNumber(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static void ReloadLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
