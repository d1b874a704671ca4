/*
 * Holds a credits section's title, raw text, person prefab and entries; this class has no logic.
 */
using TMPro;
using UnityEngine;

public class UiCreditsSection : MonoBehaviour {
	public bool
		generate;
	public bool
		assign;
	public TextMeshProUGUI
		txtSection;
	public string
		sectionName;

	[TextArea(50, 500)]
	public string
		content;


	public GameObject
		personRef;

	public UiCreditsPerson[]
		persons;
}
