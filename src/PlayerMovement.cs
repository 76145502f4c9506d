/*
 * Drives the player's CharacterController. In the "menu" scene it only walks forward. In other
 * scenes it glides forward for a short intro, then applies raycast-based gravity, joystick
 * movement, tutorial gating, the timed shrink ability, walking animation and footstep sound.
 * OnControllerColliderHit turns tagged contacts into deaths, level exits, slowdowns, falling
 * floors, scanner blinding, door opening and gate activation. Robot choice, upgrade stats, points
 * and deaths persist in PlayerPrefs. SwitchRobot must run before FixedUpdate, because it caches
 * the Animator and AudioSource that FixedUpdate uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
	


public class PlayerMovement : MonoBehaviour
{

	CharacterController cc;
	private Vector3 moveVec;
	private Vector3 fallVec;
	private Vector3 position;
	private Vector3 originalPos;


	/// <summary>
	/// Counts Void contacts that actually lowered the speed.
	/// </summary>
	int hitNum;
	float speed = 5.0f;
	float initialspeed;
	float minspeed = 3.0f;
	float rotateSpeed = 4.0f;
	float zpos;
	float gravity = 12.0f;
	float animationDuration = 1.0f;
	float left;
	float h = 0.0f;
	float v = 0.0f;
	bool moved = false;
	bool IsGrounded;
	float startTime;
	float verticalVelocity;
	public bool isDead = false;
	public bool isMoving = false;
	bool pressed = false;
	public int deathCount = 0;
	float shrinkBack = 0;
	bool shrinked = false;
	Animator animator;
	GameObject[] gate;
	GameObject[] door;

	public ScannerEffectDemo scanner;

	Scene m_Scene;
	string sceneName;

	/// <summary>
	/// Bounds of the random percentage in the death message; PlayerDeath narrows them as deathCount
	/// rises, and a level exit resets them to 90 to 100.
	/// </summary>
	float RangeCountMax = 100;
	float RangeCountMin = 80;


    [SerializeField]
	SoundManager soundManager;

    public UnityAdsScript UnityAds;

    public int deaths;

	/// <summary>
	/// Upgrade currency: earned on the first clear of a level and spent one per call by the
	/// IncShrink/IncScan methods.
	/// </summary>
	public int points;
	public int shrink_charges;
	public float max_shrink_power = 0.7f;
	public float max_shrink_time = 3f;
	public float max_scan_time = 4f;
	public float shrink_power; 
	public float shrink_time;
	public float scan_time;


	float initial_shrink_power;
	float initial_shrink_time;
	float initial_scan_time;

	GameObject character;
	[SerializeField]
	GameObject Robot1; 

	AudioSource audioData;

	public int activerobot;
	[SerializeField]
	GameObject Robot2;

	[SerializeField]
	public CameraMotor camera;

	[SerializeField]
	Text ShrinkButtonText;

    public Image shrinkTimeImage;
    public Image shrinkPowerImage;
    public Image scanTimeImage;

	Vector3 movePosition;
	Rigidbody myRigidbody;

    [SerializeField]
    LevelManager levelmanager;
    [SerializeField]
    DeathMenu dm;

    /// <summary>
    /// SwitchRobot runs first, so the robot model, Animator and AudioSource exist before any later
    /// step uses them; camera and scanner hookup happens only in the "scene" scene.
    /// </summary>
    void Start()
	{

		m_Scene = SceneManager.GetActiveScene();
		sceneName = m_Scene.name; 
		shrink_charges = 1;
		cc = GetComponent<CharacterController>();
		startTime = Time.time;
		originalPos = transform.position;
		initialspeed = speed;

		// The "robot" key is written by RobotManager when a robot is chosen.
		if (PlayerPrefs.HasKey("robot"))
        {
			SwitchRobot(PlayerPrefs.GetInt("robot"));
		}
		else
        {
			SwitchRobot(1);
		}
		if (sceneName == "scene")
		{
			camera.lookAt = cc.transform;
			scanner.ScannerOrigin = cc.transform;
			ShrinkButtonText.text = shrink_charges.ToString() + " LEFT";
		}

		shrinked = false;
		initial_shrink_power = 0.1f;
		initial_shrink_time = 1f;
		initial_scan_time = 2f;

		if (PlayerPrefs.HasKey("shrink_pw"))
			shrink_power = PlayerPrefs.GetFloat("shrink_pw");
		else
			shrink_power = initial_shrink_power;

		if (PlayerPrefs.HasKey("shrink_tm"))
			shrink_time = PlayerPrefs.GetFloat("shrink_tm");
		else
			shrink_time = initial_shrink_time;

		// Unlike the two shrink stats, scan time starts from its initial value on every load.
		scan_time = initial_scan_time;

		if (PlayerPrefs.HasKey("points"))
			points = PlayerPrefs.GetInt("points");
		else
			points = 0;

		// Without a saved key, deaths keeps its field default of 0.
		if (PlayerPrefs.HasKey("deaths"))
			deaths = PlayerPrefs.GetInt("deaths");
    }

	

	void FixedUpdate()
	{
		float delta = Time.fixedDeltaTime;

		// Menu mode walks forward along world z at speed, with the walk animation on and footsteps
		// repeating.
		if (sceneName == "menu")
		{
			moveVec = Vector3.zero;
			moveVec.z = speed;

			if (cc.isGrounded)
			{
				verticalVelocity = -0.5f;
			}
			else
			{
				verticalVelocity -= gravity * delta;
			}
			cc.Move(moveVec * delta);

			animator.SetBool("Walk Forward", true);

			// A new sound starts only when the clip has stopped, so steps don't restart it every
			// physics tick.
			if (!audioData.isPlaying)
			{
				StartCoroutine(PlaySound());
			}

		}
		else
		{

			// Ground check is a 1-unit ray down from the pivot. It runs before the dead and pause
			// returns, so IsGrounded stays current.
			if (Physics.Raycast(transform.position, Vector3.down, 1.0f)) { IsGrounded = true; }
			else { IsGrounded = false; }

			if (isDead)
				return;
			if(levelmanager.pause)
                return;

            // For animationDuration (1 s) after Start the player glides forward at 2 units/s and
            // ignores all input.
            if (Time.time - startTime < animationDuration)
			{
				cc.Move(Vector3.forward * 2 * delta);
				return;
			}
			// R wipes every PlayerPrefs key.
			if (Input.GetKeyDown(KeyCode.R))
			{
				DeleteSaves();

			}
			if (Input.GetKeyDown(KeyCode.E))
			{
				Shrink();
			}

			// shrinkBack counts up while shrunk; once it passes shrink_time the scale returns to
			// one. With shrink_time 1 and a 0.02 s step, that takes about 50 steps.
			if (shrinked == true)
			{
				shrinkBack += delta;
				if (shrinkBack > shrink_time)
				{
					transform.localScale = Vector3.one;
					shrinkBack = 0;
					shrinked = false;
				}
			}

			// Fall speed builds while airborne: after 0.5 s verticalVelocity is about -6. It is
			// reset to 0 on landing.
			if (!IsGrounded)
			{
				//Gravity, Gravity!
				verticalVelocity -= gravity * delta;
				fallVec.y = verticalVelocity;
				cc.Move(fallVec * delta);
			}
			else
			{
				verticalVelocity = 0;
			}

			moveVec = Vector3.zero;
			v = UltimateJoystick.GetVerticalAxis("Movement");
			// The stick's vertical axis feeds local x and its negated horizontal axis feeds local
			// z: pushing fully right gives h = -1, a move along local -z.
			h = -1.0f * UltimateJoystick.GetHorizontalAxis("Movement");


			// In level 0, movement is blocked until the tutorial's second step; touching the
			// joystick after that step sets the third step.
			if (levelmanager.currentLevel == 0)
			{
				if (levelmanager.tutorialsecondStep && !levelmanager.tutorialsthirdStep)
				{
					if (UltimateJoystick.GetJoystickState("Movement"))
						levelmanager.tutorialsthirdStep = true;
				}
				if (!levelmanager.tutorialsecondStep)
				{
					h = 0f;
					v = 0f;
				}
			}
			if (h != 0 || v != 0)
			{
				// The axis vector is turned into world space by the player's rotation, scaled by
				// speed in x and z, and given the current vertical velocity.
				moveVec = new Vector3(v, 0, h);
				moveVec = transform.TransformDirection(moveVec);
				moveVec.x = moveVec.x * speed;
				moveVec.z = moveVec.z * speed;
				moveVec.y = verticalVelocity;
				isMoving = true;

				cc.Move(moveVec* delta);

				if (v > 0.1f)
				{
					animator.SetBool("Walk Forward", true);
					if (!audioData.isPlaying)
					{
						StartCoroutine(PlaySound());
					}
				}

				// Only backward stick input selects the backward animation; either horizontal
				// direction uses the forward walk.
				if (v < -0.1f)
				{
					animator.SetBool("Walk Backward", true);
					if (!audioData.isPlaying)
					{
						StartCoroutine(PlaySound());
					}
				}

				if (h > 0.1f)
				{
					animator.SetBool("Walk Forward", true);
					if (!audioData.isPlaying)
					{
						StartCoroutine(PlaySound());
					}
				}

				if (h < -0.1f)
				{
					animator.SetBool("Walk Forward", true);
					if (!audioData.isPlaying)
					{
						StartCoroutine(PlaySound());
					}
				}
			}
			// The walk animations clear only when both axes are exactly zero.
			if ((h == 0) && (v == 0))
            {
				animator.SetBool("Walk Forward", false);
				animator.SetBool("Walk Backward", false);
			}

		}

		// Reached only when no branch above returned, so once isDead is set, a fall does not
		// trigger a second death.
		if (transform.position.y < -1.5)
		{
			soundManager.HitEnemy();
			PlayerDeath("fall");
		}
	}

	/// <summary>
	/// Sets speed from the base of 5, not from the current value: a modifier of 2 gives 7.
	/// </summary>
	public void SetSpeed(float modifier)
	{
		speed = 5 + modifier;
	}

	
    /// <summary>
    /// CharacterController.Move calls this for each collider it touches, so it fires only while the
    /// player is moving; each tag check is independent.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
	{
		string TagName = hit.gameObject.tag;

		if (TagName == "Enemy" || TagName == "MovingEnemy")
		{
			if (!isDead)
				PlayerDeath("enemy");
			// Every Enemy-tagged mesh is made visible when the player is hit.
			GameObject[] blocks = GameObject.FindGameObjectsWithTag("Enemy");
			foreach (GameObject e in blocks)
			{
				e.GetComponent<MeshRenderer>().enabled = true;
			}
			soundManager.HitEnemy();
		}
		if (TagName == "Exit" || TagName == "GateDisabled")
		{
			deathCount = 0;
			RangeCountMax= 100;
			RangeCountMin = 90;
			int nextLevelStamp = levelmanager.currentLevel + 1;
			// A point is awarded only when the saved level is below the next level, as on a first
			// clear: currentLevel 3 with a saved level of 3 pays, and a saved level of 5 does not.
			if(PlayerPrefs.GetInt("level") < nextLevelStamp || !PlayerPrefs.HasKey("level"))
			{
				points = points + 1;
			}
            levelmanager.exited = true;
			levelmanager.pause = true;
			levelmanager.ShowInfo();
			soundManager.LevelEnd();
		}
		// The first Void contact drops speed to minspeed (3); later contacts do nothing until
		// ResetPose or SetSpeed raises it again.
		if (TagName == "Void")
		{
			if (speed > minspeed)
			{
				hitNum++;
				speed = minspeed;
			}
		}

		// Each contact starts a two-second coroutine that lowers the floor by 10. A floor at y 0
		// drops to -10, and later coroutines leave it there because -10 is not above -10.
		if (TagName == "FallingFloor")
		{
			StartCoroutine(FallingFloor(hit.gameObject));
		}
		if (TagName == "Blind")
		{
			// Shrinks the scanner reach to 5 until a death or ResetPose restores it to 55.
			scanner.ScanRange = 5;
			soundManager.HitBlinder();
		}
		if (TagName == "Opener")
		{
			door = GameObject.FindGameObjectsWithTag("DoorClosed");

			// ResetFloor has already read .material here, so sharedMaterial is this renderer's own
			// instance and no other object changes.
			hit.gameObject.GetComponent<Renderer>().sharedMaterial.color = Color.green;
			foreach (GameObject d in door)
			{
				// Opening raises every DoorClosed object to y 5.
				d.transform.position = new Vector3(d.transform.position.x, 5, d.transform.position.z);
			}
			soundManager.HitOpener();
		}


        if (TagName == "ExitActivator")
		{
			// Expects at least one GateDisabled object with three children; only the first one
			// found is switched on.
			gate = GameObject.FindGameObjectsWithTag("GateDisabled");

            hit.gameObject.GetComponent<Renderer>().sharedMaterial.color = Color.green;

            gate[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
            gate[0].transform.GetChild(1).gameObject.SetActive(true);
            gate[0].transform.GetChild(0).gameObject.GetComponent<Renderer>().sharedMaterial.color = new Color32(255, 146, 146, 255);
			gate[0].transform.GetChild(2).gameObject.GetComponent<Renderer>().sharedMaterial.color = new Color32(255, 146, 146, 255);
			soundManager.OpenGates();
		}
    }



    /// <summary>
    /// The persisted deaths counter cycles 1, 2, then back to 0 with its key deleted. deathCount
    /// counts deaths in the session and is cleared only on a level exit.
    /// </summary>
    public void PlayerDeath(string reason)
	{
		isDead = true;
		deathCount++;
		deaths++;
		PlayerPrefs.SetInt("deaths", deaths);
		if(deaths >= 3)
        {
			deaths = 0;
			PlayerPrefs.DeleteKey("deaths");
		}

        scanner.ScanRange = 55;
		levelmanager.pause = true;

		// The "offer" menu appears from the second death in a session onward.
		if (deathCount > 1)
			dm.ShowMenu("offer");
		else
			dm.ShowMenu("nooffer");
		// Any other reason leaves the previous text in place, and the percentage sentence below is
		// appended to it.
		switch (reason)
		{
			case "enemy":
				dm.deathReason.text = "You were hit.";
				break;
			case "notime":
				dm.deathReason.text = "Your time is gone.";
				break;
			case "fall":
				dm.deathReason.text = "You have fallen.";
				break;
		}
		// The later checks override the earlier ones, so the highest threshold passed wins: at
		// deathCount 6 the range is 40 to 60. A first death keeps the current range.
		if (deathCount > 1)
		{
			RangeCountMin = 80;
			RangeCountMax = 85;
		}
		if (deathCount > 2)
		{
			RangeCountMin = 60;
			RangeCountMax = 80;
		}
		if (deathCount > 5)
		{
			RangeCountMin = 40;
			RangeCountMax = 60;
		}
		if (deathCount > 7)
		{
			RangeCountMin = 20;
			RangeCountMax = 40;
		}
		if (deathCount > 10)
		{
			RangeCountMin = 10;
			RangeCountMax = 20;
		}
		if (deathCount > 13)
		{
			RangeCountMin = 5;
			RangeCountMax = 10;
		}
		dm.deathReason.text += " You died less than " + Random.Range(RangeCountMin, RangeCountMax).ToString("F2") + "% players, keep trying!";

		animator.SetBool("Walk Forward", false);
		animator.SetBool("Die", true);
	}

    public void ResetPose()
    {
        // The controller is disabled for the teleport because an enabled CharacterController would
        // override the transform change.
        cc.enabled = false;
        transform.position = originalPos;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        cc.enabled = true;
        speed = initialspeed;
        isDead = false;
    shrink_charges = 1;
		animator.SetBool("Walk Forward", false);
		shrinked = false;
		soundManager.ResetHits();
        scanner.ScanRange = 55;
		ShrinkButtonText.text = "LEFT: " + shrink_charges;
		
	}

	/// <summary>
	/// Plays the clip and waits its length; callers check isPlaying, so a new play starts only
	/// after the clip ends.
	/// </summary>
	IEnumerator PlaySound()
	{
		audioData.Play();
		yield return new WaitForSeconds(audioData.clip.length);
	}

	IEnumerator FallingFloor(GameObject g)
	{
		yield return new WaitForSeconds(2);
		if(g.transform.position.y > -10)
			g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y - 10, g.transform.position.z);
	}

	/// <summary>
	/// One shrink at a time, one charge each: shrink_power is subtracted from every axis, so 0.1
	/// leaves a scale of 0.9. ResetPose restores a single charge.
	/// </summary>
	public void Shrink()
	{
		if (shrinked == false && shrink_charges > 0)
		{
			soundManager.ShrinkSound();
            Vector3 shrink = new Vector3(shrink_power, shrink_power, shrink_power);
            transform.localScale -= shrink;
            shrinked = true;
			shrink_charges--;
			ShrinkButtonText.text = shrink_charges.ToString() + " LEFT";
		}
	}

	public void IncShrink_Power(float pw)
    {
		if (points > 0)
		{
			// The cap is checked before adding, so the stat can pass it by one step: 0.65 plus 0.1
			// gives 0.75.
			if(shrink_power < max_shrink_power)
            {
				shrink_power += pw;
				points--;
                levelmanager.SetFills();
            }
			
		}
	}

	public void IncShrink_Time(float time)
    {
		if (points > 0)
        {
			if(shrink_time < max_shrink_time)
            {
				shrink_time += time;
				points--;
                levelmanager.SetFills();
            }
		}
	}

	public void IncScan_Time(float scanTime)
    {
		if (points > 0)
        {
			if (scan_time < max_scan_time)
			{
				scan_time += scanTime;
				points--;
                levelmanager.SetFills();
            }
		}
	}

    /// <summary>
    /// Refunds all upgrades: points become the saved level number, or 1 without a save, and the
    /// three stats return to their initial values.
    /// </summary>
    public void ResetStats()
    {
		if (PlayerPrefs.HasKey("level"))
			points = PlayerPrefs.GetInt("level");
		else
			points = 1;
		scan_time = initial_scan_time;
		shrink_power = initial_shrink_power;
		shrink_time = initial_shrink_time;
        levelmanager.SetFills();

    }

	/// <summary>
	/// Expects 1 or 2. It destroys the previous model, spawns the chosen prefab at the player as a
	/// child, and caches the Animator, Rigidbody and AudioSource that movement uses.
	/// </summary>
	public void SwitchRobot(int n)
    {
		if (character != null)
        {
			Destroy(character);
        }
		activerobot = n;
		if (n == 1)
        {
			character = Instantiate(Robot1, transform.position, Quaternion.identity);
        }
		if (n == 2)
        {
			character = Instantiate(Robot2, transform.position, Quaternion.identity);
        }
		animator = character.GetComponent<Animator>();
		character.transform.parent = transform;
		myRigidbody = character.GetComponent<Rigidbody>();
		audioData = character.GetComponent<AudioSource>();

	}

	public void DeleteSaves()
    {
		// This also erases the robot choice, points, deaths and level progress.
		PlayerPrefs.DeleteAll();
	}
}
