/*
 * Moves or turns a scene object each physics step by a pattern picked with the moveTo string:
 * back-and-forth sweeps along x or z, a one-way z slide that snaps back, quarter turns about the
 * up axis, and circular or diagonal paths from the sine and cosine of elapsed time. Every pattern
 * is measured from the local position saved in Start. All patterns freeze while the LevelManager
 * found by tag reports pause. The sweep modes share reached_a and the turn modes share timer, so
 * each object runs one mode, and an unmatched string leaves it still.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    [SerializeField]
    GameObject cylinder;
    bool created = false;
    /// <summary>
    /// Seconds of unpaused run time; the circle and up modes use it as an angle in radians, so one
    /// full loop takes 2π, about 6.28 s.
    /// </summary>
    float TimeCounter = 0;
    /// <summary>
    /// Target yaw in degrees for "clock"; it grows by 90 every timerSwitch period, while
    /// angle_rotate2 shrinks by 90 for "clock2".
    /// </summary>
    float angle_rotate = 90;
    float timer = 0;
    float angle_rotate2 = 90;
    [SerializeField]
    Vector3 cylpose;
    [SerializeField]
    string moveTo;
    /// <summary>
    /// Local position taken in Start; every mode offsets from it or returns to it.
    /// </summary>
    Vector3 origPos;
    bool reached_a = false;
    bool reached_b = false;
    /// <summary>
    /// Half-width of the sweeps, length of the slide, or radius of the circles, depending on the
    /// mode.
    /// </summary>
    [SerializeField]
    float moveValue;
    [SerializeField]
    float timerSwitch;
    [SerializeField]
    float speed;
    GameObject levelmanager;

    void Start()
    {
        origPos = transform.localPosition;
        levelmanager = GameObject.FindGameObjectWithTag("LevelManager");
    }

    void FixedUpdate()
    {
    	// Paused steps return before TimeCounter advances, so the circle modes resume where they
    	// stopped instead of jumping ahead.
    	if (levelmanager.GetComponent<LevelManager>().pause)
    		return;
        TimeCounter += Time.deltaTime;
        switch (moveTo)
        {
            case "forward":
                // Like "right" along z: goes forward first, turns at +moveValue, back to -moveValue.
                if (transform.localPosition.z > origPos.z + moveValue)
                {
                    reached_a = true;
                }
                if (transform.localPosition.z < origPos.z - moveValue && reached_a)
                {
                    reached_b = true;
                    reached_a = false;
                }
                // reached_a set means moving back until z passes origPos.z - moveValue; reached_b
                // is set but never read.
                if (reached_a)
                {
                    transform.position += Vector3.back * speed * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.forward * speed * Time.deltaTime;
                }
                break;
            // Slides along -z until it is more than moveValue behind the start, then snaps back to
            // origPos and repeats, moving one way only.
            case "avoid_z":
                if (transform.localPosition.z < origPos.z - moveValue)
                {
                    transform.localPosition = origPos;
                }
                else
                {
                    transform.localPosition += Vector3.back * speed * Time.deltaTime;
                }
                break;
            // Starts moving left; past origPos.x - moveValue it turns right, and past origPos.x +
            // moveValue it clears reached_a and turns left again. With moveValue 2 and a start x
            // of 0 it sweeps between about -2 and 2.
            case "left":
                if (transform.localPosition.x < origPos.x - moveValue)
                {
                    reached_a = true;
                }
                if (transform.localPosition.x > origPos.x + moveValue && reached_a)
                {
                    reached_b = true;
                    reached_a = false;
                }
                if (reached_a)
                {
                    // This step scales by moveValue rather than speed, so moveValue sets both the
                    // sweep width and the rate, 2 units per second when it is 2.
                    transform.position += Vector3.right * moveValue * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.left * moveValue * Time.deltaTime;
                }
                break;
            // Mirror of "left": it moves right first and turns back once beyond origPos.x +
            // moveValue.
            case "right":
                if (transform.localPosition.x > origPos.x + moveValue)
                {
                    reached_a = true;
                }
                if (transform.localPosition.x < origPos.x - moveValue && reached_a)
                {
                    reached_b = true;
                    reached_a = false;
                }
                if (reached_a)
                {
                    transform.position += Vector3.left * moveValue * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.right * moveValue * Time.deltaTime;
                }
                break;
            // Eases toward an absolute yaw about world up. Lerp's t is timer/2, clamped at 1, so a
            // turn completes within 2 s. After timerSwitch seconds the target moves 90 degrees on
            // and timer restarts.
            case "clock":
                if (timer < timerSwitch)
                {
                    timer += Time.deltaTime;
                    var rotation = Quaternion.AngleAxis(angle_rotate, Vector3.up);
                    // Each step lerps from the current rotation, so the approach slows as the
                    // object nears the target.
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, timer / 2);
                }
                else
                {
                    angle_rotate += 90;
                    timer = 0;
                }
                break;
            case "clock2":
                if (timer < timerSwitch)
                {
                    timer += Time.deltaTime;
                    var rotation = Quaternion.AngleAxis(angle_rotate2, Vector3.up);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, timer / 2);
                }
                else
                {
                    angle_rotate2 -= 90;
                    timer = 0;
                }
                break;
            // Circle of radius moveValue in the local x-z plane: at TimeCounter π/2, x is 0 and z
            // is 1, giving origPos + (0, 0, moveValue).
            case "circle1":
                float x = Mathf.Cos(TimeCounter);
                float y = 0;
                float z = Mathf.Sin(TimeCounter);
                transform.localPosition = origPos + new Vector3(x * moveValue, y, z * moveValue);
                break;
            // Same circle with sine and cosine swapped, so it starts at +z and runs the opposite
            // way; it writes world position.
            case "circle2":
                float x2 = Mathf.Sin(TimeCounter);
                float y2 = 0;
                float z2 = Mathf.Cos(TimeCounter);
                transform.position = origPos + new Vector3(x2 * moveValue, y2, z2 * moveValue);
                break;
            case "up":
                // x and y both follow sin, so the object swings along a diagonal in x-y, moveValue
                // wide in x but only 1 unit in y.
                float x3 = Mathf.Sin(TimeCounter);
                float y3 = Mathf.Sin(TimeCounter);
                float z3 = 0;
                transform.position = origPos + new Vector3(x3 * moveValue, y3, z3 * moveValue);
                break;
            case "up2":
                // sin drives x and cos drives y, giving an ellipse in the x-y plane that is
                // moveValue wide and 1 unit high.
                float x4 = Mathf.Sin(TimeCounter);
                float y4 = Mathf.Cos(TimeCounter);
                float z4 = 0;
                transform.position = origPos + new Vector3(x4 * moveValue, y4, z4 * moveValue);
                break;
        }
    }
}
