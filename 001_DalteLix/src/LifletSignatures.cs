/*
 * A signature book that accepts a signature if any listed encyclopedia book holds it or it appears
 * in specifics. injectContentToEncyclopedia adds its encyclopedia-type signatures to the live
 * Encyclopedia. apply() hands the whole liflet to Encyclopedia.injectLiflet instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalteLix.Singleton;

using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Liflets/+signatures", order = 1)]
public class LifletSignatures : SignatureBook<DataSignature>
{
	[Header("Liflet")]

	[Header("helpers to fill pages")]
	public List<BookEncyclopedia> books;

	public List<DataSignature> specifics;

	public void apply()
	{
		Encyclopedia.injectLiflet(this);
	}

	/// <summary>
	/// Books are checked first and null books are skipped. The specifics list is only the fallback.
	/// </summary>
	protected override bool isCompat(DataSignature candid)
	{
		foreach (var book in books)
		{
			if (book == null) continue;
			if (book.hasSignature(candid)) return true;
		}

		if (specifics.Contains(candid)) return true;
		return false;
	}

	public void injectContentToEncyclopedia()
	{
		// Without a live encyclopedia this logs an error and injects nothing.
		if (Encyclopedia.Instance == null)
		{
			Debug.LogError("no instance of encyclo ? can't inject");
			return;
		}

		var list = getSignatures<SignatureEncyclopedia>();
		foreach (var sign in list)
		{
			if (sign == null) continue; ;
			Encyclopedia.Instance.AddItem(sign);
		}
	}

	[Obsolete("use catalog")]
	public static void editorInjectUser()
	{
	}
}
