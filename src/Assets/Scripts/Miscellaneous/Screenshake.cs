/*
 * Jitters this object's x and y around a stored rest position for a set time, then snaps back.
 * ScreenShake arms a shake and LateUpdate plays it out frame by frame.
 */
using UnityEngine;

public class Screenshake : SingletonBehaviour<Screenshake>
{
    private float shakeDuration;
    private float shakeElapsed;
    private float shakeMagnitude;
    private Vector3 restPosition;

    private void LateUpdate()
    {
        Vector3 pos = transform.position;

        // Each frame picks a fresh offset of up to shakeMagnitude on each axis; for example,
        // magnitude 0.3 gives x within restPosition.x ± 0.3.
        if (shakeElapsed < shakeDuration)
        {
            float updatedX = restPosition.x + Random.Range(-1f, 1f) * shakeMagnitude;
            float updatedY = restPosition.y + Random.Range(-1f, 1f) * shakeMagnitude;
            transform.position = new Vector3(updatedX, updatedY, pos.z);
        }
        else if (shakeDuration > 0f)
        {
            transform.position = restPosition;
            shakeDuration = 0f;
        }

        shakeElapsed += Time.deltaTime;
    }

    public void ScreenShake(float duration, float magnitude)
    {
        // The rest position is captured only when no shake is running, so restarting mid-shake
        // does not store a displaced position.
        if (shakeElapsed >= shakeDuration)
            restPosition = transform.position;
        shakeDuration = duration;
        shakeMagnitude = magnitude;
        shakeElapsed = 0.0f;
    }
}
