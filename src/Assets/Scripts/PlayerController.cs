using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Instructions for Player 
///<para>Player is moving around the play area reacting to the user input </para>
/// </summary>
public class PlayerController : MonoBehaviour
{

    /// <description> serialized data types; editable via the inspector in the unity Editor</description>

    [Header("Referenzen")]
    /// <summary>
    /// From Player Object are the Player Colliders
    /// </summary>
    private Collider playerColl;
    /// <summary>
    /// Child 0 of the OptionsUI object, toggled by Escape.
    /// </summary>
    private GameObject pauseMenu;

    /// <summary>
    /// Booleans are used for checking some Bool States on some Condition
    /// They act as a signal to check for certain conditions
    /// </summary>
    [Header("Bool States")]
    /// <summary>
    /// when clicked on the ground isMoving turns true which triggers the move method
    /// and rotates player in the position where he shall walk
    /// </summary>
    public bool isMoving;

    /// <summary>
    /// default value is true if no other conditions changes isMoving to True
    /// rotates player the direction, where he looks at right now
    /// </summary>
    [SerializeField] private bool isStanding;

    [Header("SkillBools")]
    /// <summary>
    /// states, if any skill was selected
    /// </summary>
    public bool skillSelected;
    /// <summary>
    /// state of dodge skill
    /// </summary>
    public bool isDodging;

    /// <summary>
    /// signal that the dodge has ended
    /// </summary>
    public bool dodgeTargetReached;

    /// <summary>
    /// states the player is teleporting, so no other actions can take place
    /// </summary>
    public bool isTeleporting;

    /// <summary>
    /// player moves fast in the same forward direction ignoring terrain
    /// </summary>
    public bool isDashing;

    /// <summary>
    /// signal for the position of the <see cref="isDashing"/>
    /// the player position was reached - step one
    /// </summary>
    public bool dashTargetReached;

    /// <summary>
    /// EarthShatter state - active if earthshatter is selected and used
    /// </summary>
    public bool isEarthShatering;

    /// <summary>
    /// active if hurricane skill is active
    /// </summary>
    public bool isHurricaning;

    /// <summary>
    /// active if poison cloud skill is active
    /// </summary>
    public bool isPoisonCloud;

    /// <summary>
    /// active if ice sphere skill is being used
    /// </summary>
    public bool isIceSphere;

    /// <summary>
    /// Player can be no longer attacked when he is invisible
    /// </summary>
    public bool isInvisible;

    [Header("Positions")]
    /// <summary>
    /// player goes to the position from where he is moving
    /// </summary>
    public Vector3 clickPosition;

    /// <summary>
    /// Vector for the last move direction
    /// </summary>
    [SerializeField]
    private Vector3 lastMoveDir;

    /// <summary>
    /// character variables are editable via serialzied fields in inspector
    /// </summary>
    [SerializeField]
    private float gravity = 9.87f;
    [SerializeField]
    private float groundCheckBoxCastRange = 0.95f;
    public bool isFlyKicking;
    public bool isUsingChainLightning;
    public bool isUsingJumpSmash;
    [SerializeField]
    private float movementSpeed = 5f;

    /// <description> Components are fetched in awake</description>   
    /// <summary> rigidbody to move, set rotation, add force on the player </summary>
    [Header("Components")]
    private Rigidbody playerRb;

    [Header("Animation")]
    /// <summary>
    /// animator for the player
    /// </summary>
    [SerializeField]
    private Animator playerAnimator;

    [Header("Movement")]
    /// <description> hit of the clickPosition Vector</description>   
    /// <summary> Refrenz for the position the player has clicked </summary>
    [SerializeField]
    public RaycastHit _hitMouseButton;

    /// <summary>
    /// ground layer to check if player is on the ground or not
    /// </summary>
    [SerializeField]
    private LayerMask whatIsGround;

    /// <summary>
    /// enemy layer to check if enemy is in reach for the attack method
    /// </summary>
    [SerializeField]
    private LayerMask WhatIsEnemy;

    [Header("UI")]
    [SerializeField]
    private GameObject inventoryUI;
    private Inventory inventory;

    // Call all Awake components

    /// here the awake methods are loaded, no dpendencies to other awake selected
    private void Awake()
    {
        // GetComponent replaces any Animator assigned in the inspector.
        playerAnimator = GetComponent<Animator>();

        playerRb = GetComponent<Rigidbody>();

        playerColl = GetComponent<Collider>();
        // Awake needs objects tagged OptionsUI and Inventory and an existing GameManager.instance.
        // If any is missing this throws.
        pauseMenu = GameObject.FindGameObjectWithTag("OptionsUI").transform.GetChild(0).gameObject;
        inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

        // Other scripts reach the player through GameManager, so this must run before they read
        // these fields.
        GameManager.instance.playerGo = this.gameObject;
        GameManager.instance.playerController = this;

        GameManager.instance.playerStats = GetComponent<PlayerStats>();
    }

    //Call all Start Methods

    /// <summary> Gets called as soon as possible but after the awake method on the first frame </summary>
    private void Start()
    {
        /// sets initial player values for instance isStanding or isMoving
        SetInitValues();
    }

    /// <summary> Sets initial boolean states to initial values </summary>
    private void SetInitValues()
    {
        isStanding = true;
        isMoving = false;
        skillSelected = false;
        isDodging = false;
        isTeleporting = false;
        isDashing = false;
        isEarthShatering = false;
        isHurricaning = false;
        isPoisonCloud = false;
        dashTargetReached = false;
        isInvisible = false;
        isFlyKicking = false;
        isIceSphere = false;
        isUsingChainLightning = false;
        isUsingJumpSmash = false;
        // clickPosition starts at the player's position so the first physics steps find the target
        // reached and do not walk.
        clickPosition = this.transform.position;
        lastMoveDir = this.transform.position;
    }


    //Call all Update Methods

    /// <summary> Runs the methods once per frame </summary>

    private void Update()
    {

        // There is no return here. The rest of Update still runs during a cinematic, and
        // FixedUpdate resets clickPosition on each physics step.
        if (CameraController.cinematicSceneEnabled || CameraController.bossCinematicSceneEnabled)
        {
            playerRb.velocity = Vector3.zero;
            clickPosition = this.transform.position;
            if (CameraController.bossCinematicSceneEnabled)
            {
                playerAnimator.SetBool("isTaunting", true);
            }
        }

        // Returning early also skips the Escape check, so the pause menu cannot be toggled while
        // dead or after game over.
        if (GameManager.instance.playerIsDead || GameManager.gameIsOver)
        {
            //Setting the clickPosition to the player position that he has no magnetic force 
            // to the old click position after respawn
            clickPosition = this.transform.position;
            // also freezes play so he can no longer walk around
            this.playerRb.velocity = Vector3.zero;
            return;
        }

        // Check for pressed escape key to open pause menu
        if (Input.GetKeyDown(KeyCode.Escape) && !inventoryUI.activeSelf)
        {
            // it toggles the setActive state of the pause Menu 
            pauseMenu.SetActive(!pauseMenu.activeSelf);
        }

        // If player presses left mouse button move character to clickPosition
        if (!GameManager.instance.playerIsDead && !GameManager.gameIsOver)
        {
            // Clicks are ignored while a skill is selected or during teleport or dodge.
            if (!skillSelected && !isTeleporting && !isDodging)
            {
                /// <summary> Gets called if player clicks and is not already moving</summary>
                /// Condition: 
                /// - player id not dead, 
                /// - he has not selected a skill
                /// - mouse is clicked
                /// - mouse pointer is not over an object with Collider for UI

                /// 3 Conditions for moving
                /// - left mouse button is pressed
                /// - player is not over UI 
                /// - ray was out from the camera to the mouseposition in the world
                if (Input.GetMouseButton(0) && !IsPointerOverUIObject())
                {
                    RaycastHit hit;
                    // The ray reaches at most 100 units and only hits GameManager.moveableLayers.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, GameManager.instance.moveableLayers))
                    {
                        // Holding the button re-casts every frame. The target is only replaced
                        // when the hit is more than 0.5 units from the last one. _hitMouseButton
                        // starts at the origin, so a first click within 0.5 of it does not start
                        // walking.
                        if (Vector3.Distance(hit.point, _hitMouseButton.point) > 0.5f)
                        {
                            clickPosition = hit.point;
                            _hitMouseButton = hit;
                            if (!skillSelected)
                            {
                                // enables the player to be able to walk
                                isMoving = true;
                                isStanding = false;
                            }
                        }

                        // Prevent some Nullreference Errors
                        if (_hitMouseButton.collider == null)
                            _hitMouseButton = hit;

                        // Locate the posotion to move
                        LocateDirectionToMove();
                    }
                }
            }
        }
    }

    /// <summary> called, when any collider hits another one</summary>  
    /// <param name="collision"> passing the collider that hits </param>
    private void OnCollisionEnter(Collision collision)
    {
        // if a collider hits a layer 'obstacle', player instantly stops
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("WhatIsObstacle"))
        {
            // Hitting the WhatIsObstacle layer ends walking and any dodge. NameToLayer gives -1
            // for an unknown layer name, and then this never matches.
            isMoving = false;
            // Stopp in current position
            playerRb.velocity = Vector3.zero;

            // dodging is instantly termitated and the state resets
            isDodging = false;
            // The dodge is marked finished so dodge code stops too.
            dodgeTargetReached = true;
        }

    }

    /// <summary> called by engine tick intervall of 0.02 </summary>
    /// <remarks> Unity engine started methods for <see cref="IsGrounded()"/>,
    /// <see cref="RotateToMoveDirection()"/>, <see cref="Move()"/></remarks>

    private void FixedUpdate()
    {

        // Cinematics return before any movement code, so the player stays in place for the whole
        // scene.
        if (CameraController.cinematicSceneEnabled || CameraController.bossCinematicSceneEnabled)
        {
            this.playerRb.velocity = Vector3.zero;
            transform.position = transform.position;
            clickPosition = this.transform.position;
            return;
        }

        // If a skill was selected - no position changes should be done when a player is frozen in animation for the selected skill
        if (((skillSelected && !isDodging && !isDashing && !isFlyKicking && !isTeleporting) || GameManager.instance.bossIsDead))
        {
            // A skill that roots the player clears the walk target, so walking does not resume
            // after the skill. Dodge, dash, fly kick and teleport are excluded because they move
            // the player. Boss death also freezes.
            transform.position = this.transform.position;
            clickPosition = this.transform.position;
            playerRb.velocity = Vector3.zero;
        }

        // While dodging - takes gravity into account
        if ((isDodging || isFlyKicking) && !IsGrounded())
        {
            // gravity cancels out, so the impulse equals the mass. With mass 2 this pushes (0, -2,
            // 0) each physics step.
            playerRb.AddForce(new Vector3(0, -gravity / gravity * playerRb.mass, 0), ForceMode.Impulse);
            clickPosition.y = transform.position.y;
        }

        // Walk to position
        if (!isTeleporting && !isDodging && !isDashing && !isFlyKicking)
        {
            /// <summary> Call all data relevant types in here</summary>

            if (!IsGrounded())
            {
                // player is not grounded, thus gravity applied
                playerRb.AddForce(new Vector3(0, -gravity * playerRb.mass, 0), ForceMode.Impulse);
                // clickPosition is equal to current player y position cause player looses speed in nonry direction otherwise when falling
                clickPosition.y = transform.position.y;
            }
            // Stop walking when target position is reached
            if (Vector3.Distance(transform.position, clickPosition) < 0.3f)
            {
                // clickPosition is reached so movement turns false
                isMoving = false;
            }
            else
            {
                // Walking needs both flags. isStanding becomes false only on a new click. Arrival
                // counts within 0.3 units of clickPosition.
                if (!isStanding && isMoving)
                {
                    /// - Rotation states, rotation of the player in the given moving direction
                    if (!isHurricaning)
                    {
                        // Rotation is skipped while hurricane is active.
                        RotateToMoveDirection();
                    }

                    /// - Moving states, performing movement true
                    Move();

                    // starts the moving animation
                    playerAnimator.SetBool("isMoving", true);
                    playerAnimator.SetBool("isStanding", false);
                    playerAnimator.SetBool("isDodging", false);
                    playerAnimator.SetBool("isTaunting", false);

                }
            }

            // During hurricane, velocity is not zeroed and the standing state is not applied, even
            // after arrival.
            if (!isMoving && !isHurricaning)
            {
                // sets all velocity Vectors of the rigidbody to zero
                // which freezes the player
                playerRb.velocity = Vector3.zero;

                // resets all conditions to default values
                isStanding = true;

                // defaults values on standing animation and sets other animation to false
                playerAnimator.SetBool("isStanding", true);
                playerAnimator.SetBool("isMoving", false);
                playerAnimator.SetBool("isDodging", false);
                playerAnimator.SetBool("isTaunting", false);

            }
        }
    }

    /// <summary> Return type of bool </summary>
    /// <remarks> checks if player is standing on the ground layer</remarks>
    /// <returns>Returns a bool value</returns>
    public bool IsGrounded()
    {
        /// <summary>
        /// Box cast fired from the players bounding box in the shape of the players collider bound center
        /// to check if grounded due to ground layer
        /// </summary>
        if (Physics.BoxCast(playerColl.bounds.center, new Vector3(1f, 0.1f, 1f), Vector3.down, Quaternion.Euler(Vector3.zero), groundCheckBoxCastRange, whatIsGround))
        {
            // The half extents (1, 0.1, 1) make a 2 by 0.2 by 2 box swept down 0.95 units from the
            // collider center. BoxCast does not report colliders the box already overlaps where it
            // starts.
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <description> Locates the position to walk to
    /// remarks Can be changed in instance to get Mouse direction or so</description>


    private void LocateDirectionToMove()
    {
        /// <summary> 
        /// takes x and z position of the clicked position
        /// and transform.position.y for it to be level with player 
        /// so player y height is not changed when walking 
        /// </summary>
        clickPosition = new Vector3(_hitMouseButton.point.x, transform.position.y, _hitMouseButton.point.z);
    }

    // From Unity Answers, used for not clicking on Objects in the world when they are placed on top of UI in the we

    /// Returns a bool value
    /// checks if raycast hited anything in the UI <see href="https://answers.unity.com/questions/1033473/no-click-through-for-ui-and-3dwold-using-new-unity.html">Reference source </see>
    private bool IsPointerOverUIObject()  
    {
        /// Referencing the current Eventsystem position into a 2d Vector to use in the raycast
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
        // Ray stops on the first UI object then
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary> rotates the player</summary> 
    /// <description> Self explaining ^^ </description>

    private void RotateToMoveDirection()
    {
        /// <summary>Slerp function for smooth rotation to target direction</summary> <see href="https://docs.unity3d.com/ScriptReference/Quaternion.Slerp.html"> Unity Documentation </see>
        /// <description> LookRotation Vector is just a directed Vector as a quaternion, the set x and z axis is just for more stability and control <see href="https://docs.unity3d.com/ScriptReference/Quaternion-eulerAngles.html"> Unity Documentation </see></description>
        Quaternion desiredRotation = Quaternion.LookRotation(clickPosition - transform.position, Vector3.forward);
        // Zeroing x and z keeps only turning about the vertical axis, so the player does not tilt
        // toward a higher or lower target.
        desiredRotation.x = 0;
        desiredRotation.z = 0;
        // This is called from FixedUpdate, where deltaTime is the fixed step. At 0.02, each step
        // covers 30 percent of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation, Time.deltaTime * 15f);
    }

    /// <summary> Performs State moving </summary>
    /// <description> Moves the player in a Direction </description>


    private void Move()
    {
        // direction towards the clicked position at movement speed
        lastMoveDir = (clickPosition - transform.position).normalized * movementSpeed;
        // Velocity is set, not added, so speed is always movementSpeed, 5 units per second by
        // default. y stays small because clickPosition.y follows the player's height.
        playerRb.velocity = lastMoveDir;
        // This is requested on every physics step while walking.
        SoundManager.instance.PlaySound("Footstep1");
    }

    // Can be called to start Victory posing - Objects is emptyPlaceholder under each Button
    public void WinAnimation()
    {
        // Mechanim set to active to perform victory animation
        playerAnimator.SetBool("GameIsWon", true);
    }

    // Collision/ Trigger Detection for Armor and Damage Competence
    private void OnTriggerEnter(Collider other)
    {
        // Items and Pickups
        IInventoryItem inventoryItem = other.GetComponent<IInventoryItem>();

        if (inventoryItem != null)
        {
            // The same item is offered to all three slot methods.
            inventory.AddHelmItem(inventoryItem);
            inventory.AddArmorItem(inventoryItem);
            inventory.AddBootsItem(inventoryItem);
        }

        // Detect all Damage from all Enemies

        // Collision with Skeleton Sword
        if (other.CompareTag("Dagger") && !GameManager.gameIsOver)
        {
            // Dagger hits count only while the root's legacy Animation plays "attack". The root
            // needs Animation and EnemyAI components.
            if (other.transform.root.GetComponent<Animation>().IsPlaying("attack"))
            {
                // return leaves the whole handler, so no later tag check runs while the player is
                // in an evasive state.
                if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
                {
                    return;
                }

               SoundManager.instance.PlaySoundAlways("GetsHitBySkeleton");
                GameManager.instance.playerStats
                    .TakeDamage(other.transform.root.GetComponent<EnemyAI>().attackDamage);
                
            }
        }

        // Collision with Gladiator Shield
        if (other.CompareTag("GladiatorShield") && !GameManager.gameIsOver)
        {
            // The shield damages only while its root plays "gethit".
            if (other.transform.root.GetComponent<Animation>().IsPlaying("gethit"))
            {
                if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
                {
                    return;
                }

                SoundManager.instance.PlaySound("GladiShieldImpact");
                GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<GladiatorSkeletonAI>().shieldAttack);
            }
        }

        // Collision with Ball of Water
        if (other.CompareTag("MageShot") && !GameManager.gameIsOver)
        {
          
            // Projectiles, claws and explosions damage on every contact, with no animation check.
            // The damage value comes from a component on the collider's root.
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("GetsHitByMage");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<BlueBallMove>().blueBallDamage);
        }

        // Collision with Rhino Claws
        if (other.CompareTag("Claws") && !GameManager.gameIsOver)
        {
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("GetsHitByRhinoClaws");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<RhinoEnemyAI>().attackDamage);

        }

        // Collision with Rhino Jump Attack
        if (other.CompareTag("ClawJumpAttack") && !GameManager.gameIsOver)
        {
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("GetsHitByRhinoJump");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<RhinoEnemyAI>().clawJumpAttackDamage);

        }

        // Collision with Boss Posion Shot
        if (other.CompareTag("BossPoisonShot") && !GameManager.gameIsOver)
        {
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("PoisonShotImpact");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<WizardShotMove>().swampBallDamage);

        }

        // Collision with Dark Explosion
        if (other.CompareTag("DarkExplosion") && !GameManager.gameIsOver)
        {
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("DarkExplosionImpact");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<DarkExplosionController>()
                .explosionDamage);
        }

        // collision with Fireball
        if (other.CompareTag("FireBall") && !GameManager.gameIsOver)
        {
            if (isHurricaning || isFlyKicking || isDodging || isTeleporting || isDashing)
            {
                return;
            }

            SoundManager.instance.PlaySound("FireBallImpact");
            GameManager.instance.playerStats.TakeDamage(other.transform.root.GetComponent<FireBallController>().fireBallDamage);
        }

    }

    // Debugging - only Scene not in Game - shows a line to the click position
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Drawn in the Scene view only; this line shows the current walk target.
        Gizmos.DrawLine(transform.position, clickPosition);
    }
}
