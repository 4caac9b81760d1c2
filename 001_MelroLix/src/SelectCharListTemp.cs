/*
 * Holds one character entry's UI references plus its id, job id, deletion flag and delCountDown;
 * no behavior.
 */
using UnityEngine;

public class SelectCharListTemp : MonoBehaviour
{
    public UILabel NameAndLevel;
    public UISprite NormalJobSprite;
    public UISprite SelectedJobSprite;
    public int id;
    /// <summary>
    /// 是否删除角色
    /// </summary>
    public bool delete;
    public long delCountDown;

    public int jobID;
}
