/*
 * Counts down a fuse each frame, and once it runs out it spawns an explosion effect, hits
 * everything inside a circle around the bomb, then removes the bomb. Inside the circle, matching
 * tiles are destroyed, players are knocked back, and snakes and spiders take damage.
 */
using PartaGames.Injection;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public enum BombState
    {
        FUSE,
        EXPLODED
    }

    public float fuseTime = 3f;
    public float radius = 2f;

    BombState state;
    float stateTime;

    [GetComponent] private Animator animator;

    
    public GameObject explosionPrefab;

    private void Awake()
    {
        this.Inject();
    }

    void Start () {
	    			
	}
	
	void Update () {
	    stateTime += Time.deltaTime;
	    // The comparison is strict, so with fuseTime 3 the blast fires on the first frame whose
	    // summed time is past 3 seconds; the FUSE check limits it to one blast.
	    if (state == BombState.FUSE && stateTime > fuseTime)
	    {
            // blow up =D
	        state = BombState.EXPLODED;
	        stateTime = 0;

	        Instantiate(explosionPrefab, transform.position, Quaternion.identity);

	        var objs = Physics2D.OverlapCircleAll(transform.position, radius);
	        foreach (var o in objs)
	        {
	            var tile = o.GetComponent<Tile>();
	            if (tile != null)
	            {
	                // Only tiles whose TileType is '1' are removed; any other tile is skipped and
	                // is not checked for players or creatures.
	                if(tile.TileType == '1')
                        Destroy(tile.gameObject);
	            }else{
                    // players, snakes etc
	                var p = o.GetComponent<PlayerLogic>();
	                if (p != null)
	                {
	                    // The knockback vector runs from the bomb to the player, pointing away
	                    // from the blast.
	                    p.TakeDamage(p.transform.position - transform.position, 5, true, false);
	                }
	                else
	                {
	                    var snake = o.GetComponent<Snake>();
	                    if (snake != null )
	                    {
	                        snake.TakeDamage();
	                    }
                        var spider = o.GetComponent<Spider>();
                        if (spider != null )
                        {
                            spider.TakeDamage();
                        }
	                }

                    
	            }
	        }

	        Destroy(gameObject);
	    }
	}
}
