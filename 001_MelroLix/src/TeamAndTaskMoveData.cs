/*
 * While isUpdate is set and the object is active in the hierarchy, repositions the UITable on the
 * same object every frame.
 */
using UnityEngine;

public class TeamAndTaskMoveData : MonoBehaviour
{
    private UITable table;
    public bool isUpdate = false;

    void Start()
    {
        table = gameObject.GetComponent<UITable>();
    }

    void Update()
    {
        if (gameObject.activeInHierarchy && isUpdate)
            if (table != null)
                table.Reposition();
    }
}
