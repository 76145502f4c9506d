/*
 * Applies robot choice buttons: each choice is saved under the "robot" PlayerPrefs key, which
 * PlayerMovement.Start reads on later loads, and is applied at once through SwitchRobot.
 */
using UnityEngine;

public class RobotManager : MonoBehaviour
{
    [SerializeField]
    GameObject Robot1;
    public int activerobot;
    Transform currenttransform;
    [SerializeField]
    GameObject Robot2;
    public CameraMotor camera;
    public TileManager tiles;
    public GameObject robotSelect;

    [SerializeField]
    PlayerMovement player;


    // Start is called before the first frame update
    void Start()
    {
        activerobot = 1;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetRobot(int n)
    {
        PlayerPrefs.SetInt("robot", n);
        player.SwitchRobot(n);
    }

    /// <summary>
    /// Same as SetRobot, then hides the robotSelect panel.
    /// </summary>
    public void SetRobotMain(int n)
    {
        PlayerPrefs.SetInt("robot", n);
        player.SwitchRobot(n);
        robotSelect.SetActive(false);
    }
}
