// Stand-in for NGUI's widgets: only the members the game's scripts use. TweenScale jumps to its
// from / to scale at once instead of animating over time.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color;
}

public class UISprite : MonoBehaviour { }

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public void ResetToBeginning() => transform.localScale = from;

    public void PlayForward() => transform.localScale = to;
}
