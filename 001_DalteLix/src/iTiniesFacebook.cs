/*
 * Empty marker interface extending IFacebook; implementers need only IFacebook's members.
 */
using fwp.industries.facebook;
using UnityEngine;
using UnityEngine.Rendering;

public interface iTiniesFacebook : IFacebook
{
}
