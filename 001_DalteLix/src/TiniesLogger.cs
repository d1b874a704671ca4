/*
 * Applies one log-level profile at build: editor sessions use editor, player builds use debug when
 * TiniesStatics.IsDebug is set and release otherwise. An unset profile is skipped.
 */
using fwp.logs;
using UnityEngine;

public class TiniesLogger : TiniesAtom
{
    public ProfilLogLevels release;
    public ProfilLogLevels debug;
    public ProfilLogLevels editor;

    protected override void build()
    {
        base.build();

        if (!Application.isEditor) // non-editor sessions
        {
            if (TiniesStatics.IsDebug)
            {
                debug?.apply(); // binaries
                return;
            }

            release?.apply(); // release binaries
            return;
        }

        editor?.apply(); // editor feedbacks
    }
}
