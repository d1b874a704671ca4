/*
 * An animotion controller whose progress copies the referenced QTE's progress once per frame in
 * Update.
 */
using DalteLix.Animotion;
using DalteLix.Phyla;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class QTEAnimotionController : AnimotionController
{
	[SerializeField] private QTE qte;

	void Update()
	{
		progress = qte.progress;
	}
}
