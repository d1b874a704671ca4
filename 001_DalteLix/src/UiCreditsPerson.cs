/*
 * Credits entry. refresh writes the name into both labels and renames the GameObject to it. Layout
 * depends on the role: with one, the role, separator and role pivot show; without one, only the
 * name-only pivot shows.
 */
using TMPro;
using UnityEngine;

public class UiCreditsPerson : MonoBehaviour {
	[Header("data")]
	public string
		personName;
	public string
		personRole;

	[Header("tmp")]
	public TextMeshProUGUI
		txtName;
	public TextMeshProUGUI
		txtNameSingle;
	public TextMeshProUGUI
        txtRole;
	public TextMeshProUGUI
		txtSeparator;

	[Header("layouts")]
	public Transform
		pivotRole;
	public Transform
		pivotNameOnly;

	public void refresh() {
		txtName.SetText( Name );
		txtNameSingle.SetText( Name );

		// A null or empty role counts as having no role.
		bool hasRole = !string.IsNullOrEmpty(Role);

        txtRole.SetText( hasRole ? Role : string.Empty );
        txtSeparator.gameObject.SetActive( hasRole );
		txtRole.gameObject.SetActive( hasRole );

		name = Name;

		pivotRole.gameObject.SetActive( hasRole );
		pivotNameOnly.gameObject.SetActive( !hasRole );
	}

	string Name => personName;

	string Role => personRole;
}
