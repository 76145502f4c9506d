/*
 * Shows the end-of-run panel and handles its buttons: restart the level, open level selection,
 * load the "menu" scene or quit. Child 8 of the panel is an extra sub-panel. It is shown only when
 * ShowMenu gets an offer other than "nooffer", and it is hidden at Start, by Skip and by
 * PlayAgain. Every button handler plays the click sound through the SoundManager first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeathMenu : MonoBehaviour
{
    
    public Text scoreFinal;
    public Image bgImage;
    [SerializeField] private LevelManager levelmanager;
    [SerializeField] private GameObject GameCanvas;
    [SerializeField] private GameObject JoysticCanvas;
    [SerializeField] private GameObject LevelsCanvas;
    
    [SerializeField] private SoundManager soundManager;
    public Text deathReason;
    public ScrollRect levelsScrollRect;
    
    // Use this for initialization
    void Start()
    {
        // Start hides the panel and child 8, so nothing shows until ShowMenu is called.
        gameObject.SetActive(false);
        gameObject.transform.GetChild(8).gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowMenu(string offer)
    {

        // Any other string, null included, takes the else branch and also shows child 8.
        if (offer == "nooffer")
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);
            gameObject.transform.GetChild(8).gameObject.SetActive(true);
        }
    }

    public void Skip()
    { 
        soundManager.ClickSound();
        gameObject.transform.GetChild(8).gameObject.SetActive(false);
    }

    public void PlayAgain()
    {
        soundManager.ClickSound();
        gameObject.SetActive(false);
        gameObject.transform.GetChild(8).gameObject.SetActive(false);
        // The panel is hidden first, then ResetLevel restores the player pose, timer and charges
        // of the same level.
        levelmanager.ResetLevel();
    }

    public void ToMenu()
    {
        soundManager.ClickSound();
        SceneManager.LoadScene("menu");
    }

    public void QuitGame()
    {
        soundManager.ClickSound();
        Application.Quit();
    }

    public void LevelSelect()
    {
        soundManager.ClickSound();
        LevelsCanvas.SetActive(true);
        // The flag on the level manager is set before the game and joystick canvases are hidden.
        levelmanager.level_loading = true;
        GameCanvas.SetActive(false);
        JoysticCanvas.SetActive(false);
        gameObject.SetActive(false);
        // This panel is hidden now, so the scroll reset runs on the level manager.
        levelmanager.StartCoroutine(ResetToTop());
    }
    
    /// <summary>
    /// Waits one frame after the levels canvas is switched on, then sets normalizedPosition to (1,
    /// 1), which puts the vertical scroll at the top.
    /// </summary>
    IEnumerator ResetToTop() {
        yield return null;
        levelsScrollRect.normalizedPosition = Vector2.one;
    }
}
