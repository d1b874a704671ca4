/*
 * Atom type that adds no behaviour to TiniesAtom.
 */
using UnityEngine;

public class Plant : TiniesAtom
{

}
