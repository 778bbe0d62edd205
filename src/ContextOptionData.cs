/*
 * Serializable pair of a title and an icon for one context option.
 */
using UnityEngine;

[System.Serializable]
public class ContextOptionData
{
    public string title;
    public Sprite icon;
}
