/*
 * Dialog mind that registers itself as LocalizatorMinds.Dialogs when constructed and uses
 * DataTiniesDialog as its dialog type.
 */
using fwp.localizator;
using System;

public class TiniesDialog : DialogsMind {
    public TiniesDialog() : base() {
        LocalizatorMinds.Dialogs = this;
    }

    protected override Type getDialogType() {
        return typeof(DataTiniesDialog);
    }
}
