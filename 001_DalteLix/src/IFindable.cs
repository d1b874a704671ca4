/*
 * Something a BrainBase can find: it says whether it is findable and whether a brain satisfies it,
 * and is told when it is found or unfound.
 */
using UnityEngine;

public interface IFindable
{
    Transform transform { get; }

    bool IsFindable();
    bool IsSatisfiedBy(BrainBase brain);
    void FoundBy(BrainBase brain, bool isSelection);
    void UnfoundBy(BrainBase brain, bool isSelection);
}
