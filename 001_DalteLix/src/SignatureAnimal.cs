/*
 * Encyclopedia signature for animals, with a create-menu entry and no added members.
 */
using UnityEngine;
using static TiniesLanguages;
using UnityEngine.Rendering;


[CreateAssetMenu(menuName = "Lanravex/Signatures/animal", order = 1)]
public class SignatureAnimal : SignatureEncyclopedia
{

}
