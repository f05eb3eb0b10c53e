/*
 * Flickers a UI Image between an off color and four lit shades at random intervals of 0.5 to 2
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blink : MonoBehaviour
{
    float MIN_TIME = .5f;
    float MAX_TIME = 2f;

    public Color OffColor;
    public Color DimColor;
    public Color MidColor;
    public Color BrightColor;
    public Color OnColor;

    Image img;

    float counter;
    bool off;

    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        // Starting at zero makes the first Update pick a color right away.
        counter = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        counter -= Time.deltaTime;
        if (counter < 0f) {
            counter = Random.Range( MIN_TIME,MAX_TIME);
            float r = Random.Range(0,100);
            // A lit shade is always followed by OffColor on the next tick. From off, r (an int
            // from 0 to 99) below 60 stays off, and each further 10 points picks a brighter shade,
            // e.g. r = 85 picks BrightColor.
            if (r < 60f || !off) {
                img.color = OffColor;
                off = true;
            } else {
                if (r < 70f) {
                    img.color = DimColor;
                    off = false;
                } else {
                    if (r < 80f) {
                        img.color = MidColor;
                        off = false;
                    } else {
                        if (r < 90f) {
                            img.color = BrightColor;
                            off = false;
                        } else {
                            img.color = OnColor;
                            off = false;
                        }
                        
                    }
                }
            }
        }
    }
}
