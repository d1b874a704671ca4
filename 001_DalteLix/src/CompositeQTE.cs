/*
 * An abstract QTE that holds a list of sub-QTEs and exposes them to subclasses through the indexer
 * and count. Code can append to the list or clear it. On the first launch with useChildren set,
 * the list is replaced by every QTE under this object, inactive ones included, except this one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using System.Linq;

public abstract class CompositeQTE : QTE
{
	[SerializeField] private bool useChildren = true;
	[SerializeField] private QTE[] qtes;
	bool init;
	protected QTE this[int i] => qtes[i];
	protected int count => qtes.Length;

	/// <summary>
	/// Builds a new array one slot longer and copies the old entries over before appending.
	/// </summary>
	public void AssignQTE(QTE qteToAdd)
	{
		QTE[] newQTEs = new QTE[qtes.Length + 1];	
		for(int i = 0; i < qtes.Length; ++i)
		{
			newQTEs[i] = qtes[i];
		}
		newQTEs[qtes.Length] = qteToAdd;
		qtes = newQTEs;
	}

	public void ResetQTEList()
	{
		qtes = new QTE[0];
	}

	protected override void OnLaunch()
	{
		base.OnLaunch();
		// The init flag limits the child scan to the first launch, and that scan discards anything
		// assigned earlier.
		if (!init)
		{
			init = true;
			if (useChildren)
				qtes = GetComponentsInChildren<QTE>(true).Where(qte => qte != this).ToArray();
		}
	}
}
