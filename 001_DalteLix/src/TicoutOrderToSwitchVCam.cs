/*
 * Activates a virtual camera on the brain's local camera proxy by name hash. Only the hash is
 * passed, and its attribute ties it to vcamName.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToSwitchVCam : TicoutOrder
{
    [SerializeField]
    string vcamName;

    [HashOf(nameof(vcamName))]
    public int vcamNameHash;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaLocalCameraProxy _kappa = brain.GetConcreteCapacityOfType<KappaLocalCameraProxy>();
        _kappa?.SetCameraActiveByNameHash(vcamNameHash);

        onDone?.Invoke();
    }
}
