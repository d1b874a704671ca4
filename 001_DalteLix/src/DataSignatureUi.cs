/*
 * Obsolete empty subclass of DataSignature that adds no members.
 */
using UnityEngine;

[System.Obsolete]
public class DataSignatureUi : DataSignature
{
}
