/*
 * Declares two serializable wrappers around one string each, a miome and a job identity, both
 * starting empty.
 */
using System;

[Serializable]
public class MakerMiomeSelector
{
	public string miome = string.Empty;
}


[Serializable]
public class TinyJobSelector
{
	public string identity = string.Empty;
}
