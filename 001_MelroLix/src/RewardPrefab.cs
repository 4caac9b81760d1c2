/*
 * Holds inspector-assigned references to a reward table, normal and disabled claim buttons with
 * labels, and a condition label.
 */
using UnityEngine;

public class RewardPrefab : MonoBehaviour
{
    public UITable rewardTable;
    public GameObject claimRewardNormalButton;
    public UILabel claimRewardNormalLabel;
    public GameObject claimRewardDisableButton;
    public UILabel claimRewardDisableLabel;
    public UILabel claimConditionLabel;
}
