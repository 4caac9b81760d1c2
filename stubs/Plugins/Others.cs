// Replacements for Prime31's GUI base class and Fabric's Twitter types: only the types the project
// names; no member of them is called.
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour
    {
    }
}

namespace Fabric.Twitter
{
    public class TwitterSession
    {
    }

    public class Card
    {
    }
}
