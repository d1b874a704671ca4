/*
 * Builds a text label for an owner object to use in log lines, computed on first use and then
 * cached. For a Component, Path uses the full transform chain in edit mode but only parent/name
 * while playing, and it always ends with the owner's runtime type in angle brackets. ToString
 * caches Path a second time in _stamp.
 */
using UnityEngine;

namespace ab.fwp.debugor
{
    /**
     * Leaking on garbage collection. Limit amount of these or make them allocates only on editor.
     *
     *  use Stamp.Path  to find game object
     *
     *
     *  previusly
     *      nameHierarchy
     */
    public class DebugStamp
    {
        object _owner;
        string _stamp;
        string _path;

        public override string ToString()
        {
            // Computed once, so later renames or reparenting do not change the label.
            if (_stamp == null)
            {
                _stamp = Path;
            }
            return _stamp;
        }

        /// @Short
        string GetTransformPath(Transform t)
        {
            // Recurses up to the root, so C under B under root A yields "A/B/C".
            if (t.parent == null)
            {
                return t.name;
            }
            return GetTransformPath(t.parent) + "/" + t.name;
        }

        /**
         *
         *  prev formatedSelf
         */
        public string Path
        {
            get
            {
                // Returns the cached value, so the transform is read only on the first call.
                if (_path != null)
                {
                    return _path;
                }

                if (_owner != null)
                {
                    // An owner that is not a Component leaves _path unset, and the final line then
                    // adds only the type.
                    if (_owner as Component != null)
                    {
                        _path = (_owner as Component).transform.name;
                        if (!Application.isPlaying)
                        {
                            _path = GetTransformPath(
                                (_owner as Component).transform
                            );
                        }
                        else
                        {
                            // At runtime only one parent level is added. A component on "Hand"
                            // under "Arm" gives "Arm/Hand".
                            if ((_owner as Component).transform.parent != null)
                            {
                                _path =
                                    (
                                        _owner as Component
                                    ).transform.parent.name
                                    + "/"
                                    + _path;
                            }
                        }
                    }
                }
                else
                {
                    _path = string.Empty;
                }

                // Continuing the example, the result is "./Arm/Hand<MyType>", where MyType is the
                // owner's full type name.
                _path = "./" + _path + "<" + _owner.GetType().ToString() + ">";

                return _path;
            }
        }

        public DebugStamp(object owner)
        {
            _owner = owner;
        }

        public static string getTimestamp()
        {
            // At frame 120, returns "@120".
            return string.Format("@{0}", Time.frameCount);
        }

        /// @SuperShort
        public static string getFieldHexColored(string field, string color)
        {
            // Wraps the field in Unity rich-text color tags. color is a hex string without the
            // '#'.
            return "<color=#" + color + ">" + field + "</color>";
        }
    }
}
