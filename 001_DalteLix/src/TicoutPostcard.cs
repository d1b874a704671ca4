/*
 * Sends postcardUid to the miome post office found by postOfficeUid. A missing post office logs an
 * error. onDone is called immediately in both cases.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutPostcard : Ticout {
    public string postOfficeUid;
    public string postcardUid;
    public override void Execute(Action onDone) {
        var po = PostOffice.fetchMiomePost(postOfficeUid);
        if ( po == null ) {
            Debug.LogError("no PO # "+postOfficeUid);
            onDone?.Invoke();
            return;
        }
        po.sendPostcard(postcardUid);
        onDone?.Invoke();
    }
}
