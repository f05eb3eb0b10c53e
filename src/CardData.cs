/*
 * Holds one card's content and its yes and no outcomes as public fields that Unity can serialize;
 * Card.Init reads its text, character and congress.
 */
using System.Collections.Generic;
using UnityEngine;


[ System.Serializable]
public class CardData
{
    public string id = "";
    public string character;
    public string text;
    public string yesText;
    public string noText;
    public bool active;
    public bool discarded;
    public float yesBudget;
    public float noBudget;
    public float congress;
    public string[] yesEffects;
    public string[] noEffects;
    public List<string> icons;
    public string[] tags;
    public int delay;
    public bool isEvent;


}
