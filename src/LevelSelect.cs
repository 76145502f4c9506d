/*
 * Button handler that plays the click sound and loads a scene through the SceneLoader singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{
    public SoundManager soundmanager;

    void OnEnable()
    {
    }


    public void ToLevelSelection()
    {
        soundmanager.ClickSound();
        SceneLoader.Instance.LoadScene();
    }
}
