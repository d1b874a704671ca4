/*
 * Indexes the major conditions by name at build time so that isUnlocked can answer by name. An
 * unknown name gives false, and duplicate names make Dictionary.Add throw during build.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardianMajorEvents : TiniesAtom
{
    public static GuardianMajorEvents instance;
    public DataCondevMajor[] majors;
    Dictionary<string,DataCondevMajor> _majors;

    protected override void build()
    {
        base.build();
        instance = this;

        _majors = new Dictionary<string, DataCondevMajor>();
        foreach (var major in majors)
        {
            _majors.Add(major.Name, major);
        }
    }

    public bool isUnlocked(string muid)
    {
        if (!_majors.ContainsKey(muid))
            return false;
        return _majors[muid].IsSatisfied;
    }
}
