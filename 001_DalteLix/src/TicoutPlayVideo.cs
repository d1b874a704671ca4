/*
 * Plays a video or animatic, then travels to a destination. A static flag blocks overlapping runs.
 * The screen is faded to black, and the video overlay is awaited from open to close; if a
 * destination exists, biomes are cleared meanwhile. Afterwards a TicoutTravelToSpecific moves to
 * the miome and arrival. A demo-ending animatic shows the thanks screen instead and never calls
 * onDone.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicoutPlayVideo : Ticout
{
	public DataVideo video;
	public DataAnimatic animatic;
	public LDTSpawnerArrival spawnerArrival;
	/// <summary>
	/// Prefers the animatic over the plain video whenever one is assigned.
	/// </summary>
	private DataVideo Video => animatic? animatic : video;
	[MiomeStringPicker]
	public string miome;
	public string arrival;

	/// <summary>
	/// The flag is static, so it is shared by all instances. A second Execute while one run is
	/// active logs errors and returns without calling onDone.
	/// </summary>
	static bool _exec = false;
	public static bool IsRunning(){
		return _exec;
	}
	public bool HasDestination => spawnerArrival != null || !string.IsNullOrEmpty(miome);
	public override void Execute(Action onDone) {
		if (_exec) {
			Debug.LogError("can't exec ticout video multiple time ; previous one must finish properly");
			Debug.LogError("context should not call the same process again ?");
			return;
		}
		// A spawner arrival overrides the miome and arrival fields by writing its uids into them.
		if(spawnerArrival!=null){
			miome = spawnerArrival.GetMiomeUid();
			arrival = spawnerArrival.GetSpawnerUid();
		}
		TinySelector.instance.unqueueActiveTiny();
		video_playing_wrap(onDone);
	}

	async UniTask video_playing_wrap(Action onDone) {
		_exec = true;
		OverlayVideo ovlv = null;
		if (!CircleFadeTransition.instance.IsBlackScreen) {
			if ( TinySelector.instance.getCurrentTiny()!=null ) {
				await CircleFadeTransition.instance.asyncFadeToSelection(false);
			} else {
				await DalteLix.Fader.Fader.instance.FadeIn();
			}
		}

		var targetVideo = Video;

		OverlayVideo.callVideo(targetVideo, ovl => { ovlv = ovl; });
		// ovlv changes only inside the callVideo callback. This wait ends when the overlay
		// arrives, and the later wait for null depends on that callback firing again with null.
		await UniTask.WaitUntil(() => ovlv != null);
		if(HasDestination){
			await UniTask.WaitForSeconds(1);
			await MiomesStreamer.clearBiomes();
		}
		await UniTask.WaitUntil(() => ovlv == null);
		// The flag is cleared before the demo check, so the demo-end path also releases it.
		_exec = false;

		if(targetVideo is DataAnimatic animatic && TiniesStatics.CutGigaTent && animatic.IsDemoEndAnimatic){
			Terbosity.flow ("animatic.end", "demo.interrupt");
			TiniesScreenThanks.callDemoScreenThanks();
			return;
		}
	
		
		
		if(!HasDestination){
			Debug.LogWarning("TicoutPlayVideo: has <color=red>NO destination</color>");
			Debug.LogWarning(" > potential soft lock ?");
			Debug.LogWarning(" > local miome:" + miome+ " arrival:" + arrival);
		} else {

			new TicoutTravelToSpecific{
				miome = miome,
				arrival = arrival
			}.Execute();
		}

		onDone?.Invoke();
	}
}
