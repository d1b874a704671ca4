using System.Collections;
using UnityEngine;

/// <summary>
/// Text drawn over the game for a few seconds at startup, in the corner given by the alignment.
/// </summary>
public abstract class DebugBootOverlay : MonoBehaviour
{
    const float displayDuration = 5f;
    const float width = 400f;
    const float height = 300f;
    const float margin = 10f;

    string content;

    public static T DisplayOnStartup<T>() where T : DebugBootOverlay
    {
        var go = new GameObject("[" + typeof(T).Name + "]");
        DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    IEnumerator Start()
    {
        yield return execDelay();
        content = getContent();
        yield return new WaitForSecondsRealtime(displayDuration);
        Destroy(gameObject);
    }

    protected virtual IEnumerator execDelay()
    {
        yield return null;
    }

    protected virtual TextAnchor getAlignement()
    {
        return TextAnchor.UpperLeft;
    }

    protected abstract string getContent();

    void OnGUI()
    {
        if (string.IsNullOrEmpty(content)) return;
        GUI.Label(solveRect(getAlignement()), content);
    }

    /// <summary>
    /// Column and row of the box follow the anchor: 0 left/upper, 1 center/middle, 2 right/lower.
    /// </summary>
    static Rect solveRect(TextAnchor anchor)
    {
        int col = (int)anchor % 3;
        int row = (int)anchor / 3;
        float x = margin + (Screen.width - width - 2f * margin) * col * 0.5f;
        float y = margin + (Screen.height - height - 2f * margin) * row * 0.5f;
        return new Rect(x, y, width, height);
    }
}
