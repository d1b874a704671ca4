/*
 * Codex tab selector. It shows the count label only once the end-game major condition is
 * satisfied, deferring to the base when none is set. It registers with the controller swapper
 * between Awake and OnDestroy. Left and right gamepad prompts are shown only when there are
 * several tabs and are refreshed on every feed. Tab keys are parsed as MetaType and mapped to
 * localisation keys.
 */
using System;
using DalteLix.UIComponent;
using UnityEngine;

public class UiCodexTabs : UIComponentTabSelector, TiniesControllerSwapper.iControllerSwapper {
	[Header("condev")]
	[SerializeField] DataCondevMajor
		majorEndGame;

	[Header("input")]
	[SerializeField] UiControllerReactorGamepad
		inputLeft;
	[SerializeField] UiControllerReactorGamepad
		inputRight;

    protected override bool IsCountLabelVisible() {
        if(majorEndGame != null)
			return majorEndGame.IsSatisfied;

		return base.IsCountLabelVisible();
    }

    protected override void Awake() {
        base.Awake();
		TiniesControllerSwapper.subReact(this,true);
    }
    protected override void OnDestroy() {
        base.OnDestroy();
		TiniesControllerSwapper.subReact(this,false);
    }

	public void doSwapControllerIcons() {
        inputLeft .gameObject.SetActive(HasMultipleTabs);
		inputLeft .doControlsSwap();

        inputRight.gameObject.SetActive(HasMultipleTabs);
		inputRight.doControlsSwap();
    }

    protected override void reactFeed() {
        base.reactFeed();
		doSwapControllerIcons();
    }

    protected override void setTabName( string key ) {
		// The parse result is ignored; an unparsable key leaves the enum's zero value in type.
		Enum.TryParse( key, out MetaType type );

		// For example, "flower" becomes "codex_flowers_name"; any unlisted value gives an empty
		// key.
		key = type switch {
			MetaType.artefact   => "codex_artefact_name",
			MetaType.flower     => "codex_flowers_name",
			MetaType.ingredient => "codex_ingredients_name",
			MetaType.ornament   => "codex_ornaments_name",
			MetaType.recipe     => "codex_recipes_name",
			MetaType.sculpture  => "codex_sculptures_name",
			MetaType.variant    => "codex_variants_name",

			_ => string.Empty
        };
        tabName.SetContent(TiniesLocalizationQuery.extractParsed(key));
    }
}
