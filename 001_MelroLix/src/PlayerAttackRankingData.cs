/*
 * Fills one row of an attack ranking list. SetData picks an NGUI color prefix first, because the
 * name and total labels prepend textColor, and then shows the rank and the two texts.
 */
using UnityEngine;

public class PlayerAttackRankingData : MonoBehaviour
{
    public UILabel playerNameLabel;
    public UILabel rankingLabel;
    public GameObject container;
    public GameObject firstSign;
    public GameObject secondSign;
    public GameObject thirdSign;
    public UILabel totalAttackResultLabel;

    private string textColor = string.Empty;

    public bool ActivateSlef()
    {
        // Reports the container's own active flag, not whether it is active in the hierarchy.
        return this.container.activeSelf;
    }

    public void SetActivate(bool value)
    {
        this.container.SetActive(value);
    }

    public void SetData(int ranking, string playerName, string totalAttackResult, bool isPlayerSelf = false)
    {
        this.setTextColorBy(ranking, isPlayerSelf);
        this.SetRanking(ranking);
        this.SetPlayerName(playerName);
        this.SetTotalAttackResult(totalAttackResult);
    }

    private void setTextColorBy(int ranking, bool isPlayerSelf)
    {
        // The default color is [3cadd2] and the player's own row uses [b0f5ff]; rank 1 overrides
        // both with [ffdc73].
        this.textColor = "[3cadd2]";
        if (isPlayerSelf)
        {
            this.textColor = "[b0f5ff]";
        }
        switch (ranking)
        {
            case 1:
                this.textColor = "[ffdc73]";
                break;
        }
    }

    private void SetPlayerName(string playerName)
    {
        this.playerNameLabel.text = this.textColor + playerName;
    }

    private void SetRanking(int ranking)
    {
        // With no firstSign set, the rank display is left untouched; when firstSign is set,
        // secondSign, thirdSign and rankingLabel are assumed to be set too.
        if (this.firstSign != null)
        {
            this.firstSign.SetActive(false);
            this.secondSign.SetActive(false);
            this.thirdSign.SetActive(false);
            this.rankingLabel.gameObject.SetActive(false);
            // Example: rank 2 shows only secondSign; rank 7 hides all the signs and writes 7 in
            // rankingLabel; rank 0 or below falls to the default case, logs an error and shows
            // nothing.
            if (ranking <= 3)
            {
                switch (ranking)
                {
                    case 1:
                        this.firstSign.SetActive(true);
                        break;

                    case 2:
                        this.secondSign.SetActive(true);
                        break;

                    case 3:
                        this.thirdSign.SetActive(true);
                        break;

                    default:
                        Debug.LogError("世界boss攻击排名名次" + ranking.ToString() + "无效");
                        break;
                }
            }
            else
            {
                this.rankingLabel.gameObject.SetActive(true);
                this.rankingLabel.text = ranking.ToString();
            }
        }
    }

    private void SetTotalAttackResult(string totalAttackResult)
    {
        this.totalAttackResultLabel.text = this.textColor + totalAttackResult;
    }
}
