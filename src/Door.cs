/*
 * Slides a UI door between its starting (closed) position and an open position offset along x,
 * covering part of the gap each frame. Open and Close only change the target and reset the sound
 * flag. Update moves toward the target, and only the door with side 1 plays a swoosh on each call
 * and one slam or click near arrival.
 */
using UnityEngine;
using UnityEngine.UI;

public class Door : MonoBehaviour
{
    public RectTransform rt;
    public Vector3 openPosition;
    public Vector3 closedPosition;
    public Vector3 targetPosition;
    public bool open;

    public AudioClip slam;
    public AudioClip click;
    public AudioClip swoosh;

    public bool slammed;

    public AudioSource audioSource;

    public float side = 1f;
    public float DIV = 20f;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        rt = GetComponent<RectTransform>();
        
        targetPosition = closedPosition = rt.localPosition;
        openPosition = rt.localPosition;
        // side mirrors the open x about zero, so a door with side -1 opens the opposite way.
        openPosition.x = 3183f * side;

        open = false;

        
    }
    

    // Update is called once per frame
    void Update()
    {
        float dist = Vector2.Distance(rt.localPosition,targetPosition);
        if (dist>1f) {
            Vector3 DPos = targetPosition-rt.localPosition;
            // Each frame covers DIV times deltaTime of the remaining gap (e.g. 20 × 0.016 ≈ 32%),
            // so the door slows near the end and snaps into place once under 1 unit away.
            rt.localPosition += DPos * DIV * Time.deltaTime;
            dist = Vector2.Distance(rt.localPosition,targetPosition);
            if (dist < 1f) {
                rt.localPosition = targetPosition;
            }

            // slammed limits each Open or Close to one arrival sound: closing sounds 40 units out,
            // opening sounds 10 units out.
            if (side == 1f && !slammed) {
                if (dist < 40f && targetPosition == closedPosition) {
                    audioSource.PlayOneShot(slam,.5f);
                    slammed = true;
                }
                if (dist < 10f && targetPosition == openPosition) {
                    audioSource.PlayOneShot(click,.5f);
                    slammed = true;
                }
            }
        }
    }

    public void Open() {
        slammed = false;
        targetPosition = openPosition;
        if (side == 1f) {
            audioSource.PlayOneShot(swoosh,.5f);
        }
    }

    public void Close() {
        slammed = false;
        targetPosition = closedPosition;
        if (side == 1f) {
            audioSource.PlayOneShot(swoosh,.5f);
        }
    }
}
