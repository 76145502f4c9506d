/*
 * Level buttons call LoadScene with a level index. The index is saved under "loading" so
 * LevelManager.Start opens that level, then "scene" is loaded. A coroutine waits until that scene
 * is active and loaded and then calls LoadLevel on its LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
    public SoundManager soundManager;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void LoadScene(int level_chosen)
    {
        soundManager.ClickSound();
        PlayerPrefs.SetInt("loading", level_chosen);
        SceneManager.LoadScene("scene");
        StartCoroutine(LevelSelect(level_chosen));
    }

    IEnumerator LoadNewScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("scene");
        while (!async.isDone)
        {
            yield return 0;
        }
    }

    IEnumerator LevelSelect(int level)
    {
        // Checks again at the end of every frame. It moves on only when the active scene is named
        // "scene" and reports itself loaded.
        while (SceneManager.GetActiveScene().name != "scene" || !SceneManager.GetActiveScene().isLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        LevelManager levelmanager = FindObjectOfType<LevelManager>();
        levelmanager.LoadLevel(level);
    }
}
