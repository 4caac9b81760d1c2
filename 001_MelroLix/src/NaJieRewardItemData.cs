/*
 * Holds sprite and texture references plus itemModeId for one NaJieRewardItemData cell; it has no
 * behaviour.
 */
using UnityEngine;

public class NaJieRewardItemData : MonoBehaviour
{
    public UISprite backgroundSpt;
    public UISprite iconSpt;
    public int itemModeId;
    public UISprite qualitySpt;
    public UITexture newiconSpt;
    public UISprite selectedSpt;
}
