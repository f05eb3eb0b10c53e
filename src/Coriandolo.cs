/*
 * Animates one confetti piece. After a random delay of up to 4 seconds it appears in a random
 * palette color, starts downward, sways sideways while its width flickers, and destroys itself
 * below the canvas's bottom edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coriandolo : MonoBehaviour
{
    public Rigidbody2D rb;
    public RectTransform rt;
    public Image img;
    public float counter;
    float osc;
    float delay;

    void Start() {
        rt = gameObject.GetComponent<RectTransform>();
        rb = gameObject.GetComponent<Rigidbody2D>();
        img = gameObject.GetComponent<Image>();
        
        // GameState.Init must have filled colors before this runs.
        Color c = GameState.colors[Random.Range(0,GameState.colors.Length)];
        img.color = c;

        rb.AddTorque(Random.Range(-300,300));

        osc = Random.Range(0f,Mathf.PI);

        delay = Random.Range(0f,4f);

        img.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (delay<0f) {
            img.enabled = true;
            osc += Time.deltaTime*2f;
            float v = Mathf.Sin(osc);
            Vector2 vel = rb.velocity;
            // Only x is overwritten, so the downward velocity set when the delay ended is kept;
            // sin(osc) gives a sway of plus or minus 100.
            vel.x = v * 100f;
            rb.velocity = vel;

            counter += Time.deltaTime*10f;
            v = Mathf.Sin(counter);
            // Width swings between 0.1 and 1 as sin(counter) goes from -1 to 1, with counter
            // advancing 10 radians per second.
            float x = GameState.map(v,-1f,1f,.1f,1f);

            rt.localScale = new Vector3(x,1f,1f);

            // Half of HEIGHT below the origin is treated as the bottom edge.
            if (rt.localPosition.y < -GameState.HEIGHT/2f) {

                Destroy(gameObject);
            }
        } else {
            delay -= Time.deltaTime;
            rb.velocity = Vector3.zero;
            if (delay<0f) {

                rb.velocity = new Vector3(0f,-100f,0f);
            }
        }

    }
}
