/*
 * Fires one bullet from the muzzle, or from this object when no muzzle is set, at most once per
 * fireInterval seconds, and drops calls that come too soon. Each bullet gets the facing and, as
 * its origin, the object holding the parent GunInventory, or null.
 */
using UnityEngine;

public class GunController : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform muzzle;
    public float fireInterval = 0.1f;

    private float nextFireTime;

    public void Shoot(bool facingRight)
    {
        if (Time.time < nextFireTime)
        {
            return;
        }

        nextFireTime = Time.time + fireInterval;

        var origin = muzzle ? muzzle : transform;
        var bullet = Instantiate(bulletPrefab, origin.position, origin.rotation).GetComponent<Bullet>();
        bullet.facingRight = facingRight;

        var inventory = GetComponentInParent<GunInventory>();
        bullet.originEntity = inventory ? inventory.gameObject : null;
    }
}
