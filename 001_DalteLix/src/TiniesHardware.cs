/*
 * Hardware subclass that appends language and gamepad sections to the base diagnostic text.
 */
using fwp.hardware;
using System.Text;
using UnityEngine.InputSystem;


public class TiniesHardware : Hardware
{
	public static TiniesHardware TInstance
	{
		get
		{
			// Constructs a TiniesHardware when instance is null, then returns instance cast with
			// as, which yields null if instance holds another Hardware type.
			if(instance == null)
				new TiniesHardware();

			return instance as TiniesHardware;
		}
	}

	protected override StringBuilder doStringify()
	{
		var txt = base.doStringify();
		txt.AppendLine();
		txt.AppendLine("[LANGUAGE]");
		txt.AppendLine("lang.sys: " + fwp.localizator.LanguagesMind.GetApplicatonLanguage());
		txt.AppendLine("lang.saved: " + TiniesLanguages.GetIso());
		txt.AppendLine("lang.filter: " + fwp.localizator.LocalizatorMinds.Languages.getApplicatonLanguageFiltered());

		txt.AppendLine();
		txt.AppendLine("[INPUTS]");
		// Prints the current gamepad first and then every connected pad with its index, so the
		// current pad appears twice.
		if(Gamepad.current == null)
			txt.AppendLine("no GamePad plugged");
		else {
			txt.AppendLine($"GamePad.Current:{TiniesControllerSwapper.StrPad(Gamepad.current)}");
			for(int i = 0; i < Gamepad.all.Count; i++)
				txt.AppendLine($"GamePad#{i}: {TiniesControllerSwapper.StrPad(Gamepad.all[i])}");
		}

		return txt;
	}
}
