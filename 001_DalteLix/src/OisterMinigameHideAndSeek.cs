/*
 * Hide-and-seek village event. On launch each participant is paired with a random, distinct hiding
 * place tagged HidingPlace. After a fade, each place receives its brain and a Hide event. The
 * selected brain acts as seeker: when it raises a RECRUIT event within 3 units of a hidden brain,
 * that place gets Find, the brain is removed from the map, the found count rises and the objective
 * UI updates. The game is won when the found count equals the sum of objective goals computed in
 * SetupEvent.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Animotion;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;

public class OisterMinigameHideAndSeek : OisterMinigameVillageEvent
{
	#region STATIC
	public const string hidingPlaceTag = "HidingPlace";
	#endregion

	#region ORDERING CARE
	[Header("Dialogs")]
	[SerializeField] private string start_uid;
	[SerializeField] private string end_uid;
	[SerializeField] private OisterNpcDialogs startDialog;
	[SerializeField] private OisterNpcDialogs hintDialog;

	[SerializeField][ReadOnly] private BrainBase startNPCBrain;
	[SerializeField][ReadOnly] private BrainBase hintNPCBrain;
	[SerializeField] private Transform playerStartPos;
	[SerializeField] private Transform endPos;
	[SerializeField] private Transform[] endSpots;

	[Tooltip("Liste des objectifs à accomplir lors de cet Event (utilisé pour l'UI)")]
	[SerializeField] private CareObjective[] objectives;
	[SerializeField][ReadOnly] private int foundTinies;
	/// <summary>
	/// Replaced in SetupEvent by the sum of all objective goals, which GameWon compares against.
	/// </summary>
	[SerializeField][ReadOnly] private int foundTinies_TotalObjectivs = 3; // pour l'instant on a trois objectifs mais dans le scénario on en a 4
	/// <summary>
	/// Copied into the first objective's goal on each validation.
	/// </summary>
	[SerializeField] private int nbrOfActivitiesToEndEvent = 3; // Nbr où le joueur peut donner des indices sur l'activité à compléter
	private CareEventUI careEventUI;

	public Action onGameDone;
	#endregion

	[SerializeField] private BrainSelector[] participants;
	[SerializeField] private bool customLaunchAnim;
	private Dictionary<BrainBase, PlayMakerFSM> brains;
	private BrainBase seeker;

	/// <summary>
	/// Used by IsNearPlayer: participants within 5 units of the player are not moved or teleported.
	/// </summary>
	private const float AlreadyNearThreshold = 5f; // Distance pour considérer que le participant est déjà proche du joeur

	public override bool CanBeUnlocked()
	{
		// Counts participant selectors, including any that resolve to null or to the same brain.
		return GetHidingPlacesWithTag(hidingPlaceTag).Count >= participants.Count();
	}

	protected override void OnGameLaunch()
	{
		base.OnGameLaunch();

		if (brains == null)
		{
			brains = new Dictionary<BrainBase, PlayMakerFSM>();
		}
		ChooseHidingPlaces();

		// An empty map means either hiding places ran short or no participant resolved; both stop
		// the game at once.
		bool missingHidingPlaces = brains.Count() <= 0; // Il y a plus de participants que de cachettes disponibles
		if (missingHidingPlaces)
		{
			Debug.LogError("There is more participants than available hidding places");
			Debug.LogError("Village is missing buildings to allow new hidding places");
			StopGame();
			return;
		}

		// With customLaunchAnim set, FinishSetup must be called from elsewhere while the game is
		// in progress.
		if (!customLaunchAnim)
		{
			FadeInAndFinishSetup().Forget();
		}
	}

	protected override IEnumerator OnGameLaunch_routine() {
		// Waits 4 s before the base routine, then shows the objectives for 2.5 s.
		yield return new WaitForSeconds(4f);
		yield return base.OnGameLaunch_routine();
		yield return DisplayObjectives(2.5f);
	}

    protected override void validateSource(bool force) {
        if (objectives == null || objectives.Length == 0) { // si j'ai rien mis, je sécurise
			Debug.LogWarning("MiniGame parameters was NOT setup on " + this.name);
			objectives = new CareObjective[1];
		}
		objectives[0].goal = nbrOfActivitiesToEndEvent;

		foundTinies = 0; // ça triche parce que l'éditeur garde les données précédentes. Je fais ça uniquement pour que l'UI à des valeurs cohérentes
		foundTinies_TotalObjectivs = 0; // ça triche parce que l'éditeur garde les données précédentes. Je fais ça uniquement pour que l'UI à des valeurs cohérentes
		
		base.validateSource(force);
	}

	public void SetupEvent() {
        if (careEventUI == null) {
			careEventUI = FindAnyObjectByType<CareEventUI>();
        }

		// careEventUI is found once in the scene; SetupEvent must run before UpdateUI,
		// DisplayObjectives or ShowObjectiveUI, which rely on it.
		careEventUI.SetupObjectiveUI(objectives);
		// Resets and sums the goals; for example, goals 3 and 1 give 4 tinies to find.
		foundTinies_TotalObjectivs = 0;
		foreach (CareObjective objective in objectives) {
			foundTinies_TotalObjectivs += objective.goal;
		}

		PrepareEventStartDialog();
	}

	public void PrepareEventStartDialog() {
		hintDialog.gameObject.SetActive(true);
		TeleportPlayerToStart();
	}

	private void ChooseHidingPlaces()
	{
		// Cleared first so a relaunch builds fresh pairings.
		brains.Clear();
		List<PlayMakerFSM> hidingPlaces = GetHidingPlacesWithTag(hidingPlaceTag);
		var participants = GetParticipants();
		// Count() enumerates the lazy participant query; brains stays empty when places are short.
		if (hidingPlaces.Count < participants.Count())
		{
			Debug.LogError("not enought hiding places", this);
			Debug.LogError("> hidings x" + hidingPlaces.Count);
			Debug.LogError("> particips x" + participants.Count());

			return;
		}

		foreach (BrainBase brain in participants)
		{
			// Each chosen place is removed from the list, so no two brains share one.
			PlayMakerFSM hidingPlace = RemoveRandom(hidingPlaces);
			brains.Add(brain, hidingPlace);
		}
	}

	public static List<PlayMakerFSM> GetHidingPlacesWithTag(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag)
			.Select((x) => { return x.GetComponent<PlayMakerFSM>(); })
			.Where((x) => { return x != null; } )
	  		.ToList();
	}

	private IEnumerable<BrainBase> GetParticipants()
	{
		return participants.Select(selector => selector.Get())
			.Where(brain => brain != null).Distinct();
	}

	private T RemoveRandom<T>(List<T> list)
	{
		if (list == null || list.Count == 0)
		{
			throw new System.ArgumentNullException(nameof(list));
		}

		// The int overload excludes the upper bound; with 3 places the index is 0, 1 or 2.
		int random = UnityEngine.Random.Range(0, list.Count);
		T element = list[random];
		list.RemoveAt(random);
		return element;
	}

	private async UniTaskVoid FadeInAndFinishSetup()
	{
		await Fader.instance.FadeIn();
		FinishSetup();
		await UniTask.Delay(1000);
		Fader.instance.FadeOut().Forget();
	}

	public void FinishSetup()
	{
		if (!GameIsInProgress())
		{
			Debug.LogError("The minigame must have been launched.");
			return;
		}

		Hide(brains);
		// The brain selected at this moment becomes the first seeker; later selection changes swap
		// it through OnSelectionChanged.
		UpdateSeeker(new BrainSelector() { selector = BrainSelector.SelectorType.Selected }.Get());

		Debug.Log("Event > HideAndSeek > FinishSetup");
		TinySelector.instance.onSelectionChanged += OnSelectionChanged;
	}

	private void Hide(Dictionary<BrainBase, PlayMakerFSM> pairs)
	{
		foreach (var pair in pairs)
		{
			BrainBase brain = pair.Key;
			PlayMakerFSM hidingPlace = pair.Value;
			// Sets the place's HiddenBrain FSM variable before sending Hide.
			hidingPlace.FsmVariables.GetFsmGameObject("HiddenBrain").Value = brain.gameObject;
			hidingPlace.SendEvent("Hide");
		}
	}

	protected override void OnGameStop()
	{
		base.OnGameStop();
		brains.Clear();
		// Passing null detaches the handler from the current seeker's dispatcher.
		UpdateSeeker(null);
		TinySelector.instance.onSelectionChanged -= OnSelectionChanged;
	}

	private void OnSelectionChanged(ISelectable newSelection)
	{
		// Selections that are not brains keep the current seeker.
		if (newSelection is BrainBase seeker)
		{
			UpdateSeeker(seeker);
		}
	}

	private void UpdateSeeker(BrainBase newSeeker)
	{
		// Detaching from the previous seeker first keeps a single dispatcher feeding
		// OnSeekerEvent.
		if (seeker != null)
		{
			seeker.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched -= OnSeekerEvent;
		}

		seeker = newSeeker;

		if (seeker != null)
		{
			seeker.GetConcreteCapacityOfType<KappaEventDispatcher>().eventDispatched += OnSeekerEvent;
		}
	}

	private void OnSeekerEvent(object sender, int eventHash)
	{
		// Only recruit events count as a search attempt.
		if (eventHash != GameplayEvents.RECRUIT)
		{
			return;
		}

		BrainBase nearBrain = FindBrainNearSeeker();
		if (nearBrain != null)
		{
			// trigger animation
			brains[nearBrain].SendEvent("Find");
			// Removing the entry means the same brain cannot be found twice.
			brains.Remove(nearBrain);

			
			foundTinies += 1;
			// With a total of 4 and 1 found, the UI shows 3 remaining.
			UpdateUI(0f);

			LaunchMediumRewardSFX();
		}
	}

	private BrainBase FindBrainNearSeeker()
	{
		// Returns the first hidden brain within 3 units in dictionary order, not the nearest one.
		foreach (BrainBase brain in brains.Keys)
		{
			if (Vector2.Distance(seeker.position, brain.position) <= 3)
			{
				return brain;
			}
		}
		return null;
	}

	protected override bool GameWon()
	{
		// Needs exact equality; with a total of 3, the third find wins on the next update, and the
		// base then stops the game.
		return foundTinies == foundTinies_TotalObjectivs;
	}

	public void TeleportPlayerToStart()
	{
		LanravexController.TeleportPlayerMerlie(playerStartPos);
	}

	private void TeleportQuestGiverToNearestSpot(Transform player)
	{
		Transform nearestSpot = FindNearestSpotToPlayer(player);

        foreach (var participant in participants)
		{
			// Only participants farther than 5 units are teleported, and all of them go to the
			// same nearest spot.
			if (!IsNearPlayer(participant.Get().transform, player))
			{
				LanravexController.Teleport1Merlie(participant.Get(), nearestSpot);
			}
		}
	}

	private Transform FindNearestSpotToPlayer(Transform player)
	{
		// Stays null when endSpots is empty.
		Transform nearestSpot = null;
		float minDistance = float.MaxValue;

		foreach (var spot in endSpots)
		{
			float distance = Vector2.Distance(spot.position, player.position);
			if (distance < minDistance)
			{
				minDistance = distance;
				nearestSpot = spot;
			}
		}

		return nearestSpot;
	}

	public IEnumerator MoveQuestGiverTowardsPlayer(bool teleport = false)
	{
		// Selection stays queued for this object until every moved participant has arrived.
		TinySelector.instance.queueSelection(this, true);
		Transform playerTransform = LanravexController.BrainGetter.Get().transform;

		if (teleport)
		{
			TeleportQuestGiverToNearestSpot(playerTransform);
			yield return new WaitForSeconds(1f);
		}

		// The set of participants to move is fixed once, after any teleport.
		List<BrainSelector> participantsToMove = participants.Where(p => !IsNearPlayer(p.Get().transform, playerTransform)).ToList();

		foreach (var p in participantsToMove)
		{
			// endPos is reused as the move target and repositioned before each Move1Merlie. A
			// participant at x=10 with the player at x=4 gets target x=6.
			endPos.position = GetOffsetPosition(p.Get().transform, playerTransform, 2f);
			LanravexController.Move1Merlie(p.Get(), endPos);
		}

		// Only horizontal distance counts; waits each frame until every moved participant is
		// within 2.5 units on x.
		while (participantsToMove.Any(p => Mathf.Abs(p.Get().transform.position.x - playerTransform.position.x) > 2.5f))
		{
			yield return null;
		}
		TinySelector.instance.unqueueSelection(this);
	}

	public void TeleportParticipantsToEndSpots()
	{
		for (int i = 0; i < participants.Length; i++)
		{
			// Participant i goes to spot i, so endSpots needs at least as many entries as
			// participants.
			LanravexController.Teleport1Merlie(participants[i].Get(), endSpots[i]);
		}
	}

	public IEnumerator MovePlayerTowardsQuestGiver(bool flipQuestGiver)
	{
		Transform playerTransform = LanravexController.BrainGetter.Get().transform;

		// The player is placed at endPos facing right. After 0.75 s it is sent 2 units beside the
		// first participant, on the player's side.
		LanravexController.TeleportPlayerMerlie(endPos, TicoutOrder.Flip.Right);

		yield return new WaitForSeconds(0.75f);

		endPos.position = GetOffsetPosition(playerTransform, participants[0].Get().transform, 2f);
		LanravexController.MovePlayerMerlie(endPos);

		// Uses full 2D distance, unlike the x-only wait used when moving participants.
		while (Vector2.Distance(playerTransform.position, endPos.position) > 2.5f)
		{
			yield return null;
		}
	}

	private bool IsNearPlayer(Transform participant, Transform player)
	{
		return Vector2.Distance(participant.position, player.position) <= AlreadyNearThreshold;
	}

	private Vector2 GetOffsetPosition(Transform from, Transform to, float offset)
	{
		// Mathf.Sign returns 1 for zero, so at equal x the offset goes right. The result sits
		// offset units from to, toward from's side, at to's height.
		float direction = Mathf.Sign(from.position.x - to.position.x);
		return new Vector2(to.position.x + (direction * offset), to.position.y);
	}

	public IEnumerator DisplayObjectives(float duration = 1.5f) {
		ShowObjectiveUI(true);
		yield return new WaitForSeconds(duration);
		ShowObjectiveUI(false);
	}

	private void ShowObjectiveUI(bool show) {
		careEventUI.ShowObjectiveUI(show);
	}

	private void UpdateUI(float delay) {
		int remainingObjectives = foundTinies_TotalObjectivs - foundTinies;
		// Updates the slot of the first objective with the remaining count.
		careEventUI.UpdateObjectiveUI(0, remainingObjectives, delay, 3.65f);
	}

	public IEnumerator StartEventDialog()
	{
		bool dialogFinished = false;

		// The callback sets the flag so the coroutine resumes once the start_uid dialog finishes.
		TiniesDialogMgr.Instance.callDialogByUid(start_uid, () => dialogFinished = true);

		yield return new WaitUntil(() => dialogFinished);
	}

	public IEnumerator StopEventDialog()
	{
		bool dialogFinished = false;
		// Captured before the dialog so that DematerializeNPC can remove this talker afterwards.
		hintNPCBrain = hintDialog.Talker; // on enregistre la référence brain de l'actuel Questgiver

		TiniesDialogMgr.Instance.callDialogByUid(end_uid, () => dialogFinished = true);

		yield return new WaitUntil(() => dialogFinished);
	}

	public void DematerializeNPC()
	{
		hintDialog.gameObject.SetActive(false);
		// Does nothing to a brain if StopEventDialog has not stored one.
		hintNPCBrain?.dematerialize();
	}

	public override void ReinitializeAnimation()
	{
		
	}

	public override string stringify()
	{
		return base.stringify() + stringifyFormatStatus(careEventUI != null, "has?UI");
	}
}
