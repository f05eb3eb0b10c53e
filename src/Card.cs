/*
 * Drives one swipeable decision card. It fills its UI from a CardData or from election results,
 * then runs a string state machine in Update. Mouse drags and held arrow keys move it sideways and
 * send a preview value to GameState.main. Going past DELTA_CONFIRM calls NoAction or YesAction,
 * while stopping short sets "undo" and eases the card back to restPoint. Enter, Fall and Ascend
 * start timed tweens: entering ends in "waiting" with CardLanded, and falling and ascending
 * destroy the object. Init or InitElection must run before Enter or Update moves the card, since
 * they cache the RectTransform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public CardData data;
    /// <summary>
    /// Resting local position: the entry tween ends here, undo returns here, and each frame's y is
    /// offset from its y.
    /// </summary>
    public Vector2 restPoint;
    public float ENTER_TIME = 1f;
    public float FALL_TIME = 2f;
    public float FALL_Y = -2000f;
    /// <summary>
    /// Local x distance from center past which a release or a held key confirms a choice; it also
    /// sets the span mapped to preview values -1 to 1.
    /// </summary>
    public float DELTA_CONFIRM = 50f;
    public float UNDO_SPEED = 10f;
    public int MAX_ICONS = 5;
    /// <summary>
    /// Speed added per frame, not per second, while an arrow key is held; with these defaults,
    /// reaching MAX_SPEED takes 5000 frames.
    /// </summary>
    public float acc =.1f;
    public float MAX_SPEED = 500f;
    /// <summary>
    /// Seconds the card must stay pinned at plus or minus DELTA_CONFIRM under key control before
    /// the choice fires.
    /// </summary>
    float CONFIRM_TIME = .1f;

    RectTransform rectTransform;
    Text textField;
    Text characterField;
    Image character;

    /// <summary>
    /// This class sets it to "entering", "waiting", "dragging", "key", "undo", "idle", "falling" or
    /// "ascending". Checks compare these strings in several places, so a new state name must be
    /// added to each exclusion list.
    /// </summary>
    public string state;

    Vector2 startPoint;
    float startRotation;
    float endRotation;
    /// <summary>
    /// Seconds left in the current Enter, Fall or Ascend tween; Update advances tweens only while
    /// this is positive.
    /// </summary>
    float tweenTime;

    /// <summary>
    /// +1 or -1 for the side of center the card's local x is on; a change calls UnPreview before
    /// the next Preview.
    /// </summary>
    public float side;
    float prevSide;

    public bool dragging;

    public float speed;
    /// <summary>
    /// Last arrow direction: 1 right, -1 left, 0 none.
    /// </summary>
    public float prevDir;
    public float confirmCounter;

    public void Init(CardData cd) {
        data = cd;

        rectTransform = gameObject.GetComponent<RectTransform>();
        textField = gameObject.transform.Find("textField").GetComponent<Text>();
        characterField = gameObject.transform.Find("characterField").GetComponent<Text>();
        character = gameObject.transform.Find("character").GetComponent<Image>();

        textField.text = cd.text;
        // cd.character must be a key of characterLabels, since a missing entry gives null before
        // ToUpper.
        string charName = GameState.characterLabels[cd.character] as string;
        characterField.text = charName.ToUpper();

        // Voter-change widgets start hidden until VisualizeVoterChange shows them.
        gameObject.transform.Find("iconA").GetComponent<Image>().enabled = false;
        gameObject.transform.Find("arrow").GetComponent<Image>().enabled = false;
        gameObject.transform.Find("iconB").GetComponent<Image>().enabled = false;
        gameObject.transform.Find("voterLabel").GetComponent<Text>().enabled = false;

        // A congress of exactly 0 hides the bar. Otherwise the value, clamped to 0 through
        // CONGRESS_MAX, names the sprite, e.g. 3 looks up "congressIcon3". LoadIcons loads only
        // whole values, so 2.5 finds no sprite.
        if (cd.congress == 0f) {
            gameObject.transform.Find("congressBg").GetComponent<Image>().enabled = false;
            gameObject.transform.Find("congressFg").GetComponent<Image>().enabled = false;
        } else {
            gameObject.transform.Find("congressBg").GetComponent<Image>().enabled = true;
            gameObject.transform.Find("congressFg").GetComponent<Image>().enabled = true;
            
            float val = Mathf.Clamp(cd.congress, 0f, GameState.main.CONGRESS_MAX);
            gameObject.transform.Find("congressFg").GetComponent<Image>().sprite = GameState.icons["congressIcon" + val ]  as Sprite;
        }
        
        character.sprite = GameState.characterImages[cd.character] as Sprite;

    }

    /// <summary>
    /// Builds a result card: votes over maxVoters fills the pie (e.g. 30 of 120 gives 0.25), and
    /// halfTerm 0, 1 or 2 picks the subtitle.
    /// </summary>
    public void InitElection(float halfTerm, float votes, float maxVoters, float prevCongress, float newCongress) {

        rectTransform = gameObject.GetComponent<RectTransform>();
        textField = gameObject.transform.Find("textField").GetComponent<Text>();
        Text subTitleField = gameObject.transform.Find("subTitleField").GetComponent<Text>();
                
        gameObject.transform.Find("pieDem").GetComponent<Image>().fillAmount = GameState.map(votes,0f,maxVoters,0f,1f);

        if (halfTerm == 0f) {
            subTitleField.text = GameState.first_midterm;
        }
        if (halfTerm == 1f) {
            subTitleField.text = GameState.second_term;
        }
        if (halfTerm == 2f) {
            subTitleField.text = GameState.second_midterm;
        }

        // Midterms (halfTerm 0 or 2) compare only seat counts. The term election (1) first checks
        // whether newCongress fell below half of CONGRESS_MAX, which gives term_lost whatever the
        // seat change.
        if (halfTerm == 0f || halfTerm == 2f) { // midterm 50% lower
            if (prevCongress > newCongress) {
                textField.text = GameState.midterm_loss;

            }
            if (prevCongress == newCongress) {
                textField.text = GameState.midterm_same;

            }
            if (prevCongress < newCongress) {
                textField.text = GameState.midterm_gain;
            }
        } else { // lost election! 0-25
        
            if (newCongress < GameState.main.CONGRESS_MAX/2f) {
                textField.text = GameState.term_lost;
            } else {
                if (newCongress < prevCongress) {
                    textField.text = GameState.term_loss;
                } else {
                    if (prevCongress == newCongress) {
                        textField.text = GameState.term_same;
                    } else {                    
                        if (newCongress > prevCongress) {
                            textField.text = GameState.term_gain;
                        }
                    }
                }
            }
        }
        // Both values are used as sprite keys without clamping, so they must be whole numbers from
        // 0 to CONGRESS_MAX to find a sprite.
        gameObject.transform.Find("controlBefore").GetComponent<Image>().sprite = GameState.icons["congressIcon" + prevCongress]  as Sprite;
        gameObject.transform.Find("controlAfter").GetComponent<Image>().sprite = GameState.icons["congressIcon" + newCongress]  as Sprite;

    }


    /// <summary>
    /// from and to are keys into GameState.icons; this shows the pair, the arrow and the label that
    /// Init hid.
    /// </summary>
    public void VisualizeVoterChange(string from, string to) {
        gameObject.transform.Find("iconA").GetComponent<Image>().sprite = GameState.icons[from] as Sprite;
        gameObject.transform.Find("iconB").GetComponent<Image>().sprite = GameState.icons[to] as Sprite;
        gameObject.transform.Find("iconA").GetComponent<Image>().enabled = true;
        gameObject.transform.Find("arrow").GetComponent<Image>().enabled = true;
        gameObject.transform.Find("iconB").GetComponent<Image>().enabled = true;
        gameObject.transform.Find("voterLabel").GetComponent<Text>().enabled = true;
    }

    /// <summary>
    /// Tweens the card from wherever it sits to restPoint. It starts at a random tilt from -30 to
    /// 29 degrees, since the int Random.Range excludes its maximum, and straightens to 0.
    /// </summary>
    public void Enter() {
        state = "entering";
        tweenTime = ENTER_TIME;

        startPoint = rectTransform.localPosition;

        startRotation = Random.Range(-30,30);
        endRotation = 0f;
    }

    // https://docs.unity3d.com/ScriptReference/EventSystems.IDragHandler.OnDrag.html

    public void OnBeginDrag(PointerEventData eventData) {
        // Marks the drag for Update, which skips keyboard control while the state is "dragging".
        dragging = true;
        GameState.cursorState = "dragging";
    }

    public void OnDrag(PointerEventData eventData) {
        // Runs on every drag event, even while a tween blocks movement.
        GameState.main.CursorEnd();
        // Drags are ignored during the three tween states; any other state becomes "dragging".
        if (state != "falling" && state != "entering" && state != "ascending") {
            // Only x follows the pointer; Update overwrites y each frame from restPoint.
            Vector2 position = transform.position;

            position.x += eventData.delta.x;
            side = ( rectTransform.localPosition.x > 0f ) ? 1 : -1;

            // just for rotation
            transform.position = position;
 
            state = "dragging";

            // Scales local x so that plus or minus DELTA_CONFIRM maps to plus or minus 1, e.g. x
            // 25 with DELTA_CONFIRM 50 gives 0.5. It is not clamped, so x 100 gives 2.
            float v = map(rectTransform.localPosition.x,-DELTA_CONFIRM,DELTA_CONFIRM,-1f,1f);

            if (prevSide != side) {
                GameState.main.UnPreview();
            }
            prevSide = side;
            GameState.main.Preview(data,v);
        }
    }
 
    public void OnEndDrag(PointerEventData eventData) {
        // The cursor state is cleared even when a tween blocked the drag.
        GameState.cursorState = "";
        
        if (state != "falling" && state != "entering" && state != "ascending") {

            // Release decides by local x: past -DELTA_CONFIRM is No, past +DELTA_CONFIRM is Yes,
            // and anything between starts the ease back.
            if (rectTransform.localPosition.x < -DELTA_CONFIRM) {
                GameState.main.NoAction(data,this);
            } else if (rectTransform.localPosition.x > DELTA_CONFIRM) {
                GameState.main.YesAction(data,this);
            } else {
                state = "undo";
            }
        }
        dragging = false;

    }

    /// <summary>
    /// Tweens down to FALL_Y over FALL_TIME and adds 60 degrees of turn in the direction of the
    /// current tilt: eulerAngles.z under 180 means a positive tilt, which grows, and otherwise it
    /// shrinks.
    /// </summary>
    public void Fall() {
        state = "falling";

        tweenTime = FALL_TIME;

        startPoint = rectTransform.localPosition;

        startRotation = rectTransform.rotation.eulerAngles.z;
        if (startRotation < 180f) {
            endRotation = startRotation+60f;
        } else {
            endRotation = startRotation-60f;
        }

    }
    /// <summary>
    /// Tweens back to GameState.main.cardSpawnPoint over FALL_TIME while turning from the current
    /// angle toward 359 degrees.
    /// </summary>
    public void Ascend() {
        state = "ascending";

        tweenTime = FALL_TIME;

        startPoint = rectTransform.localPosition;

        startRotation = rectTransform.rotation.eulerAngles.z;
        endRotation = 359f;

    }

    // Update is called once per frame
    void Update()
    {


        // Keyboard control runs only when no drag or tween owns the card, i.e. in "waiting",
        // "idle", "undo", "key" or the unset state.
        if (state != "dragging" && state != "falling" && state != "entering" && state != "ascending") {

            if (Input.GetKey(KeyCode.RightArrow)) {
                // Pressing against the previous direction restarts speed and the confirm timer
                // from zero, so no drift carries over from the old direction.
                if (prevDir == -1f) {
                    speed = 0;
                    confirmCounter = 0f;
                }
                speed += acc;
                if (speed > MAX_SPEED) {
                    speed = MAX_SPEED;
                }
                state = "key";
                prevDir = 1f;
            }
            if (Input.GetKey(KeyCode.LeftArrow)) {
                if (prevDir == 1) {
                    speed = 0;
                    confirmCounter = 0f;
                }
                speed -= acc;
                if (speed < -MAX_SPEED) { 
                    speed = -MAX_SPEED;
                }
                state = "key";
                prevDir = -1f;
            }
            // With both keys held, the state stays "key" but speed is zero, so the card holds
            // still.
            if (Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.LeftArrow) ) {
                speed = 0f;
                prevDir = 0f;
                confirmCounter = 0f;
            }

            // Letting go of both keys after a key press sends the card back via "undo"; with
            // prevDir already 0, the state is left alone.
            if (!Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow) ) {
                speed = 0f;
                if (prevDir != 0f) {
                    state = "undo";
                }
                prevDir = 0f;
                confirmCounter = 0f;
            }

            if (state == "key") {
                GameState.main.CursorEnd();
                Vector2 p = transform.position;
                p.x += speed*Time.deltaTime;
                transform.position = p;
                side = ( rectTransform.localPosition.x > 0f ) ? 1 : -1;

                // Local position after the move, used to pin the card at the threshold.
                Vector2 p0 = rectTransform.localPosition;
                
                if (prevSide != side) {
                    GameState.main.UnPreview();
                }
                prevSide = side;
                float v = map(rectTransform.localPosition.x,-DELTA_CONFIRM,DELTA_CONFIRM,-1f,1f);
                GameState.main.Preview(data,v);


                // Reaching the threshold pins the card there and counts pinned time; the choice
                // fires only after more than CONFIRM_TIME, and the preview is cleared after it.
                if (p0.x <= -DELTA_CONFIRM) {
                    
                    p0.x = -DELTA_CONFIRM;
                    rectTransform.localPosition = p0;
                    confirmCounter += Time.deltaTime;
                    if (confirmCounter > CONFIRM_TIME) {
                        
                        GameState.main.NoAction(data,this);
                        GameState.main.UnPreview();
                    }
                } else {
                    if (p0.x >= DELTA_CONFIRM) {
                        
                        p0.x = DELTA_CONFIRM;
                        rectTransform.localPosition = p0;
                        confirmCounter += Time.deltaTime;
                        if (confirmCounter > CONFIRM_TIME) {
                            
                            GameState.main.YesAction(data,this);
                            GameState.main.UnPreview();
                        }
                    }
                }
            }
        }

        // Tilt follows screen x: 30 degrees at the left edge, 0 at the center and -30 at the
        // right. An active tween below overwrites it in the same frame.
        float rot = map(transform.position.x, 0f, Screen.width, 30f, -30f);

        rectTransform.rotation = Quaternion.Euler(0f,0f,rot);

        Vector2 pp = rectTransform.localPosition;

        // The card sinks as it leaves the center: a local |x| of Screen.width/2 puts it 200 units
        // below restPoint.y, and half that distance puts it 100 below.
        pp.y = restPoint.y + map( Mathf.Abs(rectTransform.localPosition.x), 0f, Screen.width /2, 0f, -200f);

        rectTransform.localPosition = pp;

        if (tweenTime > 0f) {
            tweenTime -= Time.deltaTime;

            if (state == "falling") {
                // v runs from 0 to 1 as tweenTime counts down; squaring it makes the motion start
                // slow and speed up.
                float v = GameState.map(tweenTime,FALL_TIME,0f,0f,1f);
                v *= v;
                
                rectTransform.localPosition = Vector3.Lerp(startPoint,new Vector2(startPoint.x,FALL_Y),v);
                float r = Mathf.Lerp(startRotation,endRotation,v);

                rectTransform.rotation = Quaternion.Euler(0f,0f,r);

                // Destroyed on the frame the timer crosses zero.
                if (tweenTime < 0f) {
                    Destroy(gameObject);
                }

            }

            if (state == "ascending") {
                float v = GameState.map(tweenTime,FALL_TIME,0f,0f,1f);
                v *= v;
                
                rectTransform.localPosition = Vector3.Lerp(startPoint,GameState.main.cardSpawnPoint,v);
                float r = Mathf.Lerp(startRotation,endRotation,v);

                rectTransform.rotation = Quaternion.Euler(0f,0f,r);

                if (tweenTime < 0f) {
                    Destroy(gameObject);
                }

            }

            if (state == "entering") {
                float v = GameState.map(tweenTime,ENTER_TIME,0f,0f,1f);

                // Sine easing makes the entry fast at first and slow as it settles.
                v = Mathf.Sin(v * Mathf.PI * 0.5f);
                
                rectTransform.localPosition = Vector3.Lerp(startPoint,restPoint,v);
                float r = Mathf.Lerp(startRotation,endRotation,v);

                rectTransform.rotation = Quaternion.Euler(0f,0f,r);

                // Landing moves the card to "waiting", which allows input, and notifies
                // GameState.main.
                if (tweenTime < 0f) {
                    state = "waiting";
                    GameState.main.CardLanded();
                }
            }
        }

        

        // Each frame covers deltaTime times UNDO_SPEED of the remaining gap (e.g. 0.016 × 10 =
        // 16%), so the card slows near the end. Within 10 units it goes idle and clears the
        // preview without snapping to restPoint.
        if (state == "undo") {
            Vector2 from = rectTransform.localPosition;

            if (Mathf.Abs(Vector2.Distance(restPoint,from)) > 10f) {
                from += (restPoint-from)*(Time.deltaTime * UNDO_SPEED);
                rectTransform.localPosition = from;

                float v = map(rectTransform.localPosition.x,-DELTA_CONFIRM,DELTA_CONFIRM,-1f,1f);
                GameState.main.Preview(data,v);
            } else {
                state = "idle";
                GameState.main.UnPreview();
            }
        }
        
    }

    /// <summary>
    /// Linear remap between ranges without clamping, e.g. map(25, -50, 50, -1, 1) = 0.5; OldMin and
    /// OldMax must differ.
    /// </summary>
    public static float map(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax) { 
        float oldRange = (OldMax - OldMin);  
        float newRange = (NewMax - NewMin);  
        float NewValue = (((OldValue - OldMin) * newRange) / oldRange) + NewMin;

        return NewValue;
    }    
}
