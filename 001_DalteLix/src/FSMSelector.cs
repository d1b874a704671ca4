/*
 * Pairs each FSM with a list of Ticond conditions, and answers by reference whether a given FSM is
 * among the candidates.
 */
using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;

public class FSMSelector : TiniesObject
{
    [Serializable]
    public struct FSMCandidate
    {
        [SubclassSelector]
        [SerializeReference]
        public DalteLix.Tico.Ticond[] conditions;
        public PlayMakerFSM fsm;
    }

    public FSMCandidate[] candidates;

    public bool has(PlayMakerFSM fsm)
    {
        return candidates.Any(x=>x.fsm == fsm);
    }
}
