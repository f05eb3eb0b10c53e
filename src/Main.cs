/*
 * Runs a game session: Start fills GameState's lookup tables from data.json and spawns VOTERS
 * voters with random approval and two different concerns, then Begin opens the doors, fades the
 * music in and deals. Preview and UnPreview tint the voters by what a choice would do, and
 * YesAction or NoAction with card data goes through Decide, which applies the budget and concern
 * effects and then deals, holds an election or ends. Election cards carry no data, so the same
 * actions reach Dismiss, which ends the game or starts the next half-term. Update draws the
 * tutorial swing and the rolled voter's text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's controller: deals the cards, applies each choice to the budget and the voters, holds
/// the elections and ends the game.
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// Seat icons are looked up as "congress" plus the rounded seat count, from 0 up to this value.
    /// </summary>
    public int CONGRESS_MAX = 6;
    public int VOTERS = 60;
    /// <summary>
    /// Cards decided between two elections.
    /// </summary>
    public int HALF_TERM_CARDS = 3;
    public int CORIANDOLI = 100;

    /// <summary>
    /// Off the top of the screen: cards enter from here and the election card ascends back here.
    /// </summary>
    public Vector3 cardSpawnPoint = new Vector3(0f, 2000f, 0f);
    public GameObject cardPrefab;
    public GameObject electionPrefab;
    public GameObject voterPrefab;
    public GameObject coriandoloPrefab;
    public Transform voterParent;
    public GameObject cursor;
    public Door[] doors;

    public Text budgetField;
    public Text choiceField;
    public Text voterField;
    public Image congressField;

    public AudioSource music;
    public AudioClip[] turnFX;

    public Color approveColor;
    public Color disapproveColor;

    /// <summary>
    /// card is the card in play; turns counts decisions; halfTerm counts elections already
    /// dismissed; swing is the tutorial's running time.
    /// </summary>
    GameData gameData;
    List<Voter> voters = new List<Voter>();
    Card card;
    float budget;
    float congress;
    int turns;
    int halfTerm;
    float swing;

    void Start() {
        GameState.main = this;
        GameState.Init();
        GameState.audioSource = GetComponent<AudioSource>();
        GameState.music = music;
        GameState.turnFX = turnFX;
        GameState.tutorial = "";

        gameData = JsonUtility.FromJson<GameData>(Resources.Load<TextAsset>("data").text);
        GameState.characterLabels = new Hashtable();
        GameState.characterImages = new Hashtable();
        GameState.characterSounds = new Hashtable();
        GameState.concernTexts = new Hashtable();
        foreach (GameData.Entry c in gameData.characters) {
            GameState.characterLabels[c.id] = c.text;
            GameState.characterImages[c.id] = Resources.Load<Sprite>("Characters/" + c.id);
            GameState.characterSounds[c.id] = Resources.Load<AudioClip>("Sounds/" + c.id);
        }
        string[] ids = new string[gameData.concerns.Length];
        for (int i = 0; i < ids.Length; i++) {
            ids[i] = gameData.concerns[i].id;
            GameState.concernTexts[ids[i]] = gameData.concerns[i].text;
        }
        GameState.LoadIcons(ids);

        for (int i = 0; i < VOTERS; i++) {
            Voter v = Instantiate(voterPrefab, voterParent).GetComponent<Voter>();
            v.approval = Random.Range(GameState.MIN_APPROVAL/2f, GameState.MAX_APPROVAL/2f);
            int a = Random.Range(0, ids.Length);
            // The second concern is drawn among the others, so the two differ.
            v.concerns = new string[] { ids[a], ids[(a + Random.Range(1, ids.Length)) % ids.Length] };
            v.line = Random.Range(0, 100);
            voters.Add(v);
        }
        UnPreview();

        // Integer division: 6 / 2 gives 3, so the HUD starts on the congress3 icon; budget starts
        // at 0.
        congress = CONGRESS_MAX/2;
        congressField.sprite = GameState.icons["congress" + congress] as Sprite;
        budgetField.text = budget.ToString();

        StartCoroutine(Begin());
    }

    // Waits a second, so the doors have run their Start before they open.
    IEnumerator Begin() {
        yield return new WaitForSeconds(1f);
        foreach (Door d in doors) {
            d.Open();
        }
        StartCoroutine(AudioFade.FadeIn(music, 2f, 1f));
        Deal();
    }

    void Update() {
        // The tutorial swings the card less than DELTA_CONFIRM either way, with the cursor on it.
        if (GameState.tutorial == "drag") {
            swing += Time.deltaTime;
            Vector3 p = card.transform.localPosition;
            // Amplitude is 0.8 of DELTA_CONFIRM, so the card never crosses the confirm distance;
            // sin(2t) repeats every π, about 3.1 seconds.
            p.x = Mathf.Sin(swing * 2f) * card.DELTA_CONFIRM * .8f;
            card.transform.localPosition = p;
            cursor.transform.position = card.transform.position;
        }

        voterField.text = "";
        if (GameState.rolledVoter != null) {
            Voter v = GameState.rolledVoter.GetComponent<Voter>();
            string[] lines = GameState.voter_approve;
            if (v.approval < 0f) {
                lines = GameState.voter_disapprove;
            }
            // Checked last, so a voter below half of MIN_APPROVAL gets a hate line even though
            // disapprove was chosen first.
            if (v.approval < GameState.MIN_APPROVAL/2f) {
                lines = GameState.voter_hate;
            }
            voterField.text = GameState.voter_intro + lines[v.line % lines.Length] + GameState.voter_concerns + " "
                + GameState.concernTexts[v.concerns[0]] + ", " + GameState.concernTexts[v.concerns[1]] + ".";
        }
    }

    void Deal() {
        // A card is eligible when active, not yet dealt and its delay is no more than the
        // decisions taken so far; no eligible card ends the game.
        List<CardData> deck = gameData.cards.FindAll(c => c.active && !c.discarded && c.delay <= turns);
        if (deck.Count == 0) {
            End();
            return;
        }
        CardData cd = deck[Random.Range(0, deck.Count)];
        // Marked on the shared data, so each card is dealt at most once per run.
        cd.discarded = true;
        card = Instantiate(cardPrefab, transform).GetComponent<Card>();
        card.transform.localPosition = cardSpawnPoint;
        card.Init(cd);
        card.Enter();
        GameState.audioSource.PlayOneShot(GameState.characterSounds[cd.character] as AudioClip, 1f);
    }

    public void CardLanded() {
        // The tutorial runs from "" to cursor to drag to done, and only the first landed card
        // starts it.
        if (GameState.tutorial == "") {
            GameState.tutorial = "cursor";
            cursor.SetActive(true);
        }
    }

    public void CursorDrag() {
        GameState.tutorial = "drag";
    }

    public void CursorEnd() {
        GameState.tutorial = "done";
        cursor.SetActive(false);
    }

    /// <summary>
    /// v over 0 previews Yes, under 0 No; voters that side would change are tinted by |v|.
    /// </summary>
    public void Preview(CardData data, float v) {
        if (data == null) {
            return;
        }
        if (v > 0f) {
            choiceField.text = data.yesText;
        }
        if (v < 0f) {
            choiceField.text = data.noText;
        }
        // When v is 0 the text is unchanged and the no effects are used, but the tint weight is 0,
        // so voters keep their own colour.
        string[] effects = v > 0f ? data.yesEffects : data.noEffects;
        foreach (Voter voter in voters) {
            float change = Affect(voter, effects) - voter.approval;
            Color tint = change > 0f ? approveColor : disapproveColor;
            // A voter the choice leaves unchanged keeps its colour; otherwise |v| clamped to 1 is
            // the weight, so v = -0.5 moves a voter who would lose approval halfway to
            // disapproveColor.
            voter.GetComponent<Image>().color = Color.Lerp(Colour(voter), tint, change == 0f ? 0f : Mathf.Clamp01(Mathf.Abs(v)));
        }
    }

    public void UnPreview() {
        choiceField.text = "";
        foreach (Voter voter in voters) {
            voter.GetComponent<Image>().color = Colour(voter);
        }
    }

    /// <summary>
    /// Election cards are dealt with null data, so either answer just dismisses them.
    /// </summary>
    public void YesAction(CardData data, Card card) {
        if (data == null) {
            Dismiss(card);
        } else {
            Decide(card, data.yesBudget, data.yesEffects);
        }
    }

    public void NoAction(CardData data, Card card) {
        if (data == null) {
            Dismiss(card);
        } else {
            Decide(card, data.noBudget, data.noEffects);
        }
    }

    void Decide(Card card, float budgetChange, string[] effects) {
        budget += budgetChange;
        budgetField.text = budget.ToString();
        // Counts approving voters before and after the effects; the card shows a change only when
        // that count moves.
        int before = Approving();
        foreach (Voter voter in voters) {
            voter.approval = Affect(voter, effects);
        }
        UnPreview();
        int after = Approving();
        if (after > before) {
            card.VisualizeVoterChange("no", "yes");
        }
        if (after < before) {
            card.VisualizeVoterChange("yes", "no");
        }
        card.Fall();
        GameState.playRandomSound(GameState.turnFX, .5f);

        // With HALF_TERM_CARDS 3, turns 3, 6 and 9 each lead to an election, for halfTerm 0, 1 and
        // 2, since Dismiss raises halfTerm before dealing again; at turn 12 halfTerm is 3 and the
        // game ends.
        turns++;
        if (turns % HALF_TERM_CARDS != 0) {
            Deal();
        } else if (halfTerm == 3) {
            End();
        } else {
            Election();
        }
    }

    /// <summary>
    /// The approval that effects "concern:amount" give the voter, kept within MIN_APPROVAL and
    /// MAX_APPROVAL.
    /// </summary>
    float Affect(Voter voter, string[] effects) {
        float a = voter.approval;
        foreach (string effect in effects) {
            string[] e = effect.Split(':');
            if (System.Array.IndexOf(voter.concerns, e[0]) >= 0) {
                // Clamped after each effect, so order matters: at MAX_APPROVAL, +2 then -3 leaves
                // MAX_APPROVAL - 3, not MAX_APPROVAL - 1.
                a = Mathf.Clamp(a + float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture), GameState.MIN_APPROVAL, GameState.MAX_APPROVAL);
            }
        }
        return a;
    }

    Color Colour(Voter voter) {
        return Color.Lerp(disapproveColor, approveColor, GameState.map(voter.approval, GameState.MIN_APPROVAL, GameState.MAX_APPROVAL, 0f, 1f));
    }

    int Approving() {
        return voters.FindAll(v => v.approval >= 0f).Count;
    }

    /// <summary>
    /// halfTerm 0 and 2 are the midterms, 1 the presidential election.
    /// </summary>
    void Election() {
        int votes = Approving();
        float previous = congress;
        // Mathf.Round rounds halves to even, so a mapped 2.5 gives 2 seats and 3.5 gives 4.
        congress = Mathf.Round(GameState.map(votes, 0f, VOTERS, 0f, CONGRESS_MAX));
        Card election = Instantiate(electionPrefab, transform).GetComponent<Card>();
        election.transform.localPosition = cardSpawnPoint;
        election.InitElection(halfTerm, votes, VOTERS, previous, congress);
        election.Enter();
        congressField.sprite = GameState.icons["congress" + congress] as Sprite;

        // Only after the presidential election, when the seats reach half of CONGRESS_MAX (3 of
        // 6), are CORIANDOLI copies dropped from the top edge at random x.
        if (halfTerm == 1 && congress >= CONGRESS_MAX/2f) {
            for (int i = 0; i < CORIANDOLI; i++) {
                Instantiate(coriandoloPrefab, transform).transform.localPosition =
                    new Vector3(Random.Range(-GameState.WIDTH/2f, GameState.WIDTH/2f), GameState.HEIGHT/2f, 0f);
            }
        }
    }

    void Dismiss(Card election) {
        election.Ascend();
        // Losing the presidential election ends the game here; otherwise the next half-term starts
        // with a new card.
        if (halfTerm == 1 && congress < CONGRESS_MAX/2f) {
            End();
        } else {
            halfTerm++;
            Deal();
        }
    }

    void End() {
        foreach (Door d in doors) {
            d.Close();
        }
        StartCoroutine(AudioFade.FadeOut(music, 2f));
    }
}
