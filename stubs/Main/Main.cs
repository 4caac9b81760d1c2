// Stand-in for the hot-update game assembly: its entry component, which the loaders add once they
// have loaded the assembly from a bundle. It only says that it started.
using UnityEngine;

public class Main : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Main started on " + gameObject.name);
    }
}
