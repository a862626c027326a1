/*
 * Sound effect and background kinds; with INVALID at -1, COUNT equals the number of real entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public enum SFX_TYPE
{
    INVALID = -1,
    RIGHT,
    WRONG,
    CLICK,
    TIMEOUT,
    BOMB,
    UNLOCK,
    FIREWORK,
    BELL,
    ICE,

    COUNT
}

public enum BG_TYPE
{
    INVALID = -1,
    MAIN,
    SETTLE,
    THEME,

    COUNT
}
