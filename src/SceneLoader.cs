using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the level selection scene; reached through Instance, set in Awake.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("levels");
    }
}
