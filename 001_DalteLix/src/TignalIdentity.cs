/*
 * Time-jump marker that also carries a string uid.
 */
using UnityEngine;


public class TignalIdentity : TignalTimeJump
{
	public string uid;
}
