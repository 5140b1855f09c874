/*
 * Moves a spawned projectile along its local x axis every physics tick, turning it slightly by a
 * random angle set for each bullet. It is removed after a time limit or on its first trigger
 * contact, where it leaves a decal, damages players and pushes crates.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float accuracy = 0;
    private float aliveTime;
    public GameObject decal;
    public float maxAliveTime = 3f;
    public float speed = 200;
    public GameObject originEntity;
    [HideInInspector] public bool facingRight = true;
    private float randomY = 0;
    public float bulletRecoil = 200f;

    private void Awake()
    {
        // Rolled once in Awake, which runs inside Instantiate, so the prefab's accuracy is used;
        // with accuracy 0 the bullet flies straight.
        randomY = Random.Range(-accuracy, accuracy);
    }

    private void FixedUpdate()
    {
        aliveTime += Time.fixedDeltaTime;

        if (facingRight)
        {
            // The step is per physics tick and not scaled by time, and the constant turn bends the
            // path into a curve.
            transform.Translate(new Vector3(speed, randomY, 0));
            transform.Rotate(0 , 0, randomY);
        }
        else
        {
            transform.Translate(new Vector3(-speed, randomY, 0));
            transform.Rotate(0, 0, randomY);
        }

        if (aliveTime > maxAliveTime)
        {
            Destroy(gameObject);
        }
    }



    void OnCollisionEnter2D(Collision2D col)
    {
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("Bullet: OnTriggerEnter2D: " + col.name);

        // Damage goes to PlayerVariables on the hit collider's parent.
        if (col.gameObject.tag == Tags.Player)
        {
            Debug.Log("PLAYER HIT");
            col.transform.parent.GetComponent<PlayerVariables>().TakeDamage();
        }

        else if (col.gameObject.tag == Tags.Crate)
        {
            Debug.Log("CRATE HIT");

            // Pushes left for bullets travelling left; the bullet is destroyed right after, so
            // this runs once.
            if (facingRight == false)
            {
                bulletRecoil = -bulletRecoil;
            }
            col.transform.GetComponent<Rigidbody2D>().AddForce(new Vector2(bulletRecoil, 0));
           
        }
        BulletCollide();
    }

    public void BulletCollide()
    {
        GameObject decalTemp = Instantiate(decal);
        decalTemp.transform.position = transform.position;

        Destroy(gameObject);
    }
}
