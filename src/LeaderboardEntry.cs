/*
 * Fills one leaderboard row from a PlayFab entry. It shows the zero-based position plus one, so
 * position 0 reads "#1", and the stat labelled by leaderboardType: 0 for wins, 1 for kills, 2 for
 * played. It also shows the display name and an avatar picked at random from stats.avatars.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    PlayFab.ClientModels.PlayerLeaderboardEntry p;
    public PlayerStats stats;
    public Sprite avatar;

    public Image avatarImage;

    public Text positionText;
    public Text scoreText;
    public Text nameText;

    public int leaderboardType;

    public void SetInfo(PlayFab.ClientModels.PlayerLeaderboardEntry entry)
    {
        p = entry;
        positionText.text = "#" + (entry.Position + 1);
        if (leaderboardType == 0)
        {
            scoreText.text = "Wins: " + entry.StatValue;
        }
        if (leaderboardType == 1)
        {
            scoreText.text = "Kills: " + entry.StatValue;
        }
        if (leaderboardType == 2)
        {
            scoreText.text = "Played: " + entry.StatValue;
        }
        nameText.text = entry.DisplayName;

        // The avatar is drawn again on each call, so the same player can show a different picture
        // each time the row is filled.
        avatar = stats.avatars[Random.Range(0, stats.avatars.Length)];
        avatarImage.sprite = avatar;
    }
}
