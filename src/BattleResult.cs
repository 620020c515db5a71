/*
 * Shows the outcome of one of the player's battles against a rival. ShowResult fills the panel
 * with both fighters' names, icons and kill counts and stores the damage. It then sets the
 * animator's PlayerWin flag, plays the result animation, and ends the match if this rival was the
 * last or no rivals remain. SetStatBar chooses which stats are compared, and ResetPanel, run when
 * the panel is closed, applies the stored damage and finishes the player's event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleResult : MonoBehaviour
{
    public GameObject battleResultPanel;
    public Animator anim;
    public Image playerScore;
    public Image enemyScore;
    public Text playerScoreText;
    public Text enemyScoreText;

    public Image playerIconImage;
    public Image enemyIconImage;
    public Text playerNameText;
    public Text enemyNameText;
    public Text playerKills;
    public Text enemyKills;

    public GameHandler game;
    public Text damageText;
    public int damage;
    public Color strColBack;
    public Color strCol;
    public Color agiColBack;
    public Color agiCol;
    public Color defColBack;
    public Color defCol;
    public Color smtColBack;
    public Color smtCol;

    public Image player1Bar;
    public Image player1Backbar;
    public Image player2Bar;
    public Image player2BackBar;

    public Text player1Text;
    public Text player2Text;

    /// <summary>
    /// The rival currently on display; SetStatBar reads its stats from here.
    /// </summary>
    Person curP;
    public void ShowResult(Person enemy, bool playerWin, int d = 0, int battleType = 0)
    {
        // Set before SetStatBar, which reads the rival through curP.
        curP = enemy;
        SetStatBar(battleType);
        damage = d;
        enemyIconImage.sprite = enemy.headshot;
        enemyNameText.text = enemy.firstName + " " + enemy.lastName;
        enemyKills.text = "Kills: " + enemy.kills;
        playerIconImage.sprite = game.player.playerIcon;
        playerNameText.text = game.player.playerFirstName + " " + game.player.playerLastName;
        playerKills.text = "Kills: " + game.player.kills;
        battleResultPanel.SetActive(true);
        // The damage is only shown here; it is applied to the player in ResetPanel.
        damageText.text = "-" + damage;
        anim.SetBool("PlayerWin", playerWin);
        anim.Play("BattleResult");

        // A fight against the last rival ends the match either way, as a win or a loss by its
        // result, before the alive count is checked.
        if (enemy.lastPerson && playerWin)
        {
            game.Endbattle(true); return;
        }
        else if (enemy.lastPerson)
        {
            game.Endbattle(false); return;
        }
        else if(game.battle.alive.Count == 0)
        {
            game.Endbattle(true);
        }
    }

    /// <summary>
    /// 0 compares the player's strength with the rival's defence, 1 the player's defence with the
    /// rival's strength, and 2 agility with agility; other values leave the bars as they were. Bars
    /// fill by value over 100, so strength 40 plus bonus 10 fills half, and Image clamps fills
    /// above 100 to a full bar.
    /// </summary>
    void SetStatBar(int i)
    {
        if(i == 0)
        {
            player1Text.text = "STR";
            player2Text.text = "DEF";
            player1Backbar.color = strColBack;
            player2BackBar.color = defColBack;
            player1Bar.color = strCol;
            player2Bar.color = defCol;
            enemyScore.fillAmount = ((float)curP.GetDefence() / 100);
            enemyScoreText.text = curP.GetDefence().ToString();
            // The player's side shows base stat plus bonus, while the rival's value comes from its
            // getter.
            playerScore.fillAmount = ((float)(game.player.strength + game.player.bonusStrength)/100);
            playerScoreText.text = (game.player.strength + game.player.bonusStrength).ToString();
        }
        if (i == 1)
        {
            player1Text.text = "DEF";
            player2Text.text = "STR";
            player2BackBar.color = strColBack;
            player1Backbar.color = defColBack;
            player2Bar.color = strCol;
            player1Bar.color = defCol;
            enemyScore.fillAmount = ((float)curP.GetStrength() / 100);
            enemyScoreText.text = curP.GetStrength().ToString();
            playerScore.fillAmount = ((float)(game.player.defence + game.player.bonusDefence) / 100);
            playerScoreText.text = (game.player.defence + game.player.bonusDefence).ToString();
        }
        if (i == 2)
        {
            player1Text.text = "AGI";
            player2Text.text = "AGI";
            player2BackBar.color = agiColBack;
            player1Backbar.color = agiColBack;
            player2Bar.color = agiCol;
            player1Bar.color = agiCol;
            enemyScore.fillAmount = ((float)curP.GetAgility() / 100);
            enemyScoreText.text = curP.GetAgility().ToString();
            playerScore.fillAmount = ((float)(game.player.agility + game.player.bonusAgility) / 100);
            playerScoreText.text = (game.player.agility + game.player.bonusAgility).ToString();
        }
    }

    public void ResetPanel()
    {
        battleResultPanel.SetActive(false);
        // The panel is hidden before the damage lands and the event finishes.
        game.player.DamagePlayer(damage);
        game.player.FinishEvent();
    }
}
