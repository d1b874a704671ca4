using Cysharp.Threading.Tasks;
using UnityEngine;
using static UnityEngine.GUILayout;

/// <summary>
/// check if more than one save file present and
/// waits for one to be selected
/// </summary>
public class GextSaveSelection : AlbeVoetupExtensionAsync
{
    string[] saves;
    string selection;
    bool waiting;

    public async override UniTask execAsync()
    {
        saves = SaveMgr.getSaveFiles();
        selection = null;
        // Waits only when there is more than one save file. With zero or one it returns at once.
        if (saves.Length > 1)
        {
            // This blocks setup until selection is non-empty. OnGUI sets selection when a save
            // button is pressed.
            waiting = true;
            await UniTask.WaitUntil(()=>!string.IsNullOrEmpty(selection));
            waiting = false;
            log("save.selection = " + selection);
            solveSelected();
        }
    }

    private void solveSelected()
    {
        if(string.IsNullOrEmpty(selection))
        {
            Debug.LogError("selected malformed save ? " + selection);
            return;
        }
    }

    void OnGUI()
    {
        // The save buttons are drawn only while setup waits for a pick.
        if (!waiting) return;
        saves = SaveMgr.getSaveFiles();
        foreach (var item in saves)
        {
            if (Button(item))
                selection = item;
        }
    }
}
