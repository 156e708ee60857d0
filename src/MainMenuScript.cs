/*
 * On Start, shows or hides the level panel by the static LevelPanelOn.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
    public static bool LevelPanelOn;
    public GameObject levelPanel;

    void Start()
    {
        levelPanel.SetActive(LevelPanelOn);
    }
}
