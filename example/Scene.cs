/*
 * Builds the whole scene in code under a canvas centred on the screen and hands the pieces to Main
 * through its public fields. Build first clears PlayerLoop, then makes the lights, an inactive
 * Prefabs holder whose Card, Election, Voter and Coriandolo objects serve only as sources for
 * Instantiate, the music, the HUD fields, Main, the two doors and the cursor. Because the holder
 * is inactive, PlayerLoop.Live skips its children, so the templates never Start or Update, while
 * copies keep their own activeSelf of true and run once placed elsewhere. All wiring is done
 * before the host's first Step, when Main.Start reads it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the engine's scene holds: a canvas at the screen's centre with Main, the music, the doors,
/// the lights, the HUD, the voters, the tutorial cursor and, under an inactive holder, the prefabs.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Positions are local: a child's world position is its parent's plus this offset, so the card
    /// label at y 500 sits 500 above wherever the card is.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y) {
        GameObject o = new GameObject(name, parent);
        o.transform.localPosition = new Vector3(x, y, 0f);
        return o;
    }

    static Image Picture(string name, Transform parent, float x, float y) {
        return Make(name, parent, x, y).AddComponent<Image>();
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "") {
        Text t = Make(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    /// <summary>Empties the engine's scene and builds this one; Main starts on the first frame.</summary>
    public static Main Build() {
        PlayerLoop.Reset();
        Transform canvas = new GameObject("Canvas").transform;
        // With the 3840 by 2160 screen this puts the canvas at (1920, 1080), so every offset below
        // is measured from the screen centre.
        canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        // Three lights at x -1200, 0 and 1200, each given five colours from off to full.
        for (int i = -1; i <= 1; i++) {
            Blink light = Picture("Light", canvas, i * 1200f, 900f).gameObject.AddComponent<Blink>();
            light.OffColor = GameState.HexToColor("333333");
            light.DimColor = GameState.HexToColor("665522");
            light.MidColor = GameState.HexToColor("998833");
            light.BrightColor = GameState.HexToColor("ccbb44");
            light.OnColor = GameState.HexToColor("ffee55");
        }

        GameObject holder = Make("Prefabs", canvas, 0f, 0f);
        holder.SetActive(false);
        Transform card = Picture("Card", holder.transform, 0f, 0f).transform;
        card.gameObject.AddComponent<Card>();
        Label("characterField", card, 0f, 500f);
        Picture("character", card, 0f, 250f);
        Label("textField", card, 0f, 0f);
        Picture("congressBg", card, 300f, 500f);
        Picture("congressFg", card, 300f, 500f);
        Picture("iconA", card, -150f, -450f);
        Picture("arrow", card, 0f, -450f);
        Picture("iconB", card, 150f, -450f);
        Label("voterLabel", card, 0f, -550f, "VOTERS");
        Transform election = Picture("Election", holder.transform, 0f, 0f).transform;
        election.gameObject.AddComponent<Card>();
        Label("subTitleField", election, 0f, 500f);
        Picture("pieDem", election, 0f, 150f);
        Label("textField", election, 0f, -200f);
        Picture("controlBefore", election, -200f, -450f);
        Picture("controlAfter", election, 200f, -450f);
        GameObject voter = Picture("Voter", holder.transform, 0f, 0f).gameObject;
        voter.AddComponent<Voter>();
        GameObject coriandolo = Picture("Coriandolo", holder.transform, 0f, 0f).gameObject;
        // The frame loop moves a Rigidbody2D by its velocity each frame, which is what lets copies
        // of this object travel.
        coriandolo.AddComponent<Rigidbody2D>();
        coriandolo.AddComponent<Coriandolo>();

        GameObject musicObject = Make("Music", canvas, 0f, 0f);
        AudioSource music = musicObject.AddComponent<AudioSource>();
        music.clip = Clip("music");

        Transform voters = Make("Voters", canvas, 0f, -900f).transform;
        Text budget = Label("budgetField", canvas, -1700f, 950f);
        Image congress = Picture("congressField", canvas, 1700f, 950f);
        Text choice = Label("choiceField", canvas, 0f, 750f);
        Text voterText = Label("voterField", canvas, 0f, -750f);

        GameObject mainObject = Make("Main", canvas, 0f, 0f);
        // Main.Start takes this AudioSource, the first on its object, as GameState.audioSource.
        mainObject.AddComponent<AudioSource>();
        Main main = mainObject.AddComponent<Main>();

        Door[] doors = new Door[2];
        for (int i = 0; i < 2; i++) {
            float side = i == 0 ? -1f : 1f;
            GameObject o = Picture(side < 0f ? "DoorLeft" : "DoorRight", canvas, side * GameState.WIDTH / 4f, 0f).gameObject;
            o.AddComponent<AudioSource>();
            doors[i] = o.AddComponent<Door>();
            doors[i].side = side;
            doors[i].slam = Clip("slam");
            doors[i].click = Clip("click");
            doors[i].swoosh = Clip("swoosh");
        }

        GameObject cursor = Picture("Cursor", canvas, 0f, -300f).gameObject;
        cursor.AddComponent<CursorTutorial>();
        // The animator counts time only on frames its object is active, so CursorArrived goes to
        // the cursor's scripts one second after Main.CardLanded activates it.
        Animator animation = cursor.AddComponent<Animator>();
        animation.length = 1f;
        animation.eventName = "CursorArrived";
        cursor.SetActive(false);

        main.cardPrefab = card.gameObject;
        main.electionPrefab = election.gameObject;
        main.voterPrefab = voter;
        main.coriandoloPrefab = coriandolo;
        main.voterParent = voters;
        main.cursor = cursor;
        main.doors = doors;
        main.budgetField = budget;
        main.choiceField = choice;
        main.voterField = voterText;
        main.congressField = congress;
        main.music = music;
        main.turnFX = new AudioClip[] { Clip("turn1"), Clip("turn2") };
        main.approveColor = GameState.HexToColor("008ca5");
        main.disapproveColor = GameState.HexToColor("fc656e");
        return main;
    }
}
