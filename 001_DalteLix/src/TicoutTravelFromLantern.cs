/*
 * Travels to the village like its base, then signals ArrivalSolver with the animatic's uid.
 */
using DalteLix.Singleton;

[System.Serializable]
public class TicoutTravelFromLantern : TicoutTravelToVillage {
	public DataAnimatic animatic;

	protected override void injectDestination(InfoConnector conn) {
        base.injectDestination(conn);
        ArrivalSolver.signalLantern(animatic.AnimaticUid);
    }
}
