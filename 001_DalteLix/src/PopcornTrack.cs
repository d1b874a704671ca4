using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Component = UnityEngine.Component;

public class PopcornTrack
{
	public const string path_separator = ".";

	public PlayableBinding bind;
	public TrackAsset track;

	// reserved
	public string bindType; // camera / tiny / plant (??)
	public string job; // visual: tiny job  / camera: camera type

	public bool visual; // false == logic object (shouldn't disappear -- except on killing/luring)

	// candidate : either discreet object on the scene OR internal instantiation (eg: by job, save file, creation factory, etc)
	public Component candidate; // valid reference to the exposed animator (eg: npc GO) -- could be located anywhere (unrooted trash/factory/idle)
	public iTiniesFactoryObject candidateFacto; // will remove unrooted instance if not null -- call ".release(director)" to do so

	private GameObject dummy;
	public Transform dummyRoot;
	public Vector3 dummyPosition;

	public bool HasDummy => dummy != null;
	public bool IsBind => candidate != null;
	public bool NeedRelease => candidate != null && candidateFacto != null;

	/// <summary>
	/// Splits the stream name at the first dot: "tiny.npc.visual" gives bindType "tiny", job "npc",
	/// visual true.
	/// </summary>
	public PopcornTrack(PlayableBinding bind, PlayableDirector director)
	{
		this.bind = bind;
		track = bind.sourceObject as TrackAsset;

		// decompose job & bind type
		var stream = bind.streamName;
		job = stream;
		bind.streamName.Split(path_separator);
		bindType = stream.Substring(0, stream.IndexOf(path_separator));
		job = bind.streamName.Substring(bind.streamName.IndexOf(path_separator)+1);
		visual = job.EndsWith("visual");
		if(visual)
		{
			job = job.Substring(0, Mathf.Max(0, job.LastIndexOf(path_separator)));
			
		}

		// create a dummy
		if (visual)
		{
			// A visual track's placeholder is the animator's grandparent; its parent and position
			// are kept, then it is destroyed.
			var animator = director.GetGenericBinding(track) as Animator;
			if(animator != null)
			{
				dummy = animator.transform.parent.parent.gameObject;
				dummyRoot = dummy.transform.parent;
				dummyPosition = dummy.transform.position;

				GameObject.Destroy(dummy);
			}
		} // visual level
	} // ctor




	public void setBinding(PlayableDirector director, Component target)
	{
		// A track binds once; release must run before another target can bind.
		if (IsBind)
			return;

		candidate = target;
		if (candidate is BrainBase brain)
			BrainUtility.SetPhysicsActive(brain, false); // no physic with director

		director.SetGenericBinding(track, candidate);
	} // setBinding

	public void release(PlayableDirector director)
	{
		if (!IsBind)
			return;
		// Only factory-provided candidates are released; scene objects stay bound.
		if (!NeedRelease)
			return;

		director.playableAsset.outputs.ToList().ForEach(output =>
		{
			if(output.sourceObject == track)
			{
				Animator anim = null;
				if (anim != null)
					anim.enabled = false;
				director.SetGenericBinding(output.sourceObject, null);
				
				// removes animator values after the dummy release
				PropertyName prop = new PropertyName(track.name);
				// Clears the exposed reference named after the track so stale animator values do
				// not linger.
				director.ClearReferenceValue(prop);

				if (anim != null)
					anim.enabled = true;
			}
		});

		// show npc models
		if(candidateFacto is BrainFactoryCandidate factoryCandidate)
		{
			factoryCandidate.transform.localScale = Vector3.one;

			// not for the camera, will send npc to factory on loading screen
			if (factoryCandidate.IsUnrooted) // only for unrooted
			{
				factoryCandidate.moveToBucket();
			}
		}

		if (candidate is BrainBase brain)
			BrainUtility.SetPhysicsActive(brain, true);

		candidate = null;
		candidateFacto = null;
	} // release
} // PopcornTrack
