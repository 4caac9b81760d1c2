/*
 * Per-child-tab data: fuBenID defaults to -1 and childTabIndex to PLAYER_LEVEL, with sprite names
 * for the selected and default backgrounds.
 */
using UnityEngine;

public class RankingChildTabData : MonoBehaviour
{
    public UISprite bgSpt;
    public string defaultBgSptName = string.Empty;
    public int fuBenID = -1;
    public bool isSelected;
    public UILabel nameLbl;
    public string selectedBgSptName = string.Empty;

    public RANKING_CHILD_TAB childTabIndex = RANKING_CHILD_TAB.PLAYER_LEVEL;
}
