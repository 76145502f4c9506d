using UnityEngine;
using UnityEngine.UI;

public class LevelUp : MonoBehaviour
{
    public PlayerMovement player;
    public Spawner spawner;

    // Use this for initialization
    void Start()
    {
        // The upgrade panel starts hidden.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each choice applies one upgrade and then hides the panel, so each showing gives a single
    /// pick.
    /// </summary>
    public void DecreaseSpeed()
    {
        player.SetSpeed(-0.5f);
        gameObject.SetActive(false);
    }

    public void IncreaseRange()
    {
        spawner.IncreaseDistance(2);
        gameObject.SetActive(false);
    }
}
