/*
 * An empty class deriving from MonoBehaviourGUI; it adds no members of its own.
 */
namespace Prime31
{
    public class StoreKitGUIManager : MonoBehaviourGUI
    {
    }
}
