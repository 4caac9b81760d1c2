/*
 * On start, hands this object's UITexture and iconId to GlobeBriage.GetInst().SetIcon; calling
 * LoadIcon again reapplies it after iconId changes.
 */
using UnityEngine;


public class TextureIconLoader : MonoBehaviour
{
    public int iconId;
    UITexture icon;
    void Awake()
    { }
    void Start()
    {
        LoadIcon();
    }

    public void LoadIcon()
    {
        if (icon == null)
        {
            icon = GetComponent<UITexture>();
        }
        
        GlobeBriage.GetInst().SetIcon(icon, iconId);
    }
}
