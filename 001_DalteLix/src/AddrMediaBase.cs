/*
 * Empty base class for the static audio, video and scene loaders.
 */
using UnityEngine;

public class AddrMediaBase {}
