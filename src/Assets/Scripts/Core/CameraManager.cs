/*
 * At start, picks the orthographic size from the screen aspect. Each frame, it then either eases
 * the camera vertically toward a target that has left a dead-zone rectangle, or holds the camera
 * at the position recorded in Awake. Following needs both a Target and AllowFollow; without them,
 * the camera snaps back every LateUpdate.
 */
using UnityEngine;

/// <summary>
/// Handles cameram movement while in gameplay.
/// It has a main target which it must follow after the target has moved outside of the dead zone.
/// This avoid small movements to which would make the camera not look too smooth. 
/// </summary>
public class CameraManager : SingletonBehaviour<CameraManager>
{
    public bool AllowFollow = false;
    public Camera MainCamera;
    public Transform Target { get; set; }
    public float CameraFollowSpeed;
    public Vector3 TargetOffset = Vector3.zero;
    public Vector2 DeadZoneSize;

    public bool EnableOrthoSizeSetup = false;

    [Header("16:9")]
    public float OrthoSizeFullHD;
    [Header("16:10")]
    public float OrthoSizeMonitor;
    [Header("4:3")] 
    public float OrthoSizeCRT;
    [Header("Other")]
    public float OrthoSizeOther;
    
    private RaycastHit2D[] rays = new RaycastHit2D[10];

    private Vector3 originalPos;

    public override void Awake()
    {
        base.Awake();

        originalPos = transform.position;
    }

    void Start()
    {
        if (!EnableOrthoSizeSetup)
        {
            return;
        }

        // The checks run in order, so each band only sees what earlier ones left. 16:9 (1.78)
        // passes this first check and 5:3 (1.67) lands in the next band. 16:10 (1.6) matches
        // within 0.05, which here covers 1.55 to 1.6. 3:2 (1.5) takes the fourth band, and 4:3
        // (1.33) falls through to the last.
        if (MainCamera.aspect >= 1.7f)
        {
            Debug.Log("16:9");
            MainCamera.orthographicSize = OrthoSizeFullHD;
        }
        else if (MainCamera.aspect > 1.6f)
        {
            Debug.Log("5:3");
            MainCamera.orthographicSize = OrthoSizeOther;
        }
        else if (FastApproximately(MainCamera.aspect, 1.6f, 0.05f))
        {
            Debug.Log("16:10");
            MainCamera.orthographicSize = OrthoSizeMonitor;
        }
        else if (MainCamera.aspect >= 1.5f)
        {
            Debug.Log("3:2");
            MainCamera.orthographicSize = OrthoSizeOther;
        }
        else
        {
            Debug.Log("4:3");
            MainCamera.orthographicSize = OrthoSizeCRT;
        }
    }

    private bool FastApproximately(float a, float b, float threshold)
    {
        // Compares the absolute difference with the threshold, inclusive.
        return ((a - b) < 0 ? (a - b) * -1 : (a - b)) <= threshold;
    }

    private void FollowTarget(Transform target)
    {
        var pos = MainCamera.transform.position;

        if (!NotInDeadZone(target, pos))
        {
            return;
        }

        // The Lerp fraction is CameraFollowSpeed times frame time, so each frame closes a share of
        // the gap rather than moving at a fixed speed.
        var targetedPosition = Vector3.Lerp(pos, target.position + TargetOffset, CameraFollowSpeed * Time.deltaTime);

        // X is pinned to 0 and depth is kept, so only vertical following takes effect.
        targetedPosition.x = 0;
        targetedPosition.z = pos.z;
        
        MainCamera.transform.position = targetedPosition;
    }

    //Checks if the target is outside the main camera dead zone and returns the result.
    bool NotInDeadZone(Transform target, Vector3 mainCamPos)
    {
        var position = target.position;
        // The dead zone is a DeadZoneSize rectangle centred on the camera. With size (4, 2) at the
        // origin, a target at y 1.2 lies outside it.
        if (position.x < mainCamPos.x - DeadZoneSize.x / 2)
        {
            return true;
        }

        if (position.x > mainCamPos.x + DeadZoneSize.x / 2)
        {
            return true;
        }

        if (position.y < mainCamPos.y - DeadZoneSize.y / 2)
        {
            return true;
        }

        if (position.y > mainCamPos.y + DeadZoneSize.y / 2)
        {
            return true;
        }

        return false;
    }

    void LateUpdate()
    {
        if (Target != null && AllowFollow)
        {
            FollowTarget(Target);
        }
        else
        {
            // This is the transform position recorded in Awake, reapplied on every frame that
            // following is off.
            MainCamera.transform.position = originalPos;
        }
    }
}
