/*
 * Moves an enemy barrel left or right, reversing when Check reports a wall or floor, and casts two
 * downward rays each frame to set touchFloor. It freezes and restores its vertical motion through
 * the UI pause events. Check("PLAYER") kills it: the player bounces off and the barrel is
 * destroyed half a second later.
 */
using UnityEngine;

public class barrelController : MonoBehaviour 
{
	public bool faceRight;
	public bool touchWall;
	public float setRunSpeed;
	public float raycastsLenght;

	private float tempVelocityY;
	/// <summary>
	/// Direction sign used in the velocity: -1 moves left, 1 moves right.
	/// </summary>
	private int faceInt = -1;
	private float runSpeed;
	private Rigidbody2D rigid;
	private Animator anim;
	private RaycastHit2D leftDownHit, rightDownHit;
	private Vector2 leftDown,rightDown;

	private PlayerController playerController;
	private UI ui;

	private CircleCollider2D circleColl;
	private BoxCollider2D boxColl;

	public bool touchFloor = true;

	private void Awake()
	{
		rigid = GetComponent<Rigidbody2D>();
		anim = GetComponent<Animator>();
		playerController = FindObjectOfType<PlayerController>();
		circleColl = GetComponent<CircleCollider2D>();
		boxColl = GetComponent<BoxCollider2D>();
		ui = FindObjectOfType<UI>();
	}

	private void Start()
	{
		runSpeed = setRunSpeed;

		ui.pauseONEvent += ChangeGravityLow;
		ui.pauseOFFEvent += ChangeGravityHigh;
	}

	private void Update()
	{
		MoveLeftAndRight();
		Raycasts();
	}

	private void Raycasts()
	{
		// Ray origins sit 4 units to either side and 6 units below the pivot. touchFloor is true
		// only when both rays hit a Floor-tagged collider.
		leftDown = new Vector2(transform.position.x-4,transform.position.y-6);
		rightDown = new Vector2(transform.position.x+4,transform.position.y-6);

		leftDownHit = Physics2D.Raycast(leftDown,Vector2.down,raycastsLenght);
		rightDownHit = Physics2D.Raycast(rightDown,Vector2.down,raycastsLenght);


		Debug.DrawLine(leftDown,new Vector2(leftDown.x,leftDown.y-raycastsLenght),Color.blue);
		Debug.DrawLine(rightDown,new Vector2(rightDown.x,rightDown.y-raycastsLenght),Color.blue);


		if(leftDownHit.collider != null && leftDownHit.collider.CompareTag("Floor")
			&& rightDownHit.collider != null && rightDownHit.collider.CompareTag("Floor"))
		{
			touchFloor = true;
		}
		else
		{
			touchFloor = false;
		}


	}
		
	private void MoveLeftAndRight()
	{
		if(touchWall)
		{
			faceRight = !faceRight;
			touchWall = false;
		}

		// Horizontal speed is the product of speed, direction and the player's pauseInt; runSpeed
		// 10, faceInt -1 and pauseInt 1 give -10, and pauseInt 0 gives 0. faceInt is updated after
		// this line, so a flip takes effect on the next frame.
		rigid.velocity = new Vector2(runSpeed * faceInt * playerController.pauseInt, rigid.velocity.y);



		if(faceRight)
		{
			transform.localScale = new Vector2(-1,1);
			faceInt = 1;
		}
		else
		{
			transform.localScale = new Vector2(1,1);
			faceInt = -1;
		}


	}

	public void Check(string TYPE)
	{
		// Both WALL and FLOOR set touchWall, so either one reverses direction on the next Update.
		if(TYPE == "WALL")
		{
			touchWall = true;
		}

		if(TYPE == "FLOOR")
		{
			touchWall = true;
		}

		if(TYPE == "PLAYER")
		{
			// Both colliders become triggers and gravity is zeroed, so the barrel hangs in place
			// while Die plays for 0.5 s before it is destroyed; a resume no longer restores gravity.
			circleColl.isTrigger = true;
			boxColl.isTrigger = true;

			rigid.gravityScale = 0;
			ui.pauseOFFEvent -= ChangeGravityHigh;

			anim.SetTrigger("Die");

			this.gameObject.tag = "EnemyDied";

			runSpeed = 0;

			playerController.JumpFromEnemy();

			Invoke("Destroy",0.5f);
		}
	}

	private void Destroy()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Vertical speed is stored so ChangeGravityHigh can restore it along with a gravity scale of
	/// 20.
	/// </summary>
	private void ChangeGravityLow()
	{
		rigid.gravityScale = 0;

		tempVelocityY = rigid.velocity.y;

		rigid.velocity = new Vector2(0,0);
	}

	private void ChangeGravityHigh()
	{
		rigid.gravityScale = 20;
		rigid.velocity = new Vector2(rigid.velocity.x,tempVelocityY);
	}

	/// <summary>
	/// Unsubscribes so the UI's events do not call into a destroyed barrel.
	/// </summary>
	private void OnDestroy()
	{
		ui.pauseONEvent -= ChangeGravityLow;
		ui.pauseOFFEvent -= ChangeGravityHigh;
	}


}
