using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;

/// <summary>
/// pop corn component : create & bind any binding of timeline (tiny generation & camera swapping)
/// </summary>
public class Popcorn : TiniesMiomeObject
{
	[ReadOnly] public PlayableDirector director;

	[Tooltip("will bind on startup")]
	public bool autoBinding = true;

	// runtime
	private List<PopcornTrack> tracks = new();

	#region debug
	protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.popcorn);
	#endregion

	public PopcornPortalReactor reacPortal => GetComponentInChildren<PopcornPortalReactor>();
	public bool IsBinded
	{
		get
		{
			if (tracks.Count <= 0)
				return false;

			foreach (var track in tracks)
			{
				if (track.IsBind)
					return true;
			}

			return false;
		}
	}
	

	protected override void build()
	{
		base.build();

		// Playback is held paused and disabled until bindings are set up.
		if (director != null)
		{
			director?.Pause();
			director.enabled = false;
		}
	} // build

	protected override void validateSource(bool force)
	{
		base.validateSource(force);

		// The director is only looked up when forced, and the object is marked dirty only if one
		// was found.
		if (force && director == null)
		{
			director = GetComponent<PlayableDirector>();

			if (director != null)
				setDirty(alsoValidate: false);
		}
	} // validateSource

	protected override void onMiomeLinked()
	{
		base.onMiomeLinked();

		// Binding starts once the miome link exists, then the popcorn is registered for group
		// lookup by name.
		if (autoBinding)
			bind();

		TinyFacebook.sub(this);
	} // init & validate in the scene

	public override void onMiomeUnloadEarly()
	{
		base.onMiomeUnloadEarly();

		// Disabled before other components unload so the timeline stops driving them.
		director.enabled = false; // stop before any other components
	} // clean before unloading

	#region manual stop
	public void stop()
	{
		director.Stop();
		director.enabled = false;
	} // stop
	#endregion manual stop


	protected override void reactMaterialize()
	{
		base.reactMaterialize();

		// Materialize only re-enables directors meant to play on awake.
		if (director.playOnAwake)
			director.enabled = true;
	} // reactMaterialize

	protected override void reactDematerialize()
	{
		base.reactDematerialize();

		director.enabled = false;

		// Every track is released on dematerialize, returning factory characters and restoring
		// their physics.
		foreach(var track in tracks)
			track.release(director);
		
	} // reactDematerialize

	/// <summary>
	/// (re)bind tracks for a solo Popcorn playback
	/// </summary>
	/// <param name="onBinded">raised on bind done</param>
	public void bind(Action onBinded = null)
	{
		// Playback starts only after bindings finish, since tiny tracks wait across frames.
		StartCoroutine(setupBindings(onDone: () =>
		{
			if (director.playOnAwake)
			{
				if (!director.enabled)
					director.enabled = true;

				director.Play();
			}

			onBinded?.Invoke();
		}));
	} // bind

	/// <summary>
	/// releases the tracks bound to this factory object
	/// </summary>
	/// <param name="target"></param>
	public void unlinkFactoObject(iTiniesFactoryObject target)
	{
		foreach (var track in tracks)
		{
			if (track.candidateFacto == target)
			{
				track.release(director);
			} // candidate found
		} // loop on tracks
	} // unlinkFactoObject


	#region binding
	private PopcornTrack getPopTrack(TrackAsset ta)
	{
		foreach (var pt in tracks)
		{
			if (pt.track == ta)
				return pt;
		}
		return null;
	}
	/// <summary>
	/// Only outputs whose stream name holds a dot, such as "tiny.job", are managed here.
	/// </summary>
	private IEnumerator setupBindings(Action onDone = null)
	{
		var asset = director.playableAsset;
		foreach (var output in asset.outputs)
		{
			var track = output.sourceObject as TrackAsset;

			if (output.streamName.Contains("."))
			{
				var pTrack = getPopTrack(track);
				if (pTrack == null)
					pTrack = new (output, director);


				if (!pTrack.IsBind)
				{
					switch (pTrack.bindType)
					{
						case "camera":
							pTrack.setBinding(director, TiniesCameraMgr.eye.Brain);
							break;


						case "tiny":
							yield return prepTrackTiny(pTrack);
							break;
					} // switch binding type
				}

				tracks.Add(pTrack);
			}
		} // loop on each output

		// Stop, enable, then rebuild so the graph picks up the new bindings.
		director.Stop(); // stop popcorn playback
		director.enabled = true;

		director.RebuildGraph();

		// One frame lets the bound animators attach before callers play.
		yield return null; // wait so that animators hookup

		onDone?.Invoke();
	} // setupBindings

	private IEnumerator prepTrackTiny(PopcornTrack track)
	{
		// Waits until the track's placeholder object has been destroyed.
		yield return new WaitUntil(() => !track.HasDummy);

		if (string.IsNullOrEmpty(track.job))
		{
			Debug.LogError("BINDING FAILED : track job is empty ? can't generate tiny for popcorn:" + gameObject.name, gameObject);
			yield break;
		}

	
		// fetch tiny in wardrobe
		var tiny = fetchTiny(track.job);

		if (track.candidateFacto == tiny)
		{
			Debug.LogWarning("already binded ?");
		}
		
		// wait for it
		yield return new WaitUntil(() => tiny.IsReadyDelayed);

		if (!tiny.isMaterialized())
			tiny.materialize();

		tiny.name = track.bindType + "." + track.job; // just for clarity
		relocate(tiny.gameObject);

		//adapt the tinies position to match with the popcorn track 
		var rootParent = track.dummyRoot;
		// The tiny takes the placeholder's parent and absolute position, raised by 0.1 units.
		tiny.setUnrootedParent(rootParent);

		tiny.position = track.dummyPosition; // absolute

		tiny.position += Vector2.up * 0.1f;

		yield return null;
		track.setBinding(director, tiny.Appearance.getAnimator());
		// Set after binding because setBinding returns early once a candidate exists.
		track.candidateFacto = tiny; // a posteriori because we need track to be bind
	} // prepTrackTiny

	private BrainCritterTiny fetchTiny(string job)
	{
		if (string.IsNullOrEmpty(job))
		{
			Debug.LogError("can't fetch tiny of empty job");
			return null; // vie sauvée
		}

		// The raw job is filtered before the factory lookup; an empty result aborts.
		string fettchJob = StaticSignaturesTinies .filterBindJob(job);
		if (string.IsNullOrEmpty(fettchJob))
		{
			Debug.LogError("can't fetch tiny of empty filtered job (pre-filtered job=" + job + ")");
			return null;
		}

		var tiny = FactoryTiny.@get().browse(fettchJob, true);
		// Fetched characters are taken off player control for the cutscene.
		BrainUtility.SetPlayable(tiny, false);
		return tiny;
	} // fetchTiny

	///<summary>
	/// relocate candidates in order to match our scene
	/// remove persitance stuff aswell
	///</summary>
	private void relocate(GameObject candidate)
	{
		// ensure active
		if (!candidate.activeSelf)
			candidate.SetActive(true);

		// unparent to root scene
		candidate.transform.SetParent(null);

		// locate to our scene
		SceneManager.MoveGameObjectToScene(candidate, gameObject.scene);
	} // relocate
	#endregion binding
	
	/// <summary>
	/// legacy forced autobinding done in editor
	/// </summary>
	/// <param name="cam">main scene camera</param>
	public void edPresetBindings(Camera cam)
	{
		if (cam == null)
			Debug.LogWarning("no camera in context, won't bind it");

		// will overwrite scene bindings
		Debug.Log("(ed)preset.bindings x"+director.playableAsset.outputs.Count());
		foreach (var output in director.playableAsset.outputs)
		{
			var track = output.sourceObject as TrackAsset;
			if (track == null)
				continue;


			// CAMERA
			if (cam != null)
			{
				if (track.name.Contains("camera"))
					director.SetGenericBinding(track, cam);
			}
		} // loop on outputs

	} // edPresetBindings

	public override string stringify()
	{
		var s = base.stringify();
		s += stringifyFormatStatus(director != null, "director");
		if (director != null)
		{
			if (director.playableAsset != null)
				s += "\ndirector.playable"+director.playableAsset.name;

			// valid graph ?
			s += stringifyFormatStatus(director.playableGraph.IsValid(), "director.playable");

			// playing graph ?
			if (director.playableGraph.IsValid())
				s += stringifyFormatStatus(director.playableGraph.IsPlaying(), "director.graph.playing");
		}
		return s;
	} // stringify

	#region getter *** 
	/// <summary>
	/// Returns the first registered popcorn with a matching name, or null.
	/// </summary>
	public static Popcorn GetPopcornFromFacebook(string name)
	{
		var resultList = TinyFacebook.getGroup<Popcorn>();
		
		foreach (var popcorn in resultList)
		{
			if (popcorn.name == name)
				return popcorn;
		} // loop
		
		return null;
	} // GetPopcornFromFacebook
	#endregion getter
} // Popcorn
