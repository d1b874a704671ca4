/*
 * Owns a container of Cinemachine virtual cameras that belongs to one kappa. At most one camera is
 * enabled at a time, chosen by the hash of its object name. The container is shown only while the
 * kappa is selected and is detached from the kappa's hierarchy while materialized. Focus points
 * are passed on to a local target group, and the group's asynchronous transitions are run without
 * waiting.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KappaLocalCameraProxy : KappaBase, ISelectable, iTiniesFacebook
{
    [SerializeField] private GameObject camContainer;
    [SerializeField] private string defaultCamera;
    /// <summary>
    /// Intended to be the hash of defaultCamera; Init uses it as the camera that counts as already
    /// active.
    /// </summary>
    [SerializeField, HashOf("defaultCamera")] private int defaultCameraHash;
    [SerializeField] private CinemachineTargetGroupProxy localTargetGroup;

    [SerializeField] private CinemachineVirtualCamera[] vcams_buff;
    private Dictionary<int, CinemachineVirtualCamera> vcams;

    private int currentActiveCamera;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        // Cameras are keyed by Animator.StringToHash of their object names; two cameras with the
        // same name make ToDictionary throw.
        vcams = vcams_buff.ToDictionary(vcam => Animator.StringToHash(vcam.name), vcam => vcam);

        DeactivateAll();
        camContainer.SetActive(false);

        // Marking the default as current makes the following call disable and then re-enable that
        // same camera, leaving exactly one enabled.
        currentActiveCamera = defaultCameraHash;
        SetCameraActiveByName(defaultCamera);

        localTargetGroup.SwitchMainMember(brain.transform);
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);

        if (force)
        {
            // A forced validate refills the buffer from every child camera, inactive ones
            // included.
            vcams_buff = camContainer.GetComponentsInChildren<CinemachineVirtualCamera>(true);
        }
    }

    private void DeactivateAll()
    {
        foreach (var cam in vcams.Values)
        {
            cam.enabled = false;
        }
    }

    public override void materialize()
    {
        base.materialize();
        // Unparenting keeps the cameras from moving with the kappa's transform; dematerialize
        // parents them back so they go with the kappa.
        camContainer.transform.SetParent(null);
    }

    public override void dematerialize()
    {
        base.dematerialize();
        camContainer.transform.SetParent(transform);
    }

    public void SetCameraActiveByName(string name)
    {
        var nameHash = Animator.StringToHash(name);
        SetCameraActiveByNameHash(nameHash);
    }

    public void SetCameraActiveByNameHash(int nameHash)
    {
        // An unknown name leaves the current camera and currentActiveCamera unchanged.
        if (!vcams.ContainsKey(nameHash)) { return; }

        if (vcams.TryGetValue(currentActiveCamera, out var prevCam))
        {
            prevCam.enabled = false;
        }

        vcams[nameHash].enabled = true;
        currentActiveCamera = nameHash;
    }

    public void AddFocusPoint(Transform focusPoint, float weight, float transitionDuration)
    {
        localTargetGroup.AddMember(focusPoint, weight, transitionDuration).Forget();
    }

    public void RemoveFocusPoint(Transform focusPoint, float transitionDuration)
    {
        localTargetGroup.RemoveMember(focusPoint, transitionDuration).Forget();
    }

    void ISelectable.onSelected()
    {
        camContainer.SetActive(true);
    }

    void ISelectable.onUnselected()
    {
        camContainer.SetActive(false);
    }

    bool ISelectable.IsSelectable()
    {
        return true;
    }
}
