/*
 * Base for setup steps that AlbeVoetup runs synchronously through exec, in component order.
 */
using UnityEngine;

public abstract class AlbeVoetupExtension : MonoBehaviour
{
    public abstract void exec();
}
