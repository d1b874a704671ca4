using UnityEngine;

/// <summary>
/// Maping system have different elements that can be referred as placement.
/// ACHIEVEMENTS MapGame has placement (can be viewed within map achievments)
/// CODEX MapGame has placement (can be viewed within map locations)
/// ITEMS itemVolume, supplies, additions can be signaturable/instantiate
/// 
/// This mapAnchor interface could allow non-miomeObject seen on map (textures ...)
/// </summary>
public interface iMapAnchor : iSignaturable
{
    /// <summary>
    /// Transform used to place this anchor. Its identity comes from GetSignature in iSignaturable.
    /// </summary>
    Transform GetAlignPivot();

}
