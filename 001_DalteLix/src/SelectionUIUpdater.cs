/*
 * Keeps the scene's SelectionUI in step with the team. On setup, and on each member added or
 * removed, it rebuilds the UI; on a selection change it switches the UI to that tiny. A rebuild
 * deactivates the UI first. It then reactivates it with every team signature, but only when the
 * team has more than two members, and points it at the selected tiny from the controllables queue.
 * The updating flag skips team events while a rebuild runs, and cts lets destruction cancel a
 * pending deactivation.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using System.Threading;
using DalteLix.Singleton;

public class SelectionUIUpdater : TiniesObject
{
    SelectionUI ui;
    bool updating;
    CancellationTokenSource cts;

    /// <summary>
    /// Looks up the UI only if none is set yet, then starts a first rebuild before subscribing to
    /// the team and selector events.
    /// </summary>
    protected override void setupInternal()
    {
        base.setupInternal();
        if(ui == null)
        {
            ui = FindAnyObjectByType<SelectionUI>();
        }
        UpdateTiniesList().Forget();

        Singleton<TinyTeam>.instance.teamMemberAdded += OnTeamChanged;
        Singleton<TinyTeam>.instance.teamMemberRemoved += OnTeamChanged;
        TinySelector.instance.onSelectionChanged += OnSelectionChanged;
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        Singleton<TinyTeam>.instance.teamMemberAdded -= OnTeamChanged;
        Singleton<TinyTeam>.instance.teamMemberRemoved -= OnTeamChanged;
        TinySelector.instance.onSelectionChanged -= OnSelectionChanged;

        cts?.Cancel();
        cts?.Dispose();
        cts = null;
        ui.Deactivate().Forget();
    }

    void OnTeamChanged(BrainCritterTiny member)
    {
        // Changes that arrive during a rebuild are not queued; the running rebuild reads the team
        // only after its deactivation await.
        if (!updating)
        {
            UpdateTiniesList().Forget();
        }
    }

    async UniTaskVoid UpdateTiniesList()
    {
        using (cts = new CancellationTokenSource())
        {
            updating = true;

            await ui.Deactivate(cts.Token);

            // With two or fewer members the UI stays deactivated. Example: a team of 3 shows three
            // signatures, a team of 2 shows none.
            if (Singleton<TinyTeam>.instance.Count > 2)
            {
                ui.Activate(Singleton<TinyTeam>.instance
                .Select(tiny => tiny.signature)
                );

                ui.SwitchTo(TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>()?.signature);
            }


            updating = false;
        }
        // Cleared so that onDestroy does not cancel a source the using block has already disposed.
        cts = null;
    }

    void OnSelectionChanged(ISelectable newSelection)
    {
        // Ignores selections that are not tiny team members.
        if (newSelection is BrainCritterTiny tiny && Singleton<TinyTeam>.instance.Contains(tiny))
        {
            ui.SwitchTo(tiny.signature);
        }

    }
}
