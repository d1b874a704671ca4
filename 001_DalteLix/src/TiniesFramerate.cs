/*
 * Static switch between a locked frame rate and an uncapped one, logging the resulting settings
 * after each change.
 */
using UnityEngine;

public static class TiniesFramerate
{
    #region dbg
    static void log()
    {
        Debug.Log("app.framerate:" + Application.targetFrameRate.ToString());
        Debug.Log("app.vsync:" + QualitySettings.vSyncCount.ToString());
    }
    #endregion

    #region api
    public static void lockFramerate()
    {
        // With vSyncCount at 1, Unity ignores targetFrameRate on most platforms, so the display
        // refresh paces frames.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
        log();
    }

    public static void unlockFramerate()
    {
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;
        log();
    }

    public static void toggle(bool locked)
    {
        if (locked)
        {
            lockFramerate();
            return;
        }

        unlockFramerate();
    }
    #endregion
}
