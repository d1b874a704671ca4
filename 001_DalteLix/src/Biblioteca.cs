/*
 * Maps a signature type to a MetaType by comparing the type's name string: only SignatureTiny
 * gives tiny, and every other type gives none.
 */
using UnityEngine;
using FMODUnity;
using System.Diagnostics.Tracing;
using FMOD.Studio;
using Cysharp.Threading.Tasks;

#region guardian

public static class Biblioteca
{

    public static MetaType getMetaBySignatureType<Signature>() where Signature : SignatureEncyclopedia
    {
        var s = typeof(Signature).ToString();
        if (s == "SignatureTiny") return MetaType.tiny;

        return MetaType.none;
    }
}

#endregion
