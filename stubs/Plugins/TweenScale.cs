// Stand-in of NGUI's TweenScale for running the game here: the scale is set at once.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        go.transform.localScale = scale;
        return go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
    }
}
