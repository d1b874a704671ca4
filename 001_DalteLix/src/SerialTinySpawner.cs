/*
 * During late setup, spawns one critter of the configured job at this transform if its conditions
 * are met. It keeps the spawned brain for inspection.
 */
using UnityEngine;

public class SerialTinySpawner : TiniesObject
{
    [Header("tiny to spawn")]
    [TinyStringPicker]
    public string job;

    [Header("conditions (ok = spawn)")]
    [SerializeReference,SubclassSelector]
    public DalteLix.Tico.TicondComposite conditions;

    public bool allowDuplicates;

    [Header("debug")]
    [ReadOnly]
    public BrainCritterTiny instance;
    [Tooltip("mark tiny as ephemeral, will be recycled if out of screen")]
    public bool ephemeral;

    [Tooltip("mark tinies so that they can be recycled")]
    public string spawnMark;

    protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.spawn);
	}

    /// <summary>
    /// Null conditions count as satisfied. The spawn options are copied onto a TinySpawner, and
    /// instance is only set when its fetch callback runs.
    /// </summary>
    protected override void setupLate() {
        base.setupLate();
        bool ret = true;
        if (conditions != null)
        {
            ret = conditions.IsSatisfied();
        }
        if (ret)
        {
            TinySpawner fetch = new TinySpawner(job, transform);
            fetch.allowDuplicate = allowDuplicates;
            fetch.ephemeral = ephemeral;
			fetch.spawnMark = spawnMark;
			fetch.fetch((brain) =>
            {
                instance = brain;
            });
        }
    }
}
