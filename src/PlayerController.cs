/*
 * Drives an auto-running 2D player character that starts on a tap, turns around at walls, slides
 * down a wall behind it, and jumps, double-jumps or wall-jumps on later taps. The nested
 * GroundState casts short rays around the collider each physics step and exposes ground, ceiling,
 * front-wall and back-wall flags. Update reads those flags to pick speed, jumps, animation and run
 * dust, then writes faceInt back so the next rays point the new way. Trigger and collision
 * handlers start the death coroutine or a spring bounce, and MovePlayerToCheckpoint reverses the
 * death state for a retry. Jump dust comes from pools of five pre-made objects per kind, filled in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback type for the public event fields below; this class invokes them
    /// directly when the matching situation occurs.
    /// </summary>
    public delegate void CollisionDelegate();
    public GroundState groundState;
    /// <summary>
    /// Configured run speed; Update copies it into runSpeed every frame except while wall-sliding.
    /// </summary>
    public float setRunSpeed;
    public float jumpForce;
    /// <summary>
    /// Downward speed forced during a wall slide, multiplied by pauseInt.
    /// </summary>
    public float slideSpeed;
    /// <summary>
    /// Speed actually applied to horizontal velocity: either setRunSpeed or 0 during a wall slide.
    /// </summary>
    float runSpeed;
    int jumpNum;
    /// <summary>
    /// Set by MovePlayerToCheckpoint and cleared one second later by StopforSecTime; while true the
    /// start tap is ignored.
    /// </summary>
    bool stopForSec;
    /// <summary>
    /// Set on a front-wall flip and cleared in FixedUpdate, so at most one flip happens per physics
    /// step.
    /// </summary>
    bool wallTurned;

    /// <summary>
    /// Source of facing; Update maps it to the sprite's flipX and to groundState.faceInt.
    /// </summary>
    public bool faceRight = true;
    /// <summary>
    /// True after an air jump or spring bounce; cleared by standing on ground, touching a back wall
    /// in the air, or an enemy bounce.
    /// </summary>
    public bool doubleJump;
    /// <summary>
    /// Set by a wall jump so the wall behind no longer triggers a slide; cleared by ground and air
    /// jumps, bounces and front-wall flips.
    /// </summary>
    public bool blockBackRaycast;
    /// <summary>
    /// While true Update does not drive horizontal velocity, and the next qualifying tap starts the
    /// run instead of jumping.
    /// </summary>
    public bool playerStop = true;
    public bool gameOver;
    public bool gamePaused;
    public bool lvlCompleted;
    public bool mousekeyPressed;
    public bool cutscene;
    public bool particleEmit = false;

    public Rigidbody2D rigid;
    RaycastHit2D leftDownHit, rightDownHit, rightTopHit, leftTopHit;
    RaycastHit2D frontHit1, frontHit2, frontHit3;
    RaycastHit2D backHit1, backHit2, backHit3;
    RaycastHit2D topHit1, topHit2;

    public Animator anim;
    SpriteRenderer spriteRenderer;
    UI ui;

    Vector2 centerDown, centerCenter, centerTop;
    Vector2 rightDown, leftDown, rightTop, leftTop;

    public GameObject jump_dustParticleL_prefab;
    public GameObject jump_dustParticleR_prefab;
    public GameObject doubleJump_dustParticleL_prefab;
    public GameObject doubleJump_dustParticleR_prefab;
    public GameObject wallJump_dustParticleL_prefab;
    public GameObject wallJump_dustParticleR_prefab;
    public GameObject enemyJump_dustParticlePrefab;

    public GameObject tapToStartText;
    public GameObject deathAnim;
    public GameObject tutorialWindow1;
    public GameObject tutorialWindow2;

    List<GameObject> circleParticle;
    List<GameObject> jump_dustParticleL;
    List<GameObject> jump_dustParticleR;
    List<GameObject> doubleJump_dustParticleL;
    List<GameObject> doubleJump_dustParticleR;
    List<GameObject> wallJump_dustParticleL;
    List<GameObject> wallJump_dustParticleR;
    List<GameObject> enemyJump_dustParticle;
    public ParticleSystem dust_runParticle;

    /// <summary>
    /// Selects checkpoint_1 to checkpoint_3 in MovePlayerToCheckpoint; other values leave the
    /// position unchanged.
    /// </summary>
    public int activeCheckpoint;
    GameObject checkpoint_1, checkpoint_2, checkpoint_3;

    BoxCollider2D boxColl;
    CameraMovement camMov;
    SpriteRenderer ren;

    /// <summary>
    /// 1 makes the player face right after a respawn; any other value faces left.
    /// </summary>
    public int checkPointSide = 1;
    /// <summary>
    /// Multiplier on the wall-slide speed; the start tap sets it to 1, and at 0 the slide velocity
    /// becomes 0.
    /// </summary>
    public int pauseInt = 1;

    SavingScript savingScript;

    /// <summary>
    /// Raised when entering a Portal trigger.
    /// </summary>
    public CollisionDelegate portalCollisionEvent;
    public CollisionDelegate carrotCollisionEvent;
    /// <summary>
    /// Raised by the start tap in Update.
    /// </summary>
    public CollisionDelegate gameStartEvent;
    /// <summary>
    /// Raised from DeathCoroutine before its first wait.
    /// </summary>
    public CollisionDelegate deathEvent;

    /// <summary>
    /// Each tutorial window opens at most once per instance of this component.
    /// </summary>
    bool tutorial1Opened = false;
    bool tutorial2Opened = false;
    

    private void Awake()
    {
        // Components are cached here; the particle lists are created empty and only filled by
        // AddToLists in Start.
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        ui = FindObjectOfType<UI>();

        circleParticle = new List<GameObject>();
        jump_dustParticleL = new List<GameObject>();
        jump_dustParticleR = new List<GameObject>();
        doubleJump_dustParticleL = new List<GameObject>();
        doubleJump_dustParticleR = new List<GameObject>();
        wallJump_dustParticleL = new List<GameObject>();
        wallJump_dustParticleR = new List<GameObject>();
        enemyJump_dustParticle = new List<GameObject>();
        
        // GroundState reads the Collider2D bounds once here, so later changes to the collider's
        // size are not reflected in the ray positions.
        groundState = new GroundState(transform.gameObject);

        boxColl = GetComponent<BoxCollider2D>();       
        camMov = FindObjectOfType<CameraMovement>();
        ren = GetComponent<SpriteRenderer>();
        savingScript = FindObjectOfType<SavingScript>();

        // Each checkpoint is looked up once by tag; any number used for activeCheckpoint needs its
        // tagged object present in the scene at Awake.
        checkpoint_1 = GameObject.FindGameObjectWithTag("Checkpoint_1");
        checkpoint_2 = GameObject.FindGameObjectWithTag("Checkpoint_2");
        checkpoint_3 = GameObject.FindGameObjectWithTag("Checkpoint_3");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Five inactive objects per jump-dust kind are created before any jump can request one.
        AddToLists();

        // The player begins frozen and kinematic; the first qualifying tap in Update turns physics
        // on.
        runSpeed = setRunSpeed;
        playerStop = true;
        rigid.isKinematic = true;

        var tempEmitModule = dust_runParticle.emission;//odpalenie emisji particla wileden tylko kiedy postac faktycznie biegnie
        tempEmitModule.enabled = false;
        particleEmit = false;
    }

    /// <summary>
    /// Touch flags are refreshed at the physics rate, but Update reads them every frame. On frames
    /// between physics steps Update sees the previous step's values, so a wall turn is taken once
    /// per step.
    /// </summary>
    private void FixedUpdate()
    {
        // isFrontWall reads ceilingTouch, which isCeiling refreshes only afterwards, so the front
        // test uses the previous step's ceiling flag. All four probes aim with the faceInt Update
        // last wrote.
        groundState.isGround();
        groundState.isBackWall();
        groundState.isFrontWall();
        groundState.isCeiling();
        wallTurned = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A front wall turns the player around. faceInt itself is only updated further down this
        // method, so the raycasts keep the old direction until the next physics step; wallTurned
        // keeps the frames before that step from turning back on the same flag. This flip also
        // clears the wall-jump block, so the back rays count again.
        if (groundState.frontWallTouch && !wallTurned)
        {
            faceRight = !faceRight;
            blockBackRaycast = false;
            wallTurned = true;
        }
        // The wall behind is the one the player just turned away from. While airborne against it,
        // horizontal drive stops and vertical speed is overwritten every frame, e.g. slideSpeed 20
        // with pauseInt 1 gives y = -20 whatever gravity would do.
        if (groundState.backWallTouch && !groundState.groundTouch && !blockBackRaycast && !gameOver)
        {
            runSpeed = 0;
            rigid.velocity = new Vector2(rigid.velocity.x, -slideSpeed * pauseInt);
        }
        else
        {
            // Outside a slide, full run speed is restored every frame, which also ends the 0 from
            // a slide once the player leaves the wall.
            runSpeed = setRunSpeed;
        }

        if (!playerStop)
        {
          
            // After the level is completed the player keeps running but taps no longer jump.
            if (!lvlCompleted)
            {
                Jump();
                WallJump();
            }
            // Horizontal velocity is overwritten every frame while running; faceInt gives the
            // sign, e.g. runSpeed 30 facing left gives x = -30, with the vertical component kept.
            rigid.velocity = new Vector2( runSpeed * groundState.faceInt, rigid.velocity.y);

        }
        else
        {
            // The start tap needs the respawn delay to be over and no game over, completed level,
            // pause or cutscene; unlike jumps, it is not filtered by IsPointerOverUIObject.
            if (Input.GetMouseButtonDown(0) && !gameOver && !lvlCompleted && !gamePaused && !cutscene && !stopForSec)
            {
                // Gravity is restored here; PausePlayer zeroes it, and this is the only place in
                // this class that sets it back.
                rigid.gravityScale = 80;
                playerStop = false;
                rigid.isKinematic = false;
                tapToStartText.SetActive(false);
                if (gameStartEvent != null)
                    gameStartEvent();
                ui.ShowPauseButton();
                ui.ShowCarrotCounter();
                ui.keysCounterTxt.text = "x" + ui.keysCollected;
                ui.ShowKeysCounter();
                // Shows carrots collected this run plus the saved total.
                ui.carrotCounterTxt.text = "x" + (ui.carrotsCollected + savingScript.carrots);
                pauseInt = 1;
                if (ui.pauseOFFEvent != null)
                    ui.pauseOFFEvent();
            }
        }

        // Animator parameters use the touch flags from the last physics step, before the facing
        // block below runs.
        Animations();

        // faceInt written here aims the GroundState rays from the next FixedUpdate on, so a flip
        // earlier in this method only changes ray direction from then.
        if (faceRight)
        {
            spriteRenderer.flipX = false;
            groundState.faceInt = 1;          
        }
        else
        {
            spriteRenderer.flipX = true;
            groundState.faceInt = -1;         
        }

        // Run dust emits while on ground or a back wall, not under a ceiling, and only once
        // running; particleEmit makes the emission module toggle only when the state changes, not
        // every frame.
        if ((groundState.groundTouch || groundState.backWallTouch) && (!groundState.ceilingTouch && !playerStop))
        {
            if (!particleEmit)
            {
                particleEmit = true;
                var tempEmitModule = dust_runParticle.emission;
                tempEmitModule.enabled = true;
            }
        }
        else
        {
            if (particleEmit)
            {
                particleEmit = false;
                var tempEmitModule = dust_runParticle.emission;
                tempEmitModule.enabled = false;
            }
        }

    }

    /// <summary>
    /// Handles ground jumps and the single air jump. WallJump runs right after in the same frame,
    /// but the cases never overlap: on ground only this branch, airborne with a back wall only
    /// WallJump, airborne with no wall the air jump, so one tap gives at most one jump.
    /// </summary>
    void Jump()
    {
        if (groundState.groundTouch)
        {
            // Standing on ground refreshes the air jump every frame.
            doubleJump = false;
            runSpeed = setRunSpeed;
            // IsPointerOverUIObject keeps a tap on a UI element, such as the pause button, from
            // also jumping.
            if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
            {
                blockBackRaycast = false;
                rigid.velocity = new Vector2(rigid.velocity.x, jumpForce);
                SoundManager.instance.PlaySingle(SoundManager.instance.jump, SoundManager.instance.jumpSource);
                // Facing right spawns the left-side puff, which sits behind the player; facing
                // left spawns the right-side one.
                if (faceRight) SpawnParticle("jumpL");
                else SpawnParticle("jumpR");
            }

        }
        else if (!doubleJump && !groundState.frontWallTouch && !groundState.backWallTouch)
        {
            if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
            {
                blockBackRaycast = false;
                rigid.velocity = new Vector2(rigid.velocity.x, jumpForce);             
                SoundManager.instance.PlaySingle(SoundManager.instance.doubleJump, SoundManager.instance.jumpSource);
                doubleJump = true;
                if (faceRight) SpawnParticle("dJumpL");
                else SpawnParticle("dJumpR");
            }
        }
    }

    /// <summary>
    /// Jumps off the wall behind the player while airborne and not under a ceiling.
    /// </summary>
    void WallJump()
    {
        if (groundState.backWallTouch && !groundState.groundTouch && !groundState.ceilingTouch)
        {
            // Touching the wall refreshes the air jump, so one is available after leaving the
            // wall.
            doubleJump = false;
            if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
            {
                // Without this flag, the next Update would still see the back wall and overwrite
                // the jump velocity with -slideSpeed; runSpeed is restored so the player moves
                // away from the wall.
                blockBackRaycast = true;
                runSpeed = setRunSpeed;
                rigid.velocity = new Vector2(rigid.velocity.x, jumpForce);
                SoundManager.instance.PlaySingle(SoundManager.instance.jump, SoundManager.instance.jumpSource);
                if (faceRight) SpawnParticle("wJumpL");
                else SpawnParticle("wJumpR");
            }
           
        }
    }

    /// <summary>
    /// Bounce off an enemy at half jump force, e.g. jumpForce 40 gives 20; the air jump stays
    /// available afterwards.
    /// </summary>
    public void JumpFromEnemy()
    {
        doubleJump = false;
        runSpeed = setRunSpeed;
        blockBackRaycast = false;
        rigid.velocity = new Vector2(rigid.velocity.x, jumpForce / 2);
        SoundManager.instance.PlaySingle(SoundManager.instance.kill_enemy, SoundManager.instance.otherSource);
        SpawnParticle("eJump");
    }

    /// <summary>
    /// Spring bounce at 2.5 times jump force, e.g. 40 gives 100; marks the air jump as used, so no
    /// extra jump follows it.
    /// </summary>
    public void JumpFromSpring()
    {
        doubleJump = true;
        runSpeed = setRunSpeed;
        blockBackRaycast = false;
        rigid.velocity = new Vector2(rigid.velocity.x, jumpForce * 2.5f);
        SpawnParticle("eJump");
    }

    void Animations()
    {
        anim.SetFloat("ySpeed", rigid.velocity.y);
        anim.SetFloat("xSpeed", Mathf.Abs(rigid.velocity.x));
        anim.SetBool("touchFloor", groundState.groundTouch);
        anim.SetBool("touchWall", groundState.frontWallTouch);
        anim.SetBool("wallSlide", groundState.backWallTouch);
        anim.SetInteger("doubleJump", jumpNum);
    }

    /// <summary>
    /// Reverses what DeathCoroutine set (collider triggers, tag, sorting layer, animator death
    /// state, camera drop) and places the player at the active checkpoint, stopped and waiting for
    /// a start tap.
    /// </summary>
    public void MovePlayerToCheckpoint()
    {
        // The start tap stays blocked for one second through StopforSecTime.
        stopForSec = true;
        StartCoroutine("StopforSecTime");
        rigid.isKinematic = false;
        gameOver = false;

        // Clears the Dead bool and fires the Alive trigger, undoing the death parameters.
        anim.SetBool("Dead", false);
        anim.ResetTrigger("Alive");
        anim.SetTrigger("Alive");
        playerStop = true;

        // Colliders become solid again after the death fall turned them into triggers.
        boxColl.isTrigger = false;
        foreach (CircleCollider2D item in GetComponents<CircleCollider2D>())
        {
            item.isTrigger = false;
        }
        camMov.dropCamera = false;

        // Restores the sorting layer and tag that DeathCoroutine changed to DeadPlayer.
        ren.sortingLayerName = "Chicken";
        this.gameObject.tag = "MPlayer";
        tapToStartText.SetActive(true);

        if (checkPointSide == 1)
            faceRight = true;
        else
            faceRight = false;

        // activeCheckpoint 1, 2 or 3 moves the player to that checkpoint; any other value keeps
        // the current position.
        switch (activeCheckpoint)
        {
            case 1:
                transform.position = checkpoint_1.transform.position;
                break;
            case 2:
                transform.position = checkpoint_2.transform.position;
                break;
            case 3:
                transform.position = checkpoint_3.transform.position;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens tutorial window 1 or 2 the first time it is requested, freezes the player, marks a
    /// cutscene so the start tap is ignored, and hides the HUD; repeated requests and other numbers
    /// do nothing.
    /// </summary>
    public void TutorialStop(int tutorialNumber)
    {
        if (tutorialNumber == 1 && !tutorial1Opened)
        {
            tutorial1Opened = true;
            tutorialWindow1.SetActive(true);
            playerStop = true;
            PausePlayer();
            cutscene = true;
            ui.HidePauseButton();
            ui.HideKeysCounter();
            ui.HideCarrotCounter();
        }
        else if(tutorialNumber == 2 && !tutorial2Opened)
        {
            tutorial2Opened = true;
            tutorialWindow2.SetActive(true);
            playerStop = true;
            PausePlayer();
            cutscene = true;
            ui.HidePauseButton();
            ui.HideKeysCounter();
            ui.HideCarrotCounter();
        }
    }

    public void StopMovement()
    {
        playerStop = true;
    }

    /// <summary>
    /// Stops motion without making the body kinematic; gravity returns only when the start tap in
    /// Update sets gravityScale to 80.
    /// </summary>
    public void PausePlayer()
    {
        rigid.velocity = new Vector2(0, 0);
        rigid.gravityScale = 0;
    }

    /// <summary>
    /// Each tag is tested independently, and every branch is skipped once gameOver is set.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") && !gameOver)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.obstacle, SoundManager.instance.other2Source);
            // StartCoroutine runs the coroutine up to its first yield immediately, so its setup,
            // including deathEvent, happens before gameOver is set on the next line.
            StartCoroutine("DeathCoroutine");
            gameOver = true;
        }
        if (collision.gameObject.CompareTag("Portal") && !gameOver)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.end_level, SoundManager.instance.other2Source);
            SoundManager.instance.StopMusic();
            portalCollisionEvent();
        }
        if (collision.gameObject.CompareTag("Key") && !gameOver)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.collect_key, SoundManager.instance.keySource);
            collision.GetComponent<KeyController>().KeyCollected();
        }
        if (collision.gameObject.CompareTag("Carrot") && !gameOver)
        {
        }
        if (collision.gameObject.CompareTag("Spring") && !gameOver)
        {
            // Bounces only when the player's pivot is at least 2 units above the spring's, e.g. a
            // spring at y = 10 needs y >= 12, and not while a wall is behind the player.
            if (transform.position.y >= collision.transform.position.y + 2f && !groundState.backWallTouch)
            {
                SoundManager.instance.PlaySingle(SoundManager.instance.spring_jump, SoundManager.instance.otherSource);
                JumpFromSpring();
                collision.GetComponent<SpringController>().StartAnim();
            }
        }
    }

    /// <summary>
    /// Solid obstacles and enemies both start the death sequence on contact, guarded by gameOver so
    /// it starts only once.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") && !gameOver)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.obstacle, SoundManager.instance.otherSource);
            StartCoroutine("DeathCoroutine");
            gameOver = true;
        }
        if (collision.gameObject.CompareTag("Enemy") && !gameOver)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.obstacle, SoundManager.instance.other2Source);
            StartCoroutine("DeathCoroutine");
            gameOver = true;
        }
    }

    /// <summary>
    /// Holds the player frozen for 0.3 seconds, then pops it up with an impulse while its colliders
    /// are triggers, so it falls through the level as the camera drops; one second later the body
    /// is frozen again.
    /// </summary>
    IEnumerator DeathCoroutine()
    {
        SoundManager.instance.StopMusic();
        ren.sortingLayerName = "DeadPlayer";
        this.gameObject.tag = "DeadPlayer";
        playerStop = true;
        var tempEmitModule = dust_runParticle.emission;
        tempEmitModule.enabled = false;
        particleEmit = false;
        rigid.velocity = new Vector2(0, 0);
        rigid.isKinematic = true;
        Instantiate(deathAnim, transform.position, Quaternion.identity);
        // Invoke calls ShowGameOverPanel on the UI by name after 2 seconds, independently of this
        // coroutine's timing.
        ui.Invoke("ShowGameOverPanel", 2f);
        ScreenShake.Shake(0.2f, 4f);
        anim.ResetTrigger("Alive");
        anim.SetTrigger("Death");
        anim.SetBool("Dead", true);
        if (deathEvent != null)
                deathEvent();
        yield return new WaitForSeconds(0.3f);
        SoundManager.instance.PlaySingle(SoundManager.instance.death, SoundManager.instance.other2Source);
        // The upward impulse only acts on a non-kinematic body, so kinematic is switched off
        // first.
        rigid.isKinematic = false;
        rigid.AddForce(new Vector2(0, 260), ForceMode2D.Impulse);
        // As triggers, the colliders no longer rest on floors, so the body falls instead of
        // landing.
        boxColl.isTrigger = true;
        foreach (CircleCollider2D item in GetComponents<CircleCollider2D>())
        {
            item.isTrigger = true;
        }
        camMov.dropCamera = true;

        yield return new WaitForSeconds(1f);
        // After one second of falling, the body is frozen wherever it is.
        rigid.isKinematic = true;
    }

    /// <summary>
    /// Each case takes the first inactive object from its pool of five, moves it to an offset from
    /// the player and activates it; if all five are active nothing spawns, and unknown type strings
    /// do nothing.
    /// </summary>
    void SpawnParticle(string type)
    {
        switch (type)
        {
            case "circle":
                for (int i = 0; i < 5; i++)//circle
                {
                    if (!circleParticle[i].activeInHierarchy)
                    {
                        circleParticle[i].transform.position = transform.position;
                        circleParticle[i].SetActive(true);

                        break;
                    }
                }
                break;
            case "jumpL":
                for (int i = 0; i < 5; i++)//jumpL
                {
                    if (!jump_dustParticleL[i].activeInHierarchy)
                    {
                        // Offsets are world units from the player's pivot, e.g. a player at (100,
                        // 50) puts the left jump puff at (84, 48.5).
                        jump_dustParticleL[i].transform.position = new Vector2(transform.position.x - 16, transform.position.y - 1.5f);
                        jump_dustParticleL[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "jumpR":
                for (int i = 0; i < 5; i++)//jumpR
                {
                    if (!jump_dustParticleR[i].activeInHierarchy)
                    {
                        jump_dustParticleR[i].transform.position = new Vector2(transform.position.x + 16, transform.position.y - 1.5f);
                        jump_dustParticleR[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "dJumpL":
                for (int i = 0; i < 5; i++)//doubleJumpL
                {
                    if (!doubleJump_dustParticleL[i].activeInHierarchy)
                    {
                        doubleJump_dustParticleL[i].transform.position = new Vector2(transform.position.x - 9.5f, transform.position.y - 13.5f);
                        doubleJump_dustParticleL[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "dJumpR":
                for (int i = 0; i < 5; i++)//doubleJumpR
                {
                    if (!doubleJump_dustParticleR[i].activeInHierarchy)
                    {
                        doubleJump_dustParticleR[i].transform.position = new Vector2(transform.position.x + 9.5f, transform.position.y - 13.5f);
                        doubleJump_dustParticleR[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "wJumpL":
                for (int i = 0; i < 5; i++)//wallJumpL
                {
                    if (!wallJump_dustParticleL[i].activeInHierarchy)
                    {
                        wallJump_dustParticleL[i].transform.position = new Vector2(transform.position.x + 2.5f, transform.position.y - 16);
                        wallJump_dustParticleL[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "wJumpR":
                for (int i = 0; i < 5; i++)//wallJumpR
                {
                    if (!wallJump_dustParticleR[i].activeInHierarchy)
                    {
                        wallJump_dustParticleR[i].transform.position = new Vector2(transform.position.x - 2.5f, transform.position.y - 16);
                        wallJump_dustParticleR[i].SetActive(true);
                        break;
                    }
                }
                break;
            case "eJump":
                for (int i = 0; i < 5; i++)//enemy jump
                {
                    if (!enemyJump_dustParticle[i].activeInHierarchy)
                    {
                        enemyJump_dustParticle[i].transform.position = new Vector2(transform.position.x + 1f, transform.position.y - 4.5f);
                        enemyJump_dustParticle[i].SetActive(true);
                        break;
                    }
                }
                break;
            default:
                break;
        }
        
    }

    
    /// <summary>
    /// Creates five inactive copies of each of the seven jump-dust prefabs at the origin;
    /// SpawnParticle later repositions and activates them.
    /// </summary>
    void AddToLists()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject jumpObjL = Instantiate(jump_dustParticleL_prefab, new Vector2(0, 0), Quaternion.identity);
            jump_dustParticleL.Add(jumpObjL);
            jumpObjL.SetActive(false);

            GameObject jumpObjR = Instantiate(jump_dustParticleR_prefab, new Vector2(0, 0), Quaternion.identity);
            jump_dustParticleR.Add(jumpObjR);
            jumpObjR.SetActive(false);

            GameObject doubleJumpObjL = Instantiate(doubleJump_dustParticleL_prefab, new Vector2(0, 0), Quaternion.identity);
            doubleJump_dustParticleL.Add(doubleJumpObjL);
            doubleJumpObjL.SetActive(false);

            GameObject doubleJumpObjR = Instantiate(doubleJump_dustParticleR_prefab, new Vector2(0, 0), Quaternion.identity);
            doubleJump_dustParticleR.Add(doubleJumpObjR);
            doubleJumpObjR.SetActive(false);

            GameObject wallJumpObjL = Instantiate(wallJump_dustParticleL_prefab, new Vector2(0, 0), Quaternion.identity);
            wallJump_dustParticleL.Add(wallJumpObjL);
            wallJumpObjL.SetActive(false);

            GameObject wallJumpObjR = Instantiate(wallJump_dustParticleR_prefab, new Vector2(0, 0), Quaternion.identity);
            wallJump_dustParticleR.Add(wallJumpObjR);
            wallJumpObjR.SetActive(false);

            GameObject enemyJumpObj = Instantiate(enemyJump_dustParticlePrefab, new Vector2(0, 0), Quaternion.identity);
            enemyJump_dustParticle.Add(enemyJumpObj);
            enemyJumpObj.SetActive(false);
        }
        
    }

    /// <summary>
    /// Raycasts the current pointer position through all UI raycasters of the current EventSystem;
    /// any result at all counts as being over UI.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);        
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    /// <summary>
    /// Clears stopForSec one second after MovePlayerToCheckpoint starts it.
    /// </summary>
    IEnumerator StopforSecTime()
    {
        yield return new WaitForSeconds(1f);
        stopForSec = false;
    }

    /// <summary>
    /// Probes around the player with raycasts that start just outside its collider. A probe counts
    /// only if the first collider its ray hits has the Floor tag, so walls and ceilings need that
    /// tag too, and a non-Floor collider in front hides a floor behind it.
    /// </summary>
    public class GroundState
    {
        GameObject player;
        private float width;
        private float height;
        private float length;

        RaycastHit2D back_top_hit, back_cen_hit, back_dow_hit;
        RaycastHit2D bottom1_hit, bottom2_hit, bottom3_hit;
        RaycastHit2D top1_hit, top2_hit;
        RaycastHit2D front_top_hit, front_cen_hit, front_dow_hit;
        Vector2 front_top_pos, front_cen_pos, front_dow_pos;
        Vector2 back_top_pos, back_cen_pos, back_dow_pos;
        Vector2 bottom1_pos, bottom2_pos, bottom3_pos;
        Vector2 top1_pos, top2_pos;

        /// <summary>
        /// +1 for right, -1 for left; written by PlayerController.Update and used to mirror the
        /// front and back rays.
        /// </summary>
        public int faceInt = 1;

        public bool frontWallTouch;
        public bool backWallTouch;
        public bool ceilingTouch;
        public bool groundTouch;


        public GroundState(GameObject playerRef)
        {
            player = playerRef;
            // Half-size plus margins: extents (8, 10) with offset.y 1 give width 8.1 and height
            // 9.2, so side rays start 0.1 beyond the edge.
            width = player.GetComponent<Collider2D>().bounds.extents.x + 0.1f;
            height = player.GetComponent<Collider2D>().bounds.extents.y + 0.2f - player.GetComponent<Collider2D>().offset.y;
            // Base ray length: front rays use 1, back and ground rays 2, ceiling rays 0.4.
            length = 2f;
        }

        public void isFrontWall()
        {
            // By && binding tighter than ||, this is true when the lower ray hits, or the upper
            // ray hits together with the centre ray, or the upper ray hits with no ceiling
            // contact.
            if ((isFrontWallTop() && isFrontWallCenter() && isFrontWallDown()) ||
                 (isFrontWallDown() && isFrontWallCenter()) ||  (isFrontWallTop() && isFrontWallCenter()) ||
                 ( isFrontWallDown() || (isFrontWallTop()) &&!ceilingTouch) )
                frontWallTouch = true;
            
            else
                frontWallTouch = false;
        }
        public bool isFrontWallTop()
        {
            // Starts 1 unit below height above the pivot, on the facing side, and casts 1 unit
            // forward.
            front_top_pos = new Vector2(player.transform.position.x + (width * faceInt), player.transform.position.y + height - 1f);
            front_top_hit = Physics2D.Raycast(front_top_pos, Vector2.right * faceInt, length / 2);
            Debug.DrawLine(front_top_pos, new Vector2(front_top_pos.x + (length / 2) * faceInt, front_top_pos.y), Color.blue);
            if (front_top_hit.collider != null && front_top_hit.collider.gameObject.CompareTag("Floor"))
                return true;
            
            return false;               
        }
        public bool isFrontWallCenter()
        {
            front_cen_pos = new Vector2(player.transform.position.x + (width * faceInt), player.transform.position.y);
            front_cen_hit = Physics2D.Raycast(front_cen_pos, Vector2.right * faceInt, length / 2);
            Debug.DrawLine(front_cen_pos, new Vector2(front_cen_pos.x + (length / 2) * faceInt, front_cen_pos.y), Color.blue);
            if (front_cen_hit.collider != null && front_cen_hit.collider.gameObject.CompareTag("Floor"))
                return true;
           
            return false;           
        }
        public bool isFrontWallDown()
        {
            // Starts 0.2 above the bottom probe line, so a floor directly underfoot is not the
            // first thing this ray meets.
            front_dow_pos = new Vector2(player.transform.position.x + (width * faceInt), player.transform.position.y - height + 0.2f);
            front_dow_hit = Physics2D.Raycast(front_dow_pos, Vector2.right * faceInt, length / 2);
            Debug.DrawLine(front_dow_pos, new Vector2(front_dow_pos.x + (length / 2) * faceInt, front_dow_pos.y), Color.blue);
            if (front_dow_hit.collider != null && front_dow_hit.collider.gameObject.CompareTag("Floor"))
                return true;
            
            return false;            
        }

        /// <summary>
        /// Casts three rays of length 2 from the side opposite faceInt at the same heights as the
        /// front rays; any one hitting Floor sets backWallTouch.
        /// </summary>
        public void isBackWall()
        {
            back_top_pos = new Vector2(player.transform.position.x - (width * faceInt), player.transform.position.y + height - 1f);
            back_cen_pos = new Vector2(player.transform.position.x - (width * faceInt), player.transform.position.y);
            back_dow_pos = new Vector2(player.transform.position.x - (width * faceInt), player.transform.position.y - height + 0.2f);

            back_top_hit = Physics2D.Raycast(back_top_pos, -Vector2.right * faceInt, length);
            back_cen_hit = Physics2D.Raycast(back_cen_pos, -Vector2.right * faceInt, length);
            back_dow_hit = Physics2D.Raycast(back_dow_pos, -Vector2.right * faceInt, length);

            Debug.DrawLine(back_top_pos, new Vector2(back_top_pos.x - length * faceInt, back_top_pos.y), Color.yellow);
            Debug.DrawLine(back_cen_pos, new Vector2(back_cen_pos.x - length * faceInt, back_cen_pos.y), Color.yellow);
            Debug.DrawLine(back_dow_pos, new Vector2(back_dow_pos.x - length * faceInt, back_dow_pos.y), Color.yellow);
            

            if ((back_top_hit.collider != null && back_top_hit.collider.gameObject.CompareTag("Floor")) ||
                    (back_cen_hit.collider != null && back_cen_hit.collider.gameObject.CompareTag("Floor")) ||
                    (back_dow_hit.collider != null && back_dow_hit.collider.gameObject.CompareTag("Floor")))
            {
                backWallTouch = true;
            }
            else
                backWallTouch = false;
        }

        /// <summary>
        /// Casts three rays of length 2 straight down from the bottom probe line, at the centre and
        /// 0.2 inside each side margin; any one hitting Floor sets groundTouch.
        /// </summary>
        public void isGround()
        {
            bottom1_pos = new Vector2(player.transform.position.x, player.transform.position.y - height);
            bottom2_pos = new Vector2(player.transform.position.x + (width - 0.2f), player.transform.position.y - height);
            bottom3_pos = new Vector2(player.transform.position.x - (width - 0.2f), player.transform.position.y - height);

            bottom1_hit = Physics2D.Raycast(bottom1_pos, -Vector2.up, length);
            bottom2_hit = Physics2D.Raycast(bottom2_pos, -Vector2.up, length);
            bottom3_hit = Physics2D.Raycast(bottom3_pos, -Vector2.up, length);

            Debug.DrawLine(bottom1_pos, bottom1_hit.point, Color.red);
            Debug.DrawLine(bottom2_pos, bottom2_hit.point, Color.red);
            Debug.DrawLine(bottom3_pos, bottom3_hit.point, Color.red);


            if ((bottom1_hit.collider != null && bottom1_hit.collider.gameObject.CompareTag("Floor")) ||
                (bottom2_hit.collider != null && bottom2_hit.collider.gameObject.CompareTag("Floor")) ||
                (bottom3_hit.collider != null && bottom3_hit.collider.gameObject.CompareTag("Floor")))
            {
                groundTouch = true;
            }
            else
                groundTouch = false;
            
        }

        /// <summary>
        /// Casts two short upward rays of length 0.4 from 1 unit below the probe top, 0.2 inside
        /// each side margin; either hitting Floor sets ceilingTouch.
        /// </summary>
        public void isCeiling()
        {
            top1_pos = new Vector2(player.transform.position.x + (width - 0.2f), player.transform.position.y + (height - 1f));
            top2_pos = new Vector2(player.transform.position.x - (width - 0.2f), player.transform.position.y + (height - 1f));

            top1_hit = Physics2D.Raycast(top1_pos, Vector2.up, length / 5);
            top2_hit = Physics2D.Raycast(top2_pos, Vector2.up, length / 5);

            Debug.DrawLine(top1_pos, new Vector2(top1_pos.x, top1_pos.y + length / 5), Color.green);
            Debug.DrawLine(top2_pos, new Vector2(top2_pos.x, top2_pos.y + length / 5), Color.green);

            if ((top1_hit.collider != null && top1_hit.collider.gameObject.CompareTag("Floor")) ||
                (top2_hit.collider != null && top2_hit.collider.gameObject.CompareTag("Floor")))
            {
                ceilingTouch = true;
            } else
                ceilingTouch = false;

        }

    }

}
