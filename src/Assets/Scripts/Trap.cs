/*
 * Runs a three-state trap. While untriggered, each frame it casts through the linked RaycastTarget
 * and switches to attack when the hit object's layer is in triggerMask. The next Update starts a
 * coroutine that waits projectileDelaySeconds, spawns a projectile under the trap and throws it
 * forward, then marks the trap triggered. SetAttack and SetAlive only act from the untriggered
 * state, so it fires once until SetUntriggered resets it. At start the trap flips its x scale if
 * an obstacle lies within one unit ahead of the shoot point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap : MonoBehaviour
{
    public LayerMask obstacleMask;
    public float projectileDelaySeconds;
    public float projectileForce;
    public GameObject projectilePrefab;
    public Transform projectileShootPosition;
    public RaycastTarget raycast;
    [SerializeField]
    TrapState state;
    float stateTime;
    public LayerMask triggerMask;

    private void Awake()
    {
        SetUntriggered();
    }

    private void Start()
    {
        Debug.DrawRay(projectileShootPosition.position, projectileShootPosition.transform.right, Color.blue, 100);
        var casted = Physics2D.Raycast(projectileShootPosition.position, projectileShootPosition.transform.right, 1f, obstacleMask);
        if (casted)
        {
            Debug.Log("turn because " + casted.transform.name, casted.transform);
            Vector3 ls = transform.localScale;
            ls.x *= -1f;
            transform.localScale = ls;
        }
    }

    void Update()
    {
        stateTime += Time.deltaTime;

        // The ray uses obstacleMask, so a target must be in that mask to be hit. triggerMask then
        // keeps it only if its layer bit is already set, which makes the OR leave the mask
        // unchanged.
        var casted = raycast.Raycast2D(obstacleMask);
        if (state == TrapState.ATTACK)
        {
            StartCoroutine(ShootProjectile());
            SetTriggered(); //prevent multiple attack coroutines
        }
        else if (casted && triggerMask == (triggerMask | (1 << casted.transform.gameObject.layer)))
        {
            SetAttack();
        }
    }

    IEnumerator ShootProjectile()
    {        
        yield return new WaitForSeconds(projectileDelaySeconds);
        
        var projectile = Instantiate(projectilePrefab, projectileShootPosition.position, Quaternion.identity, transform);
        projectile.GetComponent<PickUpable>().SetOriginalParent(transform);
        // Throw direction follows the x scale sign that Start may flip, so a flipped trap throws
        // the other way.
        projectile.GetComponent<PickUpable>().Throw(transform.right * Mathf.Sign(transform.localScale.x) * projectileForce);
        yield return null;
    }

    public enum TrapState
    {
        UNTRIGGERED,
        ATTACK,
        TRIGGERED
    }

    public void SetUntriggered()
    {
        state = TrapState.UNTRIGGERED;
        stateTime = 0f;
    }

    public void SetAttack()
    {        
        if (state != TrapState.UNTRIGGERED) return;
        state = TrapState.ATTACK;
        stateTime = 0f;
    }

    public void SetTriggered()
    {
        state = TrapState.TRIGGERED;
    }

    public void SetAlive()
    {
        SetAttack();
    }
}
