/*
 * A biome settings asset: a uid, a flag that locks tiny selection, and optional starlight and
 * camera blend settings that are applied on request.
 */
using UnityEngine;


/// <summary>
/// scriptable with details for a biome.
/// stuff like starlight can be done here.
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Biomes/new biome settings", order = 1)]
public class DataBiome : TiniesScriptable
{    
    [BiomeStringPicker]
    public string biomeUid;

    [Tooltip("dans cette region on ne pourra pas changer de tiny")]
    public bool lockTinySelection;

    public DataStarlightProfil starlightProfil;
    public Cinemachine.CinemachineBlenderSettings blendSettings;

    public void applyStartlight()
    {
        // With no profile assigned, the current starlight is left as it is.
        if(starlightProfil != null)
        {
            Starlight.mgr?.swapProfil(starlightProfil, true);
        }
    }

    public void applyBlends()
    {
        if( blendSettings != null ) {
            // Replaces the custom blends on the camera brain; an unset asset keeps the previous
            // blends.
            TiniesCameraMgrCinemachine.cinema.brainCamera.m_CustomBlends = blendSettings;
        }
    }

    protected override void reactValidate(bool force = false)
    {
        base.reactValidate(force);

        // make sure .name match .biomeUid
        if (biomeUid.Length > 0) {
            string name_startlight = "biome_settings_" + biomeUid;
            // With biomeUid "forest", the asset is renamed "biome_settings_forest".
            renameScriptable(name_startlight);
        }
    }
}
