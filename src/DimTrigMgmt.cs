/*
 * Gem pickup: when the bird enters it, one gem is credited and the sprite fades out with its
 * collider off, then the collider is turned back on; once the game is over, the same script blinks
 * the retry text instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class DimTrigMgmt : MonoBehaviour
{
    private SpriteRenderer dimond;
    private GameObject Btn;
    private float minimun = 0;
    private float speed = 5.0f;
    private bool faded = false;
    private float threshold = 1e-45f;
    
    private void Awake()
    {
        // GCScript.gcs must already be set when this runs.
        Btn = GCScript.gcs.Btn;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<BirdController>() != null && col.name == "Bird")
        {
            dimond = GetComponent<SpriteRenderer>();
            this.faded = true;
            GCScript.gcs.setDimond();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // At 60 frames per second step is about 0.083, so alpha drops by that share of what
        // remains each frame.
        float step = speed * Time.deltaTime;

        if (faded && !GCScript.gcs.isGameOver)
        {
            dimond.GetComponent<Collider2D>().enabled = false;
            dimond.color = new Color(1,1,1,Mathf.Lerp(dimond.color.a, minimun,step));
            if (Mathf.Abs(minimun - dimond.color.a) <= threshold)
            {
                faded = false;
                gameObject.GetComponent<Collider2D>().enabled = true;
            }
        }
        else if(GCScript.gcs.isGameOver)
        {
            Transform BtnTrans = Btn.transform.GetChild(0);
            Text TryAgain = BtnTrans.GetComponent<Text>();
            // Keep the UI text white and let its alpha ping-pong so it blinks
            TryAgain.color = new Color(1f, 1f, 1f, Mathf.PingPong(Time.time, 1));
        }
    }
}
