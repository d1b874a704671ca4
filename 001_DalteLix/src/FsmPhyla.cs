/*
 * A serializable wrapper holding one Phyla of each supported kind; Value returns the one selected
 * by type.
 */
using System;
using UnityEngine;
using DalteLix.Phyla;
using HutongGames.PlayMaker;

[Serializable]
public class FsmPhyla
{ 
	public enum PhylaType { Bubble, Particle }
	public PhylaType type;

	//define new phyla here
	public FsmPhylaBubble fsmPhylaBubble;	
	public FsmPhylaParticle fsmPhylaParticle;

	//refer to new phyla here
	public Phyla Value
    {
        get
        {
            switch (type)
            {
				case PhylaType.Bubble: return fsmPhylaBubble.Value;
				case PhylaType.Particle: return fsmPhylaParticle.Value;
				// Any type without a case throws, so a new kind needs both a wrapper field and a
				// case here.
				default: throw new NotSupportedException();
            }
        }
    }

	[Serializable]
	public class FsmPhylaBubble
	{
		public PhylaBubble Value;
	}

	[Serializable]
	public class FsmPhylaParticle
	{
		public PhylaParticle Value;
	}
}
