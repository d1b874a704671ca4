/*
 * Adds nothing to the on/off clip feedback; all behaviour is inherited.
 */
using UnityEngine;

public class InRitualFeedback : OnOffAnimotionFeedback
{
}
