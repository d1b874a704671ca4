/*
 * Deprecated alias of BookEncyclopedia with its own create-menu entry and no members.
 */
using UnityEngine;

[System.Obsolete("use bookencyclo")]
[CreateAssetMenu(menuName = "Lanravex/Collections/Books/identities", order = 1)]
public class BookIdentities : BookEncyclopedia
{
}
