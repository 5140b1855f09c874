/*
 * Makes the camera smoothly follow the object named Player with a look-ahead offset, and gives
 * other code three effects: a freeze of game time, a timed random shake and a one-off nudge. Sleep
 * sets timeScale to zero, and Update restores it using real time, since scaled time stops while
 * frozen.
 */
using UnityEngine;
using System.Collections;

public class CameraConrol : MonoBehaviour
{
	float realTimeSincePaused;

	[Range(0, .3f)]
	public float smoothDampTime = .2f;

	float currentPauseDuration = 0.0f;
	Vector3 _smoothDampVelocity;

	float shakeAmount = 0;

	Vector3 cameraOffset;

	GameObject player;
	void Awake()
	{
		player = GameObject.Find ("Player");
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()	{
		updateCameraPosition();
	}

	void updateCameraPosition ()
	{
		// The target sits 4 units ahead in the direction the player's x scale faces and 2 units
		// up; z is forced to -10 after smoothing.
		float dir = player.transform.localScale.x >= 0 ? 4 : -4;
		cameraOffset = new Vector3 (dir, 2, 0);
		var pos = Vector3.SmoothDamp(transform.position, player.transform.position + cameraOffset, ref _smoothDampVelocity, smoothDampTime);
		transform.position = new Vector3(pos.x, pos.y, -10);

		if (shakeAmount > 0) {

			// The offset is uniform in [-amount, amount] and is added to both x and y, so the
			// jitter runs along a diagonal.
			float quakeAmount = Random.value*shakeAmount*2 - shakeAmount;
			quakeAmount = Random.Range (0,100) < 50 ? quakeAmount : -quakeAmount;
			Vector3 pp = transform.position;
			pp.x+=quakeAmount;
			pp.y+=quakeAmount;
			transform.position = pp;
		}
	}


	void Update()
	{
		if (Time.timeScale == 0 && Time.realtimeSinceStartup - realTimeSincePaused > currentPauseDuration)
			Time.timeScale = 1.0f;
	}


	public void Sleep(float duration)
	{
		currentPauseDuration = duration;
		realTimeSincePaused = Time.realtimeSinceStartup;
		Time.timeScale = 0;

	}
	
	public void ScreenShake(float amount, float duration){
		shakeAmount = amount;
		StartCoroutine (shakeIt(duration));
	}
	
	public void CameraRecoil(bool right){
		float xOffset = right ? -0.2f : 0.2f;
		transform.position = transform.position + new Vector3(xOffset, 0, 0);
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a Sleep lengthens a running shake. If shakes overlap,
	/// the first timer to finish stops all shaking.
	/// </summary>
	public IEnumerator shakeIt(float duration){
		yield return new WaitForSeconds (duration);
		shakeAmount = 0;
	}
}
