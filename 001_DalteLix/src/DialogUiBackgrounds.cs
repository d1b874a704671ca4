/*
 * Maps a biome to a background sprite by fixed array position: village 0, swamp 1, canopy 2,
 * desert 3.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/UI/DialogUiBackgrounds", order = 1)]
public class DialogUiBackgrounds : ScriptableObject
{
    [SerializeField] Sprite[] bkgs_img;

    public Sprite GetBackground(TinyBiome biome)
    {
        switch (biome)
        {
            case TinyBiome.village: return bkgs_img[0];
            case TinyBiome.swamp: return bkgs_img[1];
            case TinyBiome.canopy: return bkgs_img[2];
            case TinyBiome.desert: return bkgs_img[3];
        }
        // Any other biome falls back to the village slot, index 0.
        return bkgs_img[0];
    }
}
