using UnityEngine;

/* Attach this script to any game-object you want to loop only infront of the camera. */

public class loopnbg : MonoBehaviour
{
    private BoxCollider2D bx2d;
    private float len;
    //background or ground sprites, picked by the level chosen in LvlMgmt
    public Sprite[] sp;
    public bool isGround;

    // Use this for initialization
    void Start ()
    {
        bx2d = GetComponent<BoxCollider2D>();
        len = bx2d.size.x;
        GetComponent<SpriteRenderer>().sprite = sp[isGround ? LvlMgmt.grndCount : LvlMgmt.bgCount];
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Moves left at GCScript's scrollspeed while the bird flies, carrying the pipes and gems on it.
        if (BirdController.isFly)
        {
            transform.position += new Vector3(GCScript.gcs.scrollspeed * Time.deltaTime, 0, 0);
        }
		// Past one collider width left of the origin, the object jumps 2*len right. With len 20, x
		// = -20.1 becomes 19.9, which suits two copies placed end to end.
		if(transform.position.x < -len)
        {
            loopBg();
        }
	}

    void loopBg()
    {
        Vector2 repos = new Vector2(len*2f,0);
        transform.position = (Vector2)transform.position + repos;
    }
}
