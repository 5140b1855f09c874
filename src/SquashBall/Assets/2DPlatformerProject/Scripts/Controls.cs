/*
 * Drives a 2D platformer character. Update samples buttons and the ground check each frame.
 * FixedUpdate turns the latched jump and shooting flags into forces, animator values, facing flips
 * and shots from the selected gun.
 */
using UnityEngine;
using UnityEngine.UI;

public class Controls : MonoBehaviour
{
	Animator animator;

	Transform groundCheck;

	[HideInInspector] public bool facingRight = true;
	public bool grounded = false;
	public float jumpForce = 200f;
	bool jump = false;

	public float maxSpeed = 5f;
	public float speed = 300f;
	public float speedDamping = 5f;

	float oldY;

	AudioSource jumpAudio;
	GunInventory gunInventory;
	bool shooting;

	void Awake()
	{
		groundCheck = transform.Find("groundCheck");

		animator = GetComponent<Animator>();
		jumpAudio = GetComponent<AudioSource>();

		gunInventory = GetComponent<GunInventory> ();
	}

	void Update()
	{
		// The character counts as grounded when the line from its position to the groundCheck
		// child hits something on the Ground layer.
		grounded = Physics2D.Linecast(transform.position, groundCheck.position, 1 << LayerMask.NameToLayer(Layers.Ground));
		
		
		if (Input.GetButtonDown("Jump") && grounded)
		{
			// Latched because button-down events are per frame; FixedUpdate consumes and clears
			// it.
			jump = true;
		}
		
	    if (Input.GetButton ("Fire1"))
		{
			shooting = true;
		}
		else
		{
			shooting = false;
		}

	    if (Input.GetButtonDown("PreviousGun"))
	    {
	        gunInventory.PreviousGun();
	    }
	    if (Input.GetButtonDown("NextGun"))
	    {
	        gunInventory.NextGun();
	    }

	    if (Input.GetKeyDown(KeyCode.R))
	    {
	        Application.LoadLevel(0);
	    }
	}

	void FixedUpdate()
	{
		float h = Input.GetAxis("Horizontal");

		animator.SetFloat("Speed", Mathf.Abs(h));
		animator.SetFloat("VerticalSpeed", GetComponent<Rigidbody2D>().velocity.y);

		// The product stays below maxSpeed when steering against the motion or below top speed:
		// with maxSpeed 5, h 1 and velocity 5 adds nothing, while h -1 still brakes.
		if(h * GetComponent<Rigidbody2D>().velocity.x < maxSpeed)
			GetComponent<Rigidbody2D>().AddForce(Vector2.right * h * speed);

		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > maxSpeed)
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x) * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);

		// Facing is frozen while firing, so shots keep going the way the character faced when
		// firing began.
		if (h > 0 && !facingRight && !shooting)
		{
			Flip();
		}
		else if (h < 0 && facingRight && !shooting)
		{
			Flip();
		}
		
		
		if(jump)
		{
			jumpAudio.Play();
			animator.SetTrigger("Jump");
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpForce));
			jump = false;
		}
		
		if (shooting)
		{
		    gunInventory.GetSelectedGun().GetComponent<GunController>().Shoot(facingRight);
		}
	}

	void Flip()
	{
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
		
		theScale = gunInventory.GetSelectedGun().transform.localScale;
        theScale.x *= -1;
        gunInventory.GetSelectedGun().transform.localScale = theScale;
	}
}
