/*
 * Spawner component placed in a miome scene. It owns a spawn uid, finds matching spawners among
 * the loaded ones, and spawns critter teams at its position. doSpawn asks the subclass for job ids
 * and starts a coroutine: preSpawn, then spawnTinies requests and places the critters, then the
 * coroutine waits for each one to be ready, moves it to the spawned list and reports the first
 * one. Static lookups read all spawners; in play mode that is the TinyFacebook group, joined in
 * build and left in onDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cysharp.Threading.Tasks;
using fwp.industries.facebook;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public abstract class LDTSpawner : TiniesObject, ILDSpawnable, iMiomeObject, iTiniesFacebook, IFacebook, IRespawnPoint, iStreamCrawler {
	/// <summary>
	/// Uids that begin with this prefix mark arrival spawners. The other constants are built onto
	/// it, so arr_retour_explo is "arr_retour_explo".
	/// </summary>
	public const string arr_prefix = "arr_";
	public const string arr_retours = arr_prefix + "retour_";

	public const string arr_retour_explo = arr_retours + "explo";
	public const string arr_test = arr_prefix + "test";
	/// <summary>
	/// Serialized spawn uid. validateInstance makes it start with namePrefix() and copies it to the
	/// GameObject name.
	/// </summary>
	[SerializeField] protected string spwUid = "default";
	/// <summary>
	/// Replace removes every occurrence of the prefix, not only the leading one. With prefix
	/// "arr_", "arr_test" gives "test".
	/// </summary>
	public string uidNoPrefix {
		get {
			string uid = GetSpawnerUid();
			if (uid.StartsWith(namePrefix())) {
				uid = uid.Replace(namePrefix(),string.Empty);
			}
			return uid;
		}
	}
	/// <summary>
	/// Joins the miome uid and the spawner uid with '/', the form that matchSignature(string)
	/// splits and matchSpawnUid trims.
	/// </summary>
	public String UserUid {
		get {
			return GetMiomeUid() + "/" + GetSpawnerUid();
		}
	}

	public String GetObjectName() {
		return base.name;
	}


	public String GetSerialUid() {
		return null;
	}


	/// <summary>
	/// Drops the last '_' segment of the scene name only when the name has three or more segments.
	/// "a_b_c" gives "a_b", while "a_b" is returned unchanged.
	/// </summary>
	public string miomeLayerFiltered {
		get {
			string sceneName = gameObject.scene.name;
			string[] split = sceneName.Split("_");
			if (split.Length > 2) {
				string filtered = sceneName.Remove(sceneName.LastIndexOf('_'));
				return filtered;
			}

			return sceneName;
		}
	}

	public String GetMiomeUid() {
		return MiomeSignature.extractBiomeMiomeUid(gameObject.scene.name);
	}

	public virtual String GetSpawnerUid() {
		return spwUid;
	}

	public bool Match(String other) {
		return GetSpawnerUid() == other;
	}

	public bool Match(InfoConnector connector) {
		return GetSpawnerUid() == connector.Destination;
	}

	public bool FilterEndWithSpawnUid(String filter) {
		return GetSpawnerUid().EndsWith(filter);
	}

	/// <summary>
	/// spawning holds critters placed by spawnTinies that are not yet ready. The doSpawn coroutine
	/// moves them one by one, in order, into spawned.
	/// </summary>
	private List<BrainCritterTiny> spawned = new();
	private List<BrainCritterTiny> spawning = new();

	public bool isSpawning() {
		return spawning.Count > 0;
	}

	public MonoBehaviour getCrawlerOwner() {
		return this;
	}

	public bool isCrawling() {
		if (AutoRespawner.instance != null && AutoRespawner.instance.IsActiveRespawn(this)) {
			return true;
		}
		return false;
	}


	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.spawn);
	}

	public bool IsTest
	{
		get { return Match(arr_test); }
	}

	public bool IsArrival
	{
		get { return GetSpawnerUid().StartsWith(arr_prefix); }
	}

	public bool IsRetour
	{
		get { return GetSpawnerUid().StartsWith(arr_retours); }
	}

	protected abstract string namePrefix();

	protected override void build() {
		base.build();
		TinyFacebook.sub(this);
	}

	/// <summary>
	/// Created in setupInternal, so Respawn needs setup to have run. Its position callback gives a
	/// point 2 units above the spawner, shifted horizontally by a random value in [-1.5, 1.5].
	/// </summary>
	DeadTiniesRespawner respawner;

	protected override void setupInternal() {
		base.setupInternal();
		respawner = new DeadTiniesRespawner(0.4f, (_)=>transform.position+ Vector3.up*2 + Vector3.right*Random.Range(-1.5f,1.5f));
	}

	/// <summary>
	/// Undoes the TinyFacebook subscription from build and the stream crawl subscription added by
	/// SetAsCurrentRespawnPoint.
	/// </summary>
	protected override void onDestroy() {
		base.onDestroy();
		TinyFacebook.unsub(this);
		if (TiniesStreamCrawl.instance != null) {
			TiniesStreamCrawl.instance.unsub(this);
		}
	}

	protected override void validateSource(bool force = false) {
		base.validateSource(force);
		if (!string.IsNullOrEmpty(spwUid) & force) {
			forceRename();
		}
	}

	/// <summary>
	/// Example: prefix "arr_" and spwUid "default" become "arr_default", and the GameObject is then
	/// renamed to match. setDirty flags each change.
	/// </summary>
	protected override void validateInstance(bool force = false) {
		base.validateInstance(force);
		string prefix = namePrefix();
		if (!spwUid.StartsWith(prefix)) {
			spwUid = prefix + spwUid;
			setDirty("");
		}
		forceRename();
	}

	private void forceRename() {
		if (name != spwUid) {
			name = spwUid;
			setDirty("");
		}
	}

	/// <summary>
	/// Accepts either a bare uid or a path. Only the part after the last '/' is compared, so
	/// "x/y/arr_test" checks "arr_test".
	/// </summary>
	public bool matchSpawnUid(String uid) {
		if (uid.Contains("/")) { //trim miome path
			uid = uid.Substring(uid.LastIndexOf("/") + 1);
		}
		return solveMatching(uid);
	}

	protected virtual bool solveMatching(String uid) {
		return Match(uid);
	}

	public bool matchSignature(String user) {
		string[] parts = user.Split('/');
		// Needs at least one '/', otherwise indexing parts[1] throws.
		return matchSignature(parts[0], parts[1]);
	}

	public bool matchSignature(String miome, String uid) {
		if (GetMiomeUid() == miome && Match(uid)) {
			return true;
		}
		return false;
	}

	public void ldtEditorPop(string rename) {
		spwUid = rename;
		name = spwUid;
		setDirty("");
	}

	private String[] getSpawnIds() {
		return overrideSpawnIds();
	}

	/// <summary>
	/// A null or empty result makes doSpawn report null without spawning anything.
	/// </summary>
	protected virtual string[] overrideSpawnIds() {
		return null;
	}

	protected void recycleSpawned() {
		foreach (BrainCritterTiny bct in spawned) {
			FactoryTiny.get().recycle(bct);
		}
	}

	protected virtual void preSpawn() {
		spawned.Clear();
		SetAsCurrentRespawnPoint();
	}

	/// <summary>
	/// Announces this spawner through the MessageBroker and registers it with the stream crawl when
	/// one exists.
	/// </summary>
	public void SetAsCurrentRespawnPoint() {
		Singleton<MessageBroker>.instance.Publish(this, new PromoteRespawnPointEvent(this));
		TiniesStreamCrawl.instance?.sub(this);
	}

	/// <summary>
	/// The callback gets null when there are no job ids. Otherwise the coroutine calls it with the
	/// first spawned critter.
	/// </summary>
	public void doSpawn(Action<BrainCritterTiny> onCompletion) {
		string[] spawnIds = getSpawnIds();
		if (spawnIds == null || spawnIds.Length == 0) {
			onCompletion?.Invoke(null);
			return;
		}
		doSpawnSpecifics(spawnIds, onCompletion);
	}

	public void doSpawnSpecifics(string[] jobs, Action<BrainCritterTiny> onCompletion) {
		StartCoroutine(doSpawn(jobs, onCompletion));
	}

	/// <summary>
	/// Critters are drained from spawning in list order, and each is materialized if needed once
	/// IsReadyDelayed is true. The callback therefore fires after the last one is ready, or with
	/// null if spawnTinies added none.
	/// </summary>
	private IEnumerator doSpawn(String[] jobs, Action<BrainCritterTiny> onCompletion = null) {
		if (jobs == null || jobs.Length == 0) {
			Debug.LogError("no jobs given on spawn : " + name, this);
			onCompletion?.Invoke(null);
			yield break;
		}
		preSpawn();

		yield return spawnTinies(jobs);

		if (spawning.Count <= 0) {
			onCompletion?.Invoke(null);
			yield break;
		}

		while (spawning.Count > 0) {
			BrainCritterTiny ret = spawning[0];
			yield return new WaitUntil(() => ret.IsReadyDelayed);
			if (!ret.isMaterialized()) {
				ret.materialize();
			}
			spawned.Add(ret);
			spawning.RemoveAt(0);
		}

		onCompletion?.Invoke(getPrecheckDefaultSelection());
	}

	private BrainCritterTiny getPrecheckDefaultSelection() {
		if (spawned.Count <= 0) {
			Debug.LogWarning("no spawned ?");
			return null;
		}
		BrainCritterTiny current = spawned[0];
		if (current == null) {
			Debug.LogWarning("no default spawned ?");
			return null;
		}
		return current;
	}

	public static LDTSpawner getMiomeDefaultSpawner(Scene sceneContext) {
		if (sceneContext.name.Contains("village")) {
			return getVillageSpawner();
		}
		return null;//explo probably is not spawning anything anymore
	}

	/// <summary>
	/// spawn a in incarnation tiny
	/// </summary>
	/// <returns></returns>
	private IEnumerator spawnTinies(String[] jobsToSpawn) {
		if (jobsToSpawn.Length == 0) {
			Debug.LogError("spawning tinies @"+name+" but spawn ids[] is empty ??");
			Debug.LogError("check for empty preset in spawner editor window");
			yield break;
		}
		// Runs in two passes. It first requests every job from the factory, skipping jobs that
		// come back null, then waits until all are ready before placing any.
		List<BrainCritterTiny> _spawning = new ();
		for (int i = 0; i < jobsToSpawn.Length; i++) {
			String job = jobsToSpawn[i];

			BrainCritterTiny to = FactoryTiny.get().browse(job, true);
			if (to == null) {
				continue;
			}
			_spawning.Add(to);
		}
		
		for (int i = 0; i < _spawning.Count; i++) {
			yield return new WaitUntil(() => _spawning[i].IsReadyDelayed);
		}
		for (int i = 0; i < _spawning.Count; i++) {
			BrainCritterTiny instance = _spawning[i];
			instance.position = transform.position;
			// Offsets are x = -1 for even indices and +1 for odd ones, plus a random value in [-1,
			// 1], with y fixed at 1.5. Index 0 lands between x-2 and x, index 1 between x and x+2.
			Vector2 noise = Vector2.zero;
			noise.x = i % 2 == 0 ? -1 : 1;
			noise.x += Random.Range(-1, 1f);
			noise.y = 1.5f;
			instance.offsetPosition(noise);
			Encyclopedia.Instance.AddItem(instance.signature);
			spawning.Add(instance);
			if (!instance.isMaterialized()) {
				instance.materialize();
			}
			instance.SetPlayable(true);
			instance.SetPhysicsActive(true);
		}
	}

	/// <summary>
	/// Reads the arrival uid from the active save, then returns the first LDTSpawnerArrival that
	/// matchSpawnUid accepts, or null.
	/// </summary>
	public static LDTSpawnerArrival solveArrivalSpawner() {
		InfoConnectorArrival arrival = solveTravelConnector();

		ReadOnlyCollection<LDTSpawner> spwners = getAllSpawners();
		if (spwners.Count <= 0) {
			Debug.LogWarning($"<color=orange>no spawner to be seen here ??</color> (x{spwners.Count})");
			return null;
		}

		foreach (LDTSpawner spawner in spwners) {
			if (spawner is not LDTSpawnerArrival sarrival) {
				continue;
			}
			if (sarrival.matchSpawnUid(arrival.arrival)) {
				return sarrival;
			}
		}
		return null;
	}

	/// <summary>
	/// If there is no save, no GlobalSpawn entry, or no miome in its spawn data, the connector is
	/// returned as newly constructed.
	/// </summary>
	private static InfoConnectorArrival solveTravelConnector() {
		InfoConnectorArrival arrival = new();

		if (SaveMgr.HasSave) {
			GlobalSpawn spawn = SaveMgr.SaveActive.getCoupleInstance<GlobalSpawn>();
			if (spawn == null) {
				Debug.LogWarning("no save spawn settings");
				return arrival;
			}
			if (!spawn.data.spawnData.HasMiome) {
				Debug.LogWarning($"save spawn data invalid ? {spawn.data.spawnData.stringify()}");
			}
			else {
				Debug.Log($"trying to use spawn data :   {spawn.data.spawnData.stringify()}");
				arrival.setupMiomeSignature(spawn.data.spawnData.miome);
				arrival.arrival = spawn.data.spawnData.arr;

				Debug.Log($"save.game.setup.spawn ret :     {arrival.stringify()}");
			}
		}
		
		
		return arrival;
	}
	


	public UniTask Respawn() {
		Singleton<MessageBroker>.instance.Publish(this, new CheckpointRespawnEvent(this));
		return respawner.Respawn();
	}

	/// <summary>
	/// Preference order: the arrival whose uid is exactly arr_test, else the first arrival found,
	/// else the first spawner of any kind.
	/// </summary>
	private static LDTSpawner getDefaultSpawner() {
		ReadOnlyCollection<LDTSpawner> spwners = getAllSpawners();
		if (spwners.Count <= 0) {
			Debug.LogWarning($"<color=orange>no spawner to be seen here ??</color> (x{spwners.Count})");
			return null;
		}

		LDTSpawner def = null;
		for (int i = 0; i < spwners.Count; i++) {
			if (spwners[i].IsArrival) {
				if (spwners[i].IsTest) {
					return spwners[i];
				}
				if (def == null) {
					def = spwners[i];
				}

			}
		}
		if (def != null) {
			return def;
		}


		return spwners[0];
	}

	/// <summary>
	/// Order of checks: a non-empty filter returns the first spawner matching it, or null after
	/// logging every known uid. Failing that, a focused village gives getVillageSpawner,
	/// GameSetup.Existed gives null, and otherwise the first spawner is returned.
	/// </summary>
	public static LDTSpawner getActiveSpawner(string uidFilter = "") {
		LDTSpawner def = null;
		ReadOnlyCollection<LDTSpawner> spwners = getAllSpawners();
		if (spwners.Count <= 0) {
			Debug.LogWarning($"<color=orange>no spawner to be seen here ??</color> (x{spwners.Count})");
			return null;
		}

		//1 : filter
		if (!string.IsNullOrEmpty(uidFilter)) {
			foreach (LDTSpawner spawner in spwners) {
				if (spawner.matchSpawnUid(uidFilter)) {
					return spawner;
				}
			}
			Debug.LogError($"can't locate specific spawner @ {uidFilter}");
			Debug.LogError("out of x"+spwners.Count+" possible spawners : ");
			foreach (LDTSpawner spawner in spwners) {
				Debug.LogError($" - {spawner.GetSpawnerUid()}", spawner);
			}
			return null;
		}

		//2 if focus ? also check admin
		//null if in explo context
		if (MiomesStreamer.isVillageFocused()) {
			def = getVillageSpawner();
			if (def != null) {
				return def;
			}
		}

		//possible blind run : assume tinies already exists and were handled from save
		if (GameSetup.Existed) {
			return null; //not needed : save is handling data so no need to spawn
		}

		//still might be lucky 
		if (spwners.Count > 0) {
			def = spwners[0];
			return def;
		}

		return null;
	}


	/// <summary>
	/// Drops incarnations that are not unlocked; the i-- re-checks the element that shifted into
	/// the removed slot. It then picks one at random through shuffle, and with none left falls back
	/// to the arrival arr_retour_explo.
	/// </summary>
	public static LDTSpawner getVillageSpawner() {
		List<LDTSpawnerIncarnation> incarnations = getSpawnersIncarnations();
		for (int i = 0; i < incarnations.Count; i++) {
			if (!incarnations[i].IsUnlock) {
				incarnations.RemoveAt(i);
				i--;
			}
		}
		if (incarnations.Count > 0) {
			return incarnations.shuffle().First();
		}



		Debug.LogWarning("spawn.village :   no spawner incarnation in village ?");
		Debug.LogWarning($"spawn.village :   using eastward : {LDTSpawner.arr_retour_explo}");
		return getArrival(arr_retour_explo);
	}

	public static List<LDTSpawnerIncarnation> getSpawnersIncarnations() {
		return getFilteredSpawners<LDTSpawnerIncarnation>();
	}
	public static List<LDTSpawnerArrival> getArrivals() {
		return getFilteredSpawners<LDTSpawnerArrival>();
	}
	public static LDTSpawnerArrival getArrival(String uid) {
		List<LDTSpawnerArrival> spawners = getArrivals();
		foreach (LDTSpawnerArrival spwner in spawners) {
			if (spwner.matchSpawnUid(uid)) {
				return spwner;
			}
		}
		Debug.LogWarning($"could not locate arrival #{uid} (out of x{spawners.Count})");
		return null;
	}


	public static ReadOnlyCollection<LDTSpawnerDebug> getAllSpawnersDebug() {
		return new(FindObjectsByType<LDTSpawnerDebug>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));
	}

	/// <summary>
	/// In edit mode the scene is searched directly, excluding inactive objects. In play mode only
	/// spawners that registered through TinyFacebook in build are returned.
	/// </summary>
	public static ReadOnlyCollection<LDTSpawner> getAllSpawners() {
		if (!Application.isPlaying) {
			return new(FindObjectsByType<LDTSpawner>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));
		}
		return TinyFacebook.getGroup<LDTSpawner>();
	}

	private static List<T> getFilteredSpawners<T>() where T : LDTSpawner {
		ReadOnlyCollection<LDTSpawner> spwners = getAllSpawners();
		List<T> ret = new List<T>();
		foreach (LDTSpawner spawner in spwners) {
			if (spawner is not T tspwner) {
				continue;
			}
			ret.Add(tspwner);
		}
		return ret;
	}

	public override string stringifyOneLiner() {
		return "suid:" + GetSpawnerUid();
	}

	string IRespawnPoint.name {
		get { return base.name; }
	}

	Transform IRespawnPoint.transform {
		get { return base.transform; }
	}
}
