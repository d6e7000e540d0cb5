// Stand-ins of NGUI's widgets for running the game here: they keep what they are given and draw
// nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>
    /// The widget's rect in its own space: left, bottom, right, top.
    /// </summary>
    public Vector4 drawingDimensions
    {
        get { return new Vector4(-width / 2f, -height / 2f, width / 2f, height / 2f); }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}
