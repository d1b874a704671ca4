/*
 * FPS counter layer. Each tab update adds the current frame rate into an accumulator, and every
 * half second the average is published and the accumulator reset. The label is drawn near the
 * bottom of the screen and also written into the output statics. It is reachable through a
 * screen-tap module.
 */
using debugor;
using UnityEngine;

public class DebugFpsCounter : DebugLayer
{
    public static DebugFpsCounter instance;

    private float updateInterval = 0.5f;
    private float accum = 0f; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps;
    private string[] numbers;
    private const string label_neg = "NeG";

    public DebugFpsCounter():base()
    {
        instance = this;
        //num infos
        numbers = new string[500];
        for(int i = 0; i < numbers.Length;i++)
            numbers[i] = i.ToString();
        //fps infos
        timeleft = updateInterval;
        mods.Add(
            new ModuleTapScreen(this,new Vector2(0f, .75f),new Vector2(.25f, 1f),2)
        );
    }

    //tabber
    protected override string GetTabDescription()
    {
        return "fps counter";
    }
    public override string getTabName()
    {
        return "fps counter";
    }
    public override void updateTab()
    {
        base.updateTab();
        timeleft -= Time.deltaTime;
        // Adds the frame rate scaled by timeScale. Example: 25 frames of 0.02 s at scale 1 add 50
        // each, so accum = 1250, frames = 25 and fps = 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }

    //drawer
    protected override void drawContent()
    {
        base.drawContent();
        // Places the label 30 pixels above the bottom edge before drawing.
        guiPosition.y = Screen.height - 30;
        drawLabel(solveFpsLabel(),300,20);
    }
    protected override DebugGuiLog solveOutput(DebugGuiLog gui)
    {
        base.solveOutput(gui);
        gui.Statics.clear();
        gui.Statics.append(solveFpsLabel());
        return gui;
    }

    private string solveFpsLabel()
    {
        // Values from 500 up show "499" and negative values show the NeG label; everything else
        // indexes the cache, so 59.8 shows "59".
        int intFps = Mathf.FloorToInt(fps);
        string str;
        if (intFps >= numbers.Length)
        {
            str = numbers[ numbers.Length - 1];
        }
        else
        {
            if(intFps>=0)
            {
                str = numbers[intFps];
            }
            else
            {
                str = label_neg;
            }
        }
        return str;
    }
}
