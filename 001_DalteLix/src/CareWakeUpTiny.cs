/*
 * An empty subclass of OisterCareActivableTiny that adds no behaviour of its own.
 */
using UnityEngine;

public class CareWakeUpTiny : OisterCareActivableTiny {
}
