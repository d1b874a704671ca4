using System;
using UnityEngine;

namespace fwp.localizator.dialog
{
    public interface iDialogLine
    {
    }

    /// <summary>
    /// A dialog asset: a sequence of lines whose texts are in the sheets. Its uid is the asset name.
    /// </summary>
    public abstract class LocaDialogData : ScriptableObject
    {
        public string getDialogUid() => name;

        public abstract Type getLineDataType();

        public abstract iDialogLine[] getLines();
    }

    /// <summary>
    /// One line of a dialog; uid is its key in the sheets.
    /// </summary>
    [Serializable]
    public class LocaDialogLineData : iDialogLine
    {
        public string uid;

        public LocaDialogLineData(string uid)
        {
            this.uid = uid;
        }

        public override string ToString()
        {
            return "line:" + uid;
        }
    }
}
