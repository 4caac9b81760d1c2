/*
 * An empty Unity component with no fields, methods or handlers of its own.
 */
using UnityEngine;

namespace Prime31
{
    public class StoreKitEventListener : MonoBehaviour
    {
    }
}
