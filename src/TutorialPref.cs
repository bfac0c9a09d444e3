/*
 * Stores whether the tutorial is done, under a short key, defaulting to false.
 */
using UnityEngine;

public static class TutorialPref
{
    static string TutorialKey = "tut";
    
    public static GameBooleanPreference TutorialDone = new GameBooleanPreference(TutorialKey, false);
}
