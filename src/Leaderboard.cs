using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a serialized SoundManager reference and has no behaviour of its own.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    
    [SerializeField] private SoundManager soundmanager;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
