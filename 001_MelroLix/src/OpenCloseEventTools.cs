/*
 * Hides or shows a UI object once, at Start, depending on GlobeBriage.GetInst().LoginIsA: a value
 * of 1 runs the close path, and any other value runs the open path. Three inspector flags choose
 * what is touched. closeSprite fades the UISprite alpha, closeEvent toggles the BoxCollider, and
 * closeAllChild switches colliders and active state for the whole hierarchy. The choice is made
 * only in Start, so later changes to LoginIsA are not picked up.
 */
using UnityEngine;

public class OpenCloseEventTools : MonoBehaviour
{
    public bool closeAllChild;
    public bool closeEvent;
    public bool closeSprite;
    private byte loginIsA;

    /// <summary>
    /// closeSprite and closeEvent assume this object has a UISprite or a BoxCollider; without one,
    /// GetComponent returns null and the line throws.
    /// </summary>
    private void ChangeUICloseEvent()
    {
        if (this.closeSprite)
        {
            base.transform.GetComponent<UISprite>().alpha = 0f;
        }
        if (this.closeEvent)
        {
            base.transform.GetComponent<BoxCollider>().enabled = false;
        }
        if (this.closeAllChild)
        {
            // The returned array includes this transform itself, so the loop deactivates this
            // object as well as its children.
            Transform[] children = base.transform.GetComponentsInChildren<Transform>();
            if (base.transform.GetComponent<BoxCollider>())
            {
                base.transform.GetComponent<BoxCollider>().enabled = false;
            }
            foreach (Transform transform in children)
            {
                if (transform.GetComponent<BoxCollider>())
                {
                    transform.GetComponent<BoxCollider>().enabled = false;
                }
                transform.gameObject.SetActive(false);
            }
        }
    }

    private void ChangeUiOpenEvent()
    {
        if (this.closeSprite)
        {
            base.transform.GetComponent<UISprite>().alpha = 1f;
        }
        if (this.closeEvent)
        {
            base.transform.GetComponent<BoxCollider>().enabled = true;
        }
        if (this.closeAllChild)
        {
            if (base.transform.GetComponent<BoxCollider>())
            {
                base.transform.GetComponent<BoxCollider>().enabled = true;
            }
            foreach (Transform transform in base.transform.GetComponentsInChildren<Transform>())
            {
                if (transform.GetComponent<BoxCollider>())
                {
                    transform.GetComponent<BoxCollider>().enabled = true;
                }
                transform.gameObject.SetActive(true);
            }
        }
    }

    private void Start()
    {
        this.loginIsA = GlobeBriage.GetInst().LoginIsA;
        if (this.loginIsA == 1)
        {
            this.ChangeUICloseEvent();
        }
        else
        {
            this.ChangeUiOpenEvent();
        }
    }
}
