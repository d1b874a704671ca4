/*
 * Listens on the message broker for brain deaths and respawn-point promotions, and keeps the most
 * recently promoted point as the current one. When a death leaves every team member dead, it waits
 * 1.1 seconds and enables a virtual camera that follows the respawn point. It then clears the
 * selection, awaits the point's Respawn, selects the first selectable member and disables the
 * camera again. With no current point it logs a soft lock and respawns no one. Subscriptions are
 * made in build and removed in onDestroy.
 */
using Cysharp.Threading.Tasks;
using System;
using DalteLix.Newton;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using static ab.fwp.buildor.UnityComponentFetcher;

using Cinemachine;
using MackySoft.SerializeReferenceExtensions;
using DalteLix.Anify;
using UnityEngine.Events;
using fwp.localizator;

public class AutoRespawner : TiniesObject
{
    public static AutoRespawner instance;

    public Cinemachine.CinemachineVirtualCamera respawnCam;

    private IRespawnPoint currentRespawnPoint = null;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.lanravex);

    public MonoBehaviour RespawnMono => currentRespawnPoint as MonoBehaviour;
    /// <summary>
    /// For a Unity object this uses Unity's overloaded inequality, so a destroyed respawn point
    /// counts as missing; any other implementation gets a plain null check.
    /// </summary>
    public bool HasRespawn => currentRespawnPoint is UnityEngine.Object unityRespawn ? unityRespawn != null : currentRespawnPoint != null;
    public bool IsActiveRespawn(IRespawnPoint b) 
        => HasRespawn && currentRespawnPoint == b;
    protected override void build()
    {
        instance = this;
        base.build();

        // The camera stays off until a team-wide respawn runs.
        respawnCam.enabled = false;

        MessageBroker.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
        MessageBroker.instance.Subscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MessageBroker.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
        MessageBroker.instance.Unsubscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
    }
    
    private void OnRespawnPointPromoted(in MessagePayload<PromoteRespawnPointEvent> msg)
    {

        currentRespawnPoint = msg.data.respawnPoint;
    }

    public bool RespawnPointConfigured()
    {
        return HasRespawn;
    }

    private void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        // This check runs on every death event, so the respawn starts only from the death that
        // leaves no one alive.
        if (AllTeamMembersAreDead())
        {
            // The UniTaskVoid is started without being awaited, so the handler returns at once and
            // the respawn sequence runs on its own.
            RespawnEveryone();
        }
    }

    private bool AllTeamMembersAreDead()
        => Singleton<TinyTeam>.instance.AreAllMembersDead();

    private async UniTaskVoid RespawnEveryone()
    {
        // The current point is checked again here because it can be replaced or destroyed between
        // promotion and the team's last death.
        if (!HasRespawn)
        {
            TiniesCoreLogs.logSoftLock("There is no active checkpoint. The team is forever gone :'(", this);
            return;
        }

        // The 1100 ms pause comes before the camera switch and before anything is respawned.
        await UniTask.Delay(1100);

        SetupAndActivateRespawnCam();

        // The selection is cleared before the respawn is awaited and is given back only after it
        // completes, through SelectRandomTiny.
        TinySelector.instance.deselectTinies();
        await currentRespawnPoint.Respawn();
        SelectRandomTiny();

        DeactivateRespawnCam();
    }

    private void SetupAndActivateRespawnCam()
    {
        if (!HasRespawn)
        {
            Debug.LogError("no current respawn ?? should not arrive here");
            return;
        }

        respawnCam.m_Follow = currentRespawnPoint.transform;
        respawnCam.enabled = true;
    }

    private void DeactivateRespawnCam()
    {
        respawnCam.enabled = false;
    }

    private void SelectRandomTiny()
    {
        TinySelector.instance.setControllableSelection(Singleton<TinyTeam>.instance.GetFirstSelectableMember());
    }

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus( HasRespawn, "has respawn")
            + "\ncurrent iRespawn: " + currentRespawnPoint
            + "\ncurrent mono.respawn: " + RespawnMono;
    }
}
