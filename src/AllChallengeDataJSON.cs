/*
 * Root of the saved challenge JSON: one progress entry per challenge.
 */
using UnityEngine;

[System.Serializable]
public class AllChallengeDataJSON
{
    public ChallengeProgressJSON[] data;
}
