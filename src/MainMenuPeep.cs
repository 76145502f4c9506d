/*
 * Handles the main menu Play button: it plays a click, starts loading the scene named "scene"
 * asynchronously, saves the chosen robot index to PlayerPrefs and logs an analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuPeep : MonoBehaviour
{

	public Text hightscore;
	[SerializeField] private PlayerMovement player;
	[SerializeField] private SoundManager soundmanager;

	public GoogleAnalyticsV4 googleAnalytics;

    // Start is called before the first frame update
	void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
	{
		soundmanager.ClickSound();
		StartCoroutine(LoadNewScene());
		PlayerPrefs.SetInt("robot", player.activerobot);
		googleAnalytics.LogEvent("MainMenu", "Play", "Play", 0);
	}

	private IEnumerator LoadNewScene()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("scene");

		// Yielding each frame until isDone keeps the coroutine running while the load proceeds.
		while (!async.isDone)
		{

			yield return 0;
		}
	}
}
