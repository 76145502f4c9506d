/*
 * Shows and hides the robot selection panel by switching robotSelect's active state from two
 * public methods.
 */
using UnityEngine;

public class RobotChoose : MonoBehaviour
{
    public GameObject robotSelect;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void CloseChoser()
    {
        robotSelect.SetActive(false);
    }

    public void OpenChoser()
    {
        robotSelect.SetActive(true);
    }
}
