/*
 * Debug boot overlay, anchored lower-left, listing the active save, system and ISO languages,
 * demo, festival and debug flags, a missing-guardian warning and the FMOD live-update port. The
 * FMOD line appears only when the running platform maps to a token that matches an FMOD platform
 * type name with live update not disabled.
 */
using System;
using System.Linq;
using FMODUnity;
using DalteLix;
using UnityEngine;
using UnityEngine.InputSystem;

public class TiniesVerboseBoot : DebugBootOverlay {

	protected override TextAnchor getAlignement(){
		return TextAnchor.LowerLeft;
	}

	protected override System.Collections.IEnumerator execDelay(){
		yield return base.execDelay();
		yield return new WaitUntil(()=> EngineBoot.IsBooting);
		yield return new WaitUntil(()=> EngineBoot.IsBooting);
	}

	protected override string getContent(){
		System.Text.StringBuilder sb= new System.Text.StringBuilder();
		// Append, not AppendLine, so the first flag shares this line, as in "features+demo".
		sb.Append("features");
		if(!SaveMgr.HasSave){
			sb.AppendLine("+save(virtual)");
		}else{
			sb.AppendLine("+save:"+SaveMgr.SaveActive.DisplayName);
		}
		sb.AppendLine("+lang.sys:"+fwp.localizator.LanguagesMind.GetApplicatonLanguage().ToString());
		sb.AppendLine("+lang.iso:"+TiniesLanguages.GetIso().ToString());
		if(TiniesStatics.IsDemo){
			sb.AppendLine("+demo");
		}
		if(TiniesStatics.IsFestival){
			sb.AppendLine("+festival");
		}
		if(TiniesStatics.IsDebug){
			sb.AppendLine("+debug");
		}

		if(GuardianData.Instance==null){
			sb.AppendLine("?guardian missing");
		}

		string solvedFmod=solveFmodLiveUpdate();
		if(!string.IsNullOrEmpty(solvedFmod)){
			sb.AppendLine("+fmod:"+solvedFmod);
		}

		return sb.ToString();
	}

	private string GetPlatformFmod(){
		var currentPlatform = UnityEngine.Application.platform;
		switch (currentPlatform) {
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			return "windows";
		case RuntimePlatform.Switch:
			return "switch";
		default:
			// Unlisted platforms return empty, which suppresses the FMOD line.
			return string.Empty;
		}
	}

	private string solveFmodLiveUpdate(){
		if(Settings.Instance==null){
			return string.Empty;
		}
		var currentPlatform = GetPlatformFmod();
		if (string.IsNullOrEmpty(currentPlatform)){
			return string.Empty;
		}

		foreach (Platform plateform in Settings.Instance.Platforms) {
			// Substring match on the lowercased type name; the first enabled match wins, giving
			// e.g. "windows.live:" plus the port.
			if (plateform.GetType ().ToString().ToLower().Contains(currentPlatform) && plateform.LiveUpdate!=TriStateBool.Disabled) {
				return currentPlatform+".live:"+Settings.Instance.LiveUpdatePort.ToString();
			}
		}
		return string.Empty;
	}
}
