using UnityEngine;

/// <summary>
/// Level selection. The stars of a completed level are kept under "LevelStars" and its number;
/// level 1 is always open, and any other opens once the level before it has stars.
/// </summary>
public class LevelManger : MonoBehaviour
{
    public static LevelManger ins;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Called from MainScene, so it marks the level saved under "LevelNumber".
    /// </summary>
    public void LevelCompleted(int stars)
    {
        PlayerPrefs.SetInt("LevelStars" + PlayerPrefs.GetInt("LevelNumber"), stars);
    }

    /// <summary>
    /// A level button's handler. Saves the level for GameController and plays it through the
    /// Loading scene; a locked level does nothing.
    /// </summary>
    public void PlayLevel(int level)
    {
        if (level == 1 || PlayerPrefs.GetInt("LevelStars" + (level - 1)) > 0)
        {
            PlayerPrefs.SetInt("LevelNumber", level);
            Application.LoadLevel("Loading");
        }
    }
}
