/*
 * An empty BrainBase subclass that adds no members of its own.
 */
using UnityEngine;

public class BrainTinyHeretic : BrainBase
{
}
