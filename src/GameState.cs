/*
 * Shared static state and helpers: canvas size, palette, sprite tables, audio references, the Main
 * instance, and the fixed texts for elections and voter lines. Init builds the palette. LoadIcons
 * fills icons and needs main already set, since it reads CONGRESS_MAX from it. Hashtable lookups
 * return object, so callers cast with as and get null for a missing key.
 */
using System.Collections;
using UnityEngine;

public static class GameState 
{
    /// <summary>
    /// Canvas size in UI units; Coriandolo uses HEIGHT to find the bottom edge.
    /// </summary>
    public static float HEIGHT = 2160f;
    public static float WIDTH = 3840f;
    public static float MIN_APPROVAL = -10f;
    public static float MAX_APPROVAL = 10f;
    public static string tutorial;
    
    static Color ACQUA;
    
    static Color BLUE;
    static Color RED;
    static Color YELLOW;
    static Color PURPLE;
    static Color WHITE;
    /// <summary>
    /// Palette that confetti colors are drawn from.
    /// </summary>
    public static Color[] colors;

    /// <summary>
    /// Card, CursorTutorial and LoadIcons all call through this, so it must be set before cards or
    /// icons are used.
    /// </summary>
    public static Main main;
    public static AudioSource audioSource;
    public static AudioSource music;

    public static AudioClip[] turnFX;

    /// <summary>
    /// Sprites by name, including the generated keys "congress" + n and "congressIcon" + n; Card
    /// builds the latter from float values.
    /// </summary>
    public static Hashtable icons;
    public static Hashtable concernTexts;
    public static Hashtable characterImages;
    public static Hashtable characterLabels;
    public static Hashtable characterSounds;

    /// <summary>
    /// Set to "dragging" when a card drag begins and cleared on release.
    /// </summary>
    public static string cursorState;

    public static GameObject rolledVoter;

    /// <summary>
    /// Subtitles that Card.InitElection picks for halfTerm 0, 1 and 2.
    /// </summary>
    public static string first_midterm = "FIRST MIDTERM";
    public static string second_term = "SECOND TERM";
    public static string second_midterm = "SECOND MIDTERM";

    /// <summary>
    /// Result lines that Card.InitElection picks: midterm ones by comparing seat counts, term ones
    /// also by the half-of-CONGRESS_MAX cutoff.
    /// </summary>
    public static string midterm_loss = "You lost seats in Congress.";
    public static string midterm_gain = "You strenghtened your control of Congress.";
    public static string midterm_same = "You maintained the same number of seats in Congress.";
    public static string term_lost = "You lost the elections.";
    public static string term_same = "You have been reelected and you kept your hold on Congress.";
    public static string term_gain = "You have been reelected and you gained seats in Congress.";
    public static string term_loss = "You have been reelected but you lost seats in Congress.";
    public static string voter_intro = "I'm a virtual voter";
    /// <summary>
    /// Each entry here and in the two arrays below begins with a space and "and", so it reads as a
    /// continuation of the text it follows.
    /// </summary>
    public static string[] voter_hate = { " and I hate this government."," and I think the president is doing a terrible job.", " and I can't wait for the next elections.", " and I can't stand the president.", 
    " and this is not my president.", " and I believe the POTUS is destroying this country.", " and I want to move to Canada.", " and this administration is ruining my life.", 
    " and I want the president impeached.", " and this is the worst administration ever.", " and I strongly support the opposition.", " and I want to overthrow this government.",
    " and I think this presidency is shameful.", " and I have zero confidence in this administration.", " and I strongly oppose the president's agenda.",
    };

    public static string[] voter_disapprove = {
     " and I'm disappointed by this government.", 
    " and I think the president is doing a mediocre job.", 
    " and I believe this country deserves better.",
    " and I had better hopes for this administration.",
    " and I miss the previous POTUS.",
    " and I might not vote Democrat next time.",
    " and this administration is not working for me.",
    " and I think this presidency could be much better.",
    " and I believe the president needs to do a better job.",
    " and I don't have confidence in this administration.",
    " and I think America is headed in the wrong direction.",
    " and I think this government has been is ineffective.",
    " and I'm dissatisfied with this administation.",
    " and I disapprove of the president.",
        };

    public static string[] voter_approve = {
     " and I support this government.",
     " and I think this is the best POTUS ever.",
     " and I'm grateful to this administration.",
     " and I believe the president is doing a good job.",
     " and I think this country is improving every day.",
     " and this administration makes me proud of being American.",
     " and I'm glad to see some positive change.", 
     " and I think America is headed in the right direction.",
     " and I have total confidence in this administration.",
     " and I believe this presidency has been effective.",
     " and this government is working for me.",
     " and I know our leaders are doing their best.",
     " and this government is giving me hope.",
     " and I'm positively impressed by this administration.",
     " and I will do anything to support my president.",
        };


    /// <summary>
    /// Leading space lets this follow another sentence directly.
    /// </summary>
    public static string voter_concerns = " My top priorities are:";

    /// <summary>
    /// Must run before any confetti starts, since Coriandolo indexes colors; turnFX is left as an
    /// empty array.
    /// </summary>
    public static void Init() {
        ACQUA = HexToColor("01c0b1");
        BLUE = HexToColor("008ca5");
        RED = HexToColor("fc656e");
        YELLOW = HexToColor("fdd787");
        PURPLE = HexToColor("a85c9a");
        WHITE = HexToColor("fbfddd");
        colors = new Color[] {ACQUA, BLUE, RED, YELLOW, PURPLE };

        turnFX = new AudioClip[0];
    }

    /// <summary>
    /// Replaces the whole table on each call. A missing named sprite is logged and skipped, while
    /// the yes, no and congress entries are stored even when Resources.Load returns null.
    /// </summary>
    public static void LoadIcons( string[] names) {
        icons = new Hashtable();
        for (int i=0;i< names.Length;i++) {
            Sprite s = Resources.Load<Sprite>("Icons/" + names[i]);
            if (s == null) {
                UnityEngine.Debug.Log("Error: there is no icon " + names[i] + " in the resources folder");
            } else {
                icons[names[i]] = s;
            }
        }

        icons["yes"] = Resources.Load<Sprite>("Icons/yes");
        icons["no"] = Resources.Load<Sprite>("Icons/no");

        // Inclusive loop loads congress sprites for values 0 to CONGRESS_MAX; a congress value
        // outside that has no sprite.
        for (int i=0;i<=GameState.main.CONGRESS_MAX;i++) {
            // Each whole value n gets two keys, e.g. n = 2 loads "congress2" and "congressIcon2".
            icons["congress" + i] = Resources.Load<Sprite>("Icons/congress" + i);
            icons["congressIcon" + i] = Resources.Load<Sprite>("Icons/congressIcon" + i);
        }
    }

    /// <summary>
    /// Picks uniformly among all clips, since the int Random.Range excludes l; a must hold at least
    /// one clip, and audioSource must be set.
    /// </summary>
    public static void playRandomSound( AudioClip[] a, float v) {
        int l = a.Length;
        GameState.audioSource.PlayOneShot( a[Random.Range(0, l)], v);
    }
    
    /// <summary>
    /// Color32 holds 0 to 255 bytes, each written as two uppercase hex digits, e.g. (255, 0, 16)
    /// gives "FF0010"; alpha is left out.
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }   
    /// <summary>
    /// Same as ColorToHex, with alpha appended last as RRGGBBAA.
    /// </summary>
    public static string ColorToHexAlpha(Color32 color) {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2")+color.a.ToString("X2");
        return hex;
    }
    public static Color HexToColorAlpha(string hex)
    {
        // Expects at least eight hex digits with no leading "#", read as RRGGBBAA. The Color32
        // converts to a 0 to 1 Color, so "FF" becomes 1.
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r,g,b,a);
    }    
    public static Color HexToColor(string hex)
    {
        // Same parsing for six digits, with alpha fixed at 255, which is opaque.
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        
        return new Color32(r,g,b,255);
    }    

       /// <summary>
       /// Same unclamped remap as Card.map; Coriandolo uses it to turn sine's -1 to 1 into 0.1 to
       /// 1, so 0 maps to 0.55.
       /// </summary>
       public static float map(float OldValue, float OldMin, float OldMax, float NewMin, float NewMax) { 
        float oldRange = (OldMax - OldMin);  
        float newRange = (NewMax - NewMin);  
        float NewValue = (((OldValue - OldMin) * newRange) / oldRange) + NewMin;

        return NewValue;
    }    



}
