// Stand-in of NGUI's UIRoot for running the game here: the root of the UI, with its scale values.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int activeHeight = 720;

    public float pixelSizeAdjustment
    {
        get { return 1f; }
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}
