/*
 * Hides or shows a UI object once, at Start, from GlobeBriage.GetInst().LoginIsA with the test
 * inverted: any value other than 1 runs the close path, and exactly 1 runs the open path.
 * closeSprite fades the UISprite alpha between 0 and 1, closeEvent toggles the BoxCollider, and
 * closeAllChild switches colliders and active state across the hierarchy. The choice is not
 * revisited after Start.
 */
using UnityEngine;

public class OpenCloseEventTools1 : MonoBehaviour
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
        // Example: LoginIsA of 0 or 2 takes this branch and closes; only exactly 1 opens.
        if (this.loginIsA != 1)
        {
            this.ChangeUICloseEvent();
        }
        else
        {
            this.ChangeUiOpenEvent();
        }
    }
}
