/*
 * Asset holding one integer stat range and one float XP bonus.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "DifficultySettings")]
public class DifficultySettings : ScriptableObject
{
    public int statRange;
    public float xpBonus;
}
