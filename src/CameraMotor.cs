using UnityEngine;

/// <summary>
/// Keeps the camera at the offset it had from lookAt at Start, after a fly-in that starts 4 units
/// further out on each axis and eases in while transition runs from its inspector value up to 1.
/// </summary>
public class CameraMotor : MonoBehaviour {
    
    public Transform lookAt; //object that camera looking at(the player)
    
    private Vector3 startOffset; //initial offset between character and camera position
    private Vector3 moveVector;// we need to move our camera
    
    private float yRotation;  //to change rotation of the camera arround Y axis (because player rotates)
    
    //transition camera speed
    public float transition; //this var is used to tune the animation duration,
    
    //positon changed when player moved, so camera moved too
    private Vector3 positionChanged; //used for better performance, we will activate transition animation only when player position were changed
    
    
    private float animationDuration = 1f; //duration of start animation from the game beginning 
    private Vector3 animationOffset = new Vector3 (4, 4, 4); // offset during start animation
    
    // Use this for initialization
	void Start () {
        //transform is camera
        startOffset = transform.position - lookAt.transform.position; //calculate the position where camera should be (during start animation)
        moveVector = transform.position; //kept while the target stays at the origin, where positionChanged starts
        
        //the player and camera positions are not changed yet
        positionChanged = Vector3.zero;//means nothing changed
	}

    // Update is called once per frame, not physics - related
    void Update() {
        //if player position changed, game object position changed
        if (positionChanged != lookAt.transform.position) {
            //player moved
            moveVector = lookAt.transform.position + startOffset; //calculate new camera position to focus on new player position
            transform.position = moveVector;
            positionChanged = lookAt.transform.position; //after admusting camera position we link positionChanged with current player position
        }
        // turn off animation after camera animation ends
        if (transition > 1f) {
            //camera animation ended
            transform.position = moveVector; //force camera to fix during animation position
            
        }
        else {
            //camera animation
            transform.position = Vector3.Lerp(moveVector + animationOffset, moveVector, transition); //faltten Lerp function movement 
            // With animationDuration at 1, transition gains deltaTime each frame, so starting at 0
            // the fly-in takes about one second. A start value above 1 skips it.
            transition += Time.deltaTime / animationDuration; //increase value for animation every time
            // LookAt runs only during the fly-in, so the rotation it sets at the last step is kept
            // afterwards.
            transform.LookAt(lookAt.transform.position + Vector3.up); //camera looking at player
        }
    }
}
