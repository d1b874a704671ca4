/*
 * Gadget signature with no backing factory, since its factory type is null.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Signatures/gadget", order = 1)]
public class SignatureGadget : SignatureFactory
{
  public override System.Type getFactoryType()
  {
    return null;
  }
}
