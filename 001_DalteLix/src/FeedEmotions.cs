/*
 * Holds one inspector-selected Phyla subclass instance, serialized by reference, for activity.
 */
using DalteLix.Phyla;
using UnityEngine;


public class FeedEmotions : MonoBehaviour
{
    [Header("phylas on available content")]
    [SerializeField]
    [SerializeReference, SubclassSelector]
    protected Phyla expressOnActivity;
}
