using UnityEngine;

public class Spikes : MonoBehaviour
{
    public Vector2 deadlyVelocity;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            var sc = collision.GetComponent<Prime31.CharacterController2D>();
            print(sc.velocity.y);
            if (Mathf.Abs(sc.velocity.y) > deadlyVelocity.y)
            {
                collision.GetComponent<PlayerLogic>().SetDead();
            }
        }
    }
}
