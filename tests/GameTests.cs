using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in keeps its scene in statics: the tests of this one class run one at a time.
public class GameTests
{
    // Starts the game with every voter at one approval, and waits until the first card lands.
    static Main Begin(float approval) {
        // Seeding before the build makes whatever the scene draws at random, such as the order of
        // the deal, repeat from run to run.
        UnityEngine.Random.InitState(12);
        Main main = Scene.Build();
        Program.Wait(2.5f);
        // Approvals are written after the wait, so they replace whatever values the voters got
        // while the scene started.
        foreach (Voter v in Voters()) {
            v.approval = approval;
        }
        return main;
    }

    /// <summary>
    /// Each call builds a fresh array from the live objects, so a test that keeps one array keeps
    /// the same voter order.
    /// </summary>
    static Voter[] Voters() => PlayerLoop.Live().OfType<Voter>().ToArray();

    /// <summary>
    /// The last live card counts as the newest, because while one card falls the next one is
    /// already live behind it.
    /// </summary>
    static Card Newest() => PlayerLoop.Live().OfType<Card>().Last();

    static string Shown(Component o, string child) => o.transform.Find(child).GetComponent<Text>().text;

    static string Icon(Component o, string child) => o.transform.Find(child).GetComponent<Image>().sprite.name;

    // Swipes the newest card to Yes each time, a card with no effects or an election card, and
    // returns the cards decided.
    static List<CardData> Swipe(int times) {
        // Election cards have null data, so they are swiped but not returned. Emptying the Yes
        // effects keeps every approval as the test set it, so later election results depend only
        // on those settings.
        List<CardData> decided = new List<CardData>();
        for (int i = 0; i < times; i++) {
            Card card = Newest();
            if (card.data != null) {
                card.data.yesEffects = new string[0];
                decided.Add(card.data);
            }
            // A 300 drag is far past the confirm threshold, whereas the 30 drag in the spring-back
            // test is not; the following 1.5 s lets the next card arrive.
            Program.Do("drag 300");
            Program.Wait(1.5f);
        }
        return decided;
    }

    [Fact]
    public void StartOpensTheDoorsFadesInTheMusicAndLandsACard() {
        // Without Begin, the music is caught mid-fade at 2 s and at full volume by 3.5 s.
        Main main = Scene.Build();
        Program.Wait(2f);
        Assert.InRange(GameState.music.volume, .1f, .9f);
        Program.Wait(1.5f);
        Assert.All(main.doors, d => Assert.Equal(d.openPosition, d.rt.localPosition));
        Assert.Equal(1f, GameState.music.volume);
        Assert.True(GameState.music.isPlaying);
        Card card = Newest();
        Assert.Equal("waiting", card.state);
        Assert.Equal(card.data.text, Shown(card, "textField"));
        // The shown text must appear as a quoted string in the data file copied to the output
        // folder, which ties the card to its data.
        Assert.Contains("\"" + card.data.text + "\"", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "data.json")));
    }

    [Fact]
    public void AShortDragSpringsBackALongOneConfirmsThatSide() {
        Main main = Begin(0f);
        Card card = Newest();
        card.data.yesBudget = 1f;
        card.data.noBudget = -1f;
        // 30 is under DELTA_CONFIRM, so the card undoes, is idle again a second later near x = 0,
        // and leaves the budget at 0.
        Program.Do("drag 30");
        Assert.Equal("undo", card.state);
        Program.Wait(1f);
        Assert.Equal("idle", card.state);
        Assert.InRange(card.transform.localPosition.x, -10f, 10f);
        Assert.Equal("0", main.budgetField.text);
        // A long drag to the left picks No, so the budget becomes noBudget, -1.
        Program.Do("drag -300");
        Assert.Equal("falling", card.state);
        Assert.Equal("-1", main.budgetField.text);
    }

    [Fact]
    public void HoldingAKeyConfirmsAfterConfirmTimeAtTheThreshold() {
        Main main = Begin(0f);
        Card card = Newest();
        card.data.noBudget = -1f;
        card.data.noEffects = new[] { "jobs:-3" };
        Input.held.Add(KeyCode.LeftArrow);
        // The held arrow moves the card left each frame until it reaches -DELTA_CONFIRM; 600
        // frames is only an upper bound on the loop.
        for (int i = 0; i < 600 && card.transform.localPosition.x > -card.DELTA_CONFIRM; i++) {
            PlayerLoop.Step(Program.FRAME);
        }
        Program.Wait(.05f);
        // At the threshold the card stays in the key state for a short confirm time and falls by
        // 0.15 s.
        Assert.Equal("key", card.state);
        Program.Wait(.1f);
        Input.held.Clear();
        Assert.Equal("falling", card.state);
        Assert.Equal("-1", main.budgetField.text);
        // Fewer voters approve than before.
        Assert.Equal("yes", Icon(card, "iconA"));
        Assert.Equal("no", Icon(card, "iconB"));
    }

    [Fact]
    public void ADecisionMovesTheBudgetAndTheVotersOfItsEffectsAndDealsTheNextCard() {
        // Everyone starts at -1, but one jobs voter is put at 9, so +3 gives 12, which is capped
        // at 10. Other jobs voters end at 2 and the rest stay unchanged.
        Main main = Begin(-1f);
        Voter[] voters = Voters();
        voters.First(v => v.concerns.Contains("jobs")).approval = 9f;
        float[] before = voters.Select(v => v.approval).ToArray();
        Card card = Newest();
        card.data.yesBudget = 2f;
        card.data.yesEffects = new[] { "jobs:3" };
        Program.Do("drag 300");
        Assert.Equal("2", main.budgetField.text);
        for (int i = 0; i < voters.Length; i++) {
            Assert.Equal(voters[i].concerns.Contains("jobs") ? Math.Min(before[i] + 3f, 10f) : before[i], voters[i].approval);
        }
        // The icons are the reverse of the key-hold test, because more voters now approve than
        // before.
        Assert.Equal("no", Icon(card, "iconA"));
        Assert.Equal("yes", Icon(card, "iconB"));
        Assert.Equal("", main.choiceField.text);
        // Approval maps from -10..10 to a 0..1 blend, so an approval of 2 gives t = 0.6 towards
        // approveColor.
        Assert.All(voters, v => Assert.Equal(Color.Lerp(main.disapproveColor, main.approveColor, (v.approval + 10f) / 20f), v.GetComponent<Image>().color));
        Assert.Equal("falling", card.state);
        Card next = Newest();
        Assert.Equal("entering", next.state);
        // A drag while the card enters neither stops nor decides it.
        Program.Do("drag 300");
        Program.Wait(2.5f);
        Assert.DoesNotContain(card, PlayerLoop.Live());
        Assert.Equal("waiting", next.state);
    }

    [Fact]
    public void SwipingPreviewsTheChoiceAndTintsTheVotersItWouldChange() {
        Main main = Begin(0f);
        Card card = Newest();
        card.data.yesEffects = new[] { "jobs:1" };
        // Approval 0 sits at t = 0.5, midway between the two colours.
        Color own = Color.Lerp(main.disapproveColor, main.approveColor, .5f);
        Program.Do("right 1");
        Assert.Equal(card.data.yesText, main.choiceField.text);
        foreach (Voter v in Voters()) {
            Color shown = v.GetComponent<Image>().color;
            if (v.concerns.Contains("jobs")) {
                // Only voters whose concerns the Yes effect touches take the preview tint, which
                // is less red and more blue than their own colour.
                Assert.True(shown.r < own.r && shown.b > own.b);
            } else {
                Assert.Equal(own, shown);
            }
        }
        // A second later the card has moved back, the choice text is empty and every voter shows
        // its own colour again.
        Program.Wait(1f);
        Assert.Equal("", main.choiceField.text);
        Assert.All(Voters(), v => Assert.Equal(own, v.GetComponent<Image>().color));
    }

    [Fact]
    public void AfterHalfTermCardsAnElectionSetsTheCongress() {
        Main main = Begin(-1f);
        // The first 45 voters are raised from -1 to 0, so 45 of the 60 vote for the player and the
        // pie fills to 0.75.
        foreach (Voter v in Voters().Take(45)) {
            v.approval = 0f;
        }
        Swipe(main.HALF_TERM_CARDS);
        Card election = Newest();
        // The card dealt after HALF_TERM_CARDS decisions carries no CardData; its texts come from
        // GameState instead.
        Assert.Null(election.data);
        Assert.Equal(GameState.first_midterm, Shown(election, "subTitleField"));
        Assert.Equal(GameState.midterm_gain, Shown(election, "textField"));
        Assert.Equal(.75f, election.transform.Find("pieDem").GetComponent<Image>().fillAmount);
        // 45 of 60 votes give 4.5 seats, rounded to even.
        Assert.Equal("congressIcon3", Icon(election, "controlBefore"));
        Assert.Equal("congressIcon4", Icon(election, "controlAfter"));
        Assert.Equal("congress4", main.congressField.sprite.name);
        Swipe(1);
        // Dismissing the election sends it upward and deals a data card in its place.
        Assert.Equal("ascending", election.state);
        Assert.NotNull(Newest().data);
        // A drag that ends on the leaving card does not dismiss it again, and it still leaves.
        election.OnEndDrag(new UnityEngine.EventSystems.PointerEventData());
        Program.Wait(1f);
        Assert.DoesNotContain(election, PlayerLoop.Live());
    }

    [Theory]
    [InlineData(0f, 3f, 2f, "You lost seats in Congress.")]
    [InlineData(2f, 3f, 3f, "You maintained the same number of seats in Congress.")]
    [InlineData(0f, 3f, 4f, "You strenghtened your control of Congress.")]
    [InlineData(1f, 5f, 2f, "You lost the elections.")]
    [InlineData(1f, 5f, 4f, "You have been reelected but you lost seats in Congress.")]
    [InlineData(1f, 3f, 3f, "You have been reelected and you kept your hold on Congress.")]
    [InlineData(1f, 3f, 5f, "You have been reelected and you gained seats in Congress.")]
    public void TheElectionCardTellsTheOutcome(float halfTerm, float previous, float next, string text) {
        // A single frame after the build is enough here, because the election card is created from
        // its prefab and set up directly.
        Main main = Scene.Build();
        PlayerLoop.Step(Program.FRAME);
        Card card = UnityEngine.Object.Instantiate(main.electionPrefab, main.transform).GetComponent<Card>();
        // With halfTerm 0 or 2, only next against previous matters: fewer seats is a loss, the
        // same number is maintained, more is strengthened. With 1, previous 5 and next 2 loses the
        // election, while next 4 is a reelection with fewer seats.
        card.InitElection(halfTerm, 30f, 60f, previous, next);
        Assert.Equal(text, Shown(card, "textField"));
    }

    [Fact]
    public void AWonPresidentialElectionThrowsConfettiThatLeavesBelowTheScreen() {
        Main main = Begin(1f);
        // Two half terms of cards plus the midterm election card bring the deal to the
        // presidential election card.
        Swipe(2 * main.HALF_TERM_CARDS + 1);
        Assert.Equal(GameState.term_same, Shown(Newest(), "textField"));
        Program.Wait(10f);
        // Ten seconds after the win exactly CORIANDOLI pieces are live, and twenty seconds later
        // all of them are gone.
        Assert.Equal(main.CORIANDOLI, PlayerLoop.Live().OfType<Coriandolo>().Count());
        Program.Wait(20f);
        Assert.Empty(PlayerLoop.Live().OfType<Coriandolo>());
    }

    [Theory]
    [InlineData(-1f, 8)]
    [InlineData(1f, 15)]
    public void LosingThePresidentialElectionOrEndingTheSecondTermEndsTheGame(float approval, int swipes) {
        Main main = Begin(approval);
        // The swipe counts take each approval to the end of the game: a lost election at -1, the
        // end of the second term at 1.
        List<CardData> decided = Swipe(swipes);
        // Each active card is dealt once, and a delayed one not before its turn.
        Assert.Equal(decided.Count, decided.Select(d => d.id).Distinct().Count());
        // The index that Assert.All passes counts only the data cards returned, so a card's delay
        // is checked against the number of decisions made before it.
        Assert.All(decided, (d, turn) => Assert.True(d.active && d.delay <= turn));
        if (approval < 0f) {
            Assert.Empty(PlayerLoop.Live().OfType<Coriandolo>());
        }
        // Three seconds after the end the doors are closed, the music has stopped and no card
        // waits for input.
        Program.Wait(3f);
        Assert.All(main.doors, d => Assert.Equal(d.closedPosition, d.rt.localPosition));
        Assert.False(GameState.music.isPlaying);
        Assert.DoesNotContain(PlayerLoop.Live().OfType<Card>(), c => c.state == "waiting");
    }

    [Theory]
    [InlineData(-5.5f, 0)]
    [InlineData(-5f, 1)]
    [InlineData(0f, 2)]
    public void HoveringAVoterShowsItsSentence(float approval, int band) {
        // The rows put -5.5 in the hate band, -5 in the disapprove band and 0 in the approve band,
        // so -5 sits just inside disapprove.
        Main main = Scene.Build();
        PlayerLoop.Step(Program.FRAME);
        Voter voter = main.voterParent.GetChild(4).GetComponent<Voter>();
        voter.approval = approval;
        Program.Do("hover 4");
        string[] lines = new[] { GameState.voter_hate, GameState.voter_disapprove, GameState.voter_approve }[band];
        // The voter's line index picks a sentence modulo the band's length, and its first two
        // concerns name its priorities.
        Assert.Equal("I'm a virtual voter" + lines[voter.line % lines.Length] + " My top priorities are: "
            + GameState.concernTexts[voter.concerns[0]] + ", " + GameState.concernTexts[voter.concerns[1]] + ".", main.voterField.text);
        // A hover with no index leaves the voter, which clears the field.
        Program.Do("hover");
        Assert.Equal("", main.voterField.text);
    }

    [Fact]
    public void TheCursorShowsOnTheFirstLandingSwingsTheCardAndADragHidesIt() {
        Main main = Scene.Build();
        // The cursor appears once the first card has landed, and the tutorial moves on to drag
        // after another 1.3 s.
        Program.Wait(2.5f);
        Assert.True(main.cursor.activeSelf);
        Assert.Equal("cursor", GameState.tutorial);
        Program.Wait(1.3f);
        Assert.Equal("drag", GameState.tutorial);
        Card card = Newest();
        // The tutorial swings the card away from the centre but keeps it short of DELTA_CONFIRM,
        // so the swing decides nothing.
        Assert.InRange(Math.Abs(card.transform.localPosition.x), 1f, card.DELTA_CONFIRM);
        Assert.Equal(card.transform.position.x, main.cursor.transform.position.x);
        Program.Do("drag 10");
        Assert.False(main.cursor.activeSelf);
        Assert.Equal("done", GameState.tutorial);
    }

    [Fact]
    public void ALightNeverStepsFromOneLitColourStraightToAnother() {
        // The Blink lights are collected from a freshly built scene, with no Begin and no approval
        // changes.
        Scene.Build();
        Blink[] lights = PlayerLoop.Live().OfType<Blink>().ToArray();
        Color[] last = lights.Select(b => b.GetComponent<Image>().color).ToArray();
        int lit = 0;
        for (int frame = 0; frame < 3000; frame++) {
            PlayerLoop.Step(Program.FRAME);
            for (int i = 0; i < lights.Length; i++) {
                Color now = lights[i].GetComponent<Image>().color;
                if (!now.Equals(last[i])) {
                    // Every colour change must go to or come from OffColor, so a light never goes
                    // from one lit colour straight to another.
                    Assert.True(now.Equals(lights[i].OffColor) || last[i].Equals(lights[i].OffColor));
                    lit += now.Equals(lights[i].OffColor) ? 0 : 1;
                    last[i] = now;
                }
            }
        }
        // At least one switch to a lit colour must have happened, so the loop above checked
        // something.
        Assert.True(lit > 0);
    }

    [Fact]
    public void LoadIconsSkipsAndLogsAMissingIcon() {
        Begin(0f);
        // Console output is captured so the log line for the missing icon can be searched.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameState.LoadIcons(new[] { "jobs", "nothere" });
        Console.SetOut(console);
        Assert.Equal("jobs", (GameState.icons["jobs"] as Sprite).name);
        Assert.False(GameState.icons.ContainsKey("nothere"));
        Assert.Contains("there is no icon nothere", log.ToString());
    }

    [Fact]
    public void HexAndColourConversionsAgree() {
        // Six hex digits read as an opaque colour, and ColorToHex writes them back in upper case
        // without alpha.
        Assert.Equal("01C0B1", GameState.ColorToHex(GameState.HexToColor("01c0b1")));
        // ColorToHexAlpha adds the alpha, which is FF for a colour read from six digits.
        Assert.Equal("FC656EFF", GameState.ColorToHexAlpha(GameState.HexToColor("fc656e")));
        // With eight digits, the alpha 80 survives the round trip.
        Assert.Equal("A85C9A80", GameState.ColorToHexAlpha(GameState.HexToColorAlpha("a85c9a80")));
    }
}
