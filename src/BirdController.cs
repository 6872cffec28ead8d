/*
 * Player bird: it starts frozen until the first tap, then each tap resets its velocity and pushes
 * it up, and any collision ends the run through GCScript.
 */
using UnityEngine;

public class BirdController : MonoBehaviour
{
    private static bool isDead = false;
    /// <summary>
    /// Static so GCScript and the scrolling backgrounds can read whether play has begun; it is
    /// cleared again on death.
    /// </summary>
    public static bool isFly;

    private Rigidbody2D rb2d;
    private Animator anim;

    //objects
    public GameObject Bird;
    public float goUp = 200f;
    public GameObject TapImage;
    //bird sprites, one a level
    public Sprite[] sp;

    // Use this for initialization
    void Start()
    {
        isDead = false;
        isFly = false;

        rb2d = Bird.GetComponent<Rigidbody2D>();
        anim = Bird.GetComponent<Animator>();
        Bird.GetComponent<SpriteRenderer>().sprite = sp[LvlMgmt.spriteCount];

        if (!isFly)
        {
            anim.enabled = false;
            rb2d.isKinematic = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        rb2d.velocity = Vector2.zero;
        isDead = true;
        isFly = false;
        anim.SetTrigger("Die");

        GCScript.gcs.BirdDied();
    }

    private void OnMouseDown()
    {
        TapImage.SetActive(false);

        // The 0.02 growth is undone in OnMouseUp, which gives a press effect.
        transform.localScale += new Vector3(0.02f, 0.02f, 0.02f);

        if (!GCScript.gcs.isGameOver)
        {
            isFly = true;
            anim.enabled = true;
            rb2d.isKinematic = false;
        }

        if (!isDead)
        {
            // Zeroing velocity first gives every flap the same lift, goUp, whatever the fall
            // speed.
            rb2d.velocity = Vector2.zero;
            rb2d.AddForce(new Vector2(0f, goUp));
            anim.SetTrigger("Flap");
            GCScript.gcs.As.PlayOneShot(GCScript.gcs.sounds[2]);
        }
    }

    private void OnMouseUp()
    {
        transform.localScale -= new Vector3(0.02f, 0.02f, 0.02f);
    }
}
