// Stand-in for the phone's native share plug-in: records what it was handed; nothing is shared.
using System.Collections.Generic;
using UnityEngine;

public class SharePluginiOS
{
    public static List<object[]> shared = new List<object[]>();
    static SharePluginiOS() { Engine.resetting += () => shared.Clear(); }
    public static void share(int type, string text, string image, string url)
    {
        shared.Add(new object[] { type, text, image, url });
    }
}
