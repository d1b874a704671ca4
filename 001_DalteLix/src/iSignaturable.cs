/*
 * Contract for objects that can return their DataSignature.
 */
using UnityEngine;

public interface iSignaturable
{
    public DataSignature GetSignature();
}
