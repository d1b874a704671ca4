/*
 * A debug tab that shows what the input controller is doing. Each time the tab becomes visible it
 * looks up an InputViewer once, keeps it, and calls setup on it. Each draw prints the viewer's
 * controller state as a label, or a placeholder when no viewer exists.
 */
using System;
using debugor;
using UnityEngine;

public class DbgorTabInputViewer : DebugLayer
{
    private InputViewer iv;
    protected override string GetTabDescription()
    {
        return "input controller reaction";
    }

    public override string getTabName()
    {
        return "inputs";
    }

    protected override void reactVisible()
    {
        base.reactVisible();
        if (iv == null)
        {
            // The search includes inactive objects, so a disabled viewer is still found. The
            // result is cached in iv, so later visibility changes skip the search.
            iv = UnityEngine.Object.FindAnyObjectByType<InputViewer>(FindObjectsInactive.Include);
            if (iv == null)
            {
                UnityEngine.Debug.LogWarning("no input viewer to log ?");
            }
        }
        if(iv!=null)
            iv.setup();
    }

    protected override void drawContent()
    {
        base.drawContent();

        string content=string.Empty;
        
        if (iv == null) {
            content = "missing <InputViewer> instance";
        } 
            
        // If the viewer exists but has no controller state, content stays empty and an empty label
        // is drawn.
        if (iv != null && iv.controllerState != null)
        {
            content = iv.controllerState.stringify();
        }
        
        drawLabel(content,300,20);
        
    }
}
