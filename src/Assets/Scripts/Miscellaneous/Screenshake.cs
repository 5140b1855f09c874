using UnityEngine;

public class Screenshake : SingletonBehaviour<Screenshake>
{
    private float shakeDuration;
    private float shakeElapsed;
    private float shakeMagnitude;

    private void LateUpdate()
    {
        Vector3 pos = transform.position;

        if (shakeElapsed < shakeDuration)
        {
            float updatedX = pos.x + Random.Range(-1f, 1f) * shakeMagnitude;
            float updatedY = pos.y + Random.Range(-1f, 1f) * shakeMagnitude;
            transform.position = new Vector3(updatedX, updatedY, pos.z);
        }

        shakeElapsed += Time.deltaTime;
    }

    public void ScreenShake(float duration, float magnitude)
    {
        shakeDuration = duration;
        shakeMagnitude = magnitude;
        shakeElapsed = 0.0f;
    }
}
