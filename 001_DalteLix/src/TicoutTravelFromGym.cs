/*
 * Travels to the village like its base, and also sends an arr_gym_ postcard named after power
 * through the PO&cine post.
 */
using System;
using DalteLix.Singleton;

[Serializable]
public class TicoutTravelFromGym : TicoutTravelToVillage {
    public GameplayFeaturePower power;

    protected override void injectDestination(InfoConnector conn) {
        base.injectDestination(conn);
        PostOffice.fetchPost("PO&cine").sendPostcard($"arr_gym_{power.ToString()}", true);
    }
}
