/*
 * Keeps the Share component that last ran Start in a static accessor.
 */
using UnityEngine;

public class Share : MonoBehaviour {


    private static Share own;
    public static Share instance
    {
        get { return own; }
    }
    void Start()
    {
        own = this;
    }

}
