/*
 * Setup extension that clears the runtime save and then writes it out immediately.
 */
using UnityEngine;

public class GextClearSave
    : AlbeVoetupExtension
    {
        override public void exec()
        {
            SaveMgr.SaveRuntime.clear("game.setup.clear.save");
            SaveMgr.saveInstant();
        }
    }
