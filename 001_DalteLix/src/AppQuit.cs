#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine;
using UnityEngine.InputSystem;
using debugor;

public class AppQuit : DebugLayer
{
    protected override string GetTabDescription() => "app.quitter";
    protected override void create()
    {
        base.create();

        mods.Add(new ModuleTapScreen(this, new Vector2(0.75f, 0.75f), Vector2.one, 5));
        mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys { defaultKey = Key.Delete }));
    }

    protected override void drawContent()
    {
        base.drawContent();
        if (drawButton("quit"))
            quit();
    }

    void quit()
    {
        Debug.LogWarning("quit");
        Application.Quit();
    }
}
