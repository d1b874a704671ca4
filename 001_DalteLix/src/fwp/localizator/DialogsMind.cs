using System;

namespace fwp.localizator
{
    /// <summary>
    /// Base of the game's dialogs mind; the game tells the type of its dialog assets
    /// (a fwp.localizator.dialog.LocaDialogData).
    /// </summary>
    public abstract class DialogsMind : LocalizationMind
    {
        protected abstract Type getDialogType();
    }
}
