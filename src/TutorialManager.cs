/*
 * Drives a scripted tutorial made of steps, each holding a list of screens, and tracks the current
 * position in the static step and substate indices. StartTutorial reads the current step from
 * TutorialFunctions and starts the screen coroutine. The coroutine disables listed objects, fills
 * a GUI element, waits out network traffic, runs the screen's start event, and then hooks
 * ActionDelegate into the screen's action objects and places indicators on them. When the player
 * triggers an action, ContinueTutorial undoes the screen and moves to the next one. Awake must run
 * before any static member is used, because all of them go through instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Inspector data for one screen: objects to lock, objects whose use advances the tutorial, an
	/// optional indicator prefab, an index into tutorialGUIElements, and translation keys for the
	/// popup text.
	/// </summary>
	[System.Serializable]
	public class TutorialScreen
	{
		public string InspectorIdentifierSubstate;
		public bool PreventExecution;
		public List<MonoBehaviour> DisabledObjects;
		public List<MonoBehaviour> ActionObjects;
		public UIWidget IndicatorPrefab;
		public int TutorialScreenNumber;
		public string NamePopupGraphic;
		public string TextHeader;
		public string TextDescription;
		public EventDelegate StartEvent;
	}

	[System.Serializable]
	public class TutorialStep
	{
		public string InspectorIdentifierStep;
		public List<TutorialScreen> Screens;
	}

	/// <summary>
	/// Shared callback that advances the tutorial; it is attached to buttons, buildings and recipe
	/// menus and removed again in StopActualTutorialStep.
	/// </summary>
	public static EventDelegate ActionDelegate { get; private set; }

	/// <summary>
	/// Objects locked on every screen in addition to each screen's own DisabledObjects.
	/// </summary>
	[SerializeField] private List<MonoBehaviour> tutorialDisabledObjects;
	[SerializeField] private List<GUIBase> tutorialGUIElements;
	[SerializeField] private Transform tutorialArrowParent;
	[SerializeField] private List<TutorialStep> tutorialSteps;

	private static TutorialManager instance;

	/// <summary>
	/// Step value from the backend; any value above zero counts as an active tutorial.
	/// </summary>
	private static int backendTutorialStep { get; set; }

	private List<GameObject> tutorialStepObjects = new List<GameObject>();

	public static bool TutorialActive
	{
		get { return (backendTutorialStep > 0); }
	}

	public static int ActualTutorialStepIndex { get; private set; }
	public static int ActualTutorialSubstateIndex { get; private set; }

	/// <summary>
	/// Returns null when either index is at or past its list's count, so callers must check the
	/// result before using it.
	/// </summary>
	public static TutorialManager.TutorialScreen ActualTutorialStep
	{
		get
		{
			if (ActualTutorialStepIndex >= instance.tutorialSteps.Count || ActualTutorialSubstateIndex >= instance.tutorialSteps[ActualTutorialStepIndex].Screens.Count)
			{
				return null;
			}

			return instance.tutorialSteps[ActualTutorialStepIndex].Screens[ActualTutorialSubstateIndex];
		}
	}

	private bool continueAfterPopup;

	#region public methods

	/// <summary>
	/// Fires the tracking event only when the new value is lower than the stored one, for example
	/// going from 3 to 0; raising or repeating the value only stores it.
	/// </summary>
	public static void SetTutorial(int tutorialStep)
	{
		if (backendTutorialStep > tutorialStep)
		{
			// a tutorial step is finished
			MobileAppTrackingManager.TriggerEventTutorialFinished();
		}

		backendTutorialStep = tutorialStep;
	}

	public static void StartTutorial()
	{
		if (TutorialActive)
		{
			UIChangeTutorialButtonDisable.DisableText = "tutorial_disable";
			ActualTutorialStepIndex = TutorialFunctions.GetActualTutorialStep();
			ActualTutorialSubstateIndex = 0;

			// Starts the coroutine only when the step index comes back inside the list and that
			// step has at least one screen.
			if (ActualTutorialStepIndex >= 0 && ActualTutorialStepIndex < instance.tutorialSteps.Count && ActualTutorialSubstateIndex < instance.tutorialSteps[ActualTutorialStepIndex].Screens.Count)
			{
				instance.StartCoroutine(instance.StartActualTutorialStepCoroutine());
			}
		}
	}

	/// <summary>
	/// Advances only after a screen that showed a GUITutorialScreen, because only that branch sets
	/// continueAfterPopup.
	/// </summary>
	public static void ClosePopup()
	{
		if (instance.continueAfterPopup)
		{
			instance.ContinueTutorial();
		}
	}

	public static void RestartActualTutorialStep()
	{
	}

	#endregion

	#region private methods

	void Awake()
	{
		instance = this;
		// EventDelegate binds by method name, so this string must stay in step with the name of
		// ContinueTutorial.
		ActionDelegate = new EventDelegate(this, "ContinueTutorial");
	}

	/// <summary>
	/// Tears down the current screen before moving the indices, since StopActualTutorialStep reads
	/// them. For example, a step with 3 screens at substate 2 moves to the next step at substate 0.
	/// On the last screen of the last step, the screen is stopped and nothing new starts.
	/// </summary>
	public void ContinueTutorial()
	{
		StopActualTutorialStep();

		if (ActualTutorialStepIndex >= tutorialSteps.Count)
		{
			return;
		}

		if (ActualTutorialSubstateIndex + 1 < tutorialSteps[ActualTutorialStepIndex].Screens.Count)
		{
			ActualTutorialSubstateIndex++;
		}
		else if (ActualTutorialStepIndex + 1 < tutorialSteps.Count)
		{
			ActualTutorialStepIndex++;
			ActualTutorialSubstateIndex = 0;
		}
		else
		{
			return;
		}

		StartCoroutine(StartActualTutorialStepCoroutine());
	}

	private IEnumerator StartActualTutorialStepCoroutine()
	{
		TutorialScreen actualTutorialScreen = tutorialSteps[ActualTutorialStepIndex].Screens[ActualTutorialSubstateIndex];
		TutorialFunctions.SetTutorialSpecialties();
		// Adds the shared locked objects to this screen's list so they get the same type-based
		// handling below.
		actualTutorialScreen.DisabledObjects.AddRange(tutorialDisabledObjects);

		if (actualTutorialScreen.DisabledObjects != null)
		{
			// The type checks here run in the same order as in StopActualTutorialStep, so each
			// object is re-enabled by the branch that disabled it.
			foreach (MonoBehaviour disabledObject in actualTutorialScreen.DisabledObjects)
			{
				if (disabledObject is UIButton)
				{
					disabledObject.gameObject.AddComponent<UIChangeTutorialButtonDisable>();
				}
				else if (disabledObject is Building)
				{
					(disabledObject as Building).IsEnabled = false;
				}
				else if (disabledObject is UIScrollView)
				{
					disabledObject.enabled = false;
				}
				else if (disabledObject is GUIRingMenuProduction)
				{
					(disabledObject as GUIRingMenuProduction).SetActive(false);
				}
				else if (disabledObject is GUIJumpToBuilding)
				{
					disabledObject.GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					disabledObject.gameObject.SetActive(false);
				}
			}
		}

		// An index outside tutorialGUIElements, such as -1, shows no GUI for this screen.
		if (actualTutorialScreen.TutorialScreenNumber >= 0 && actualTutorialScreen.TutorialScreenNumber < tutorialGUIElements.Count)
		{
			if (tutorialGUIElements[actualTutorialScreen.TutorialScreenNumber] is GUITutorialScreen)
			{
				this.continueAfterPopup = true;
				(tutorialGUIElements[actualTutorialScreen.TutorialScreenNumber] as GUITutorialScreen).Initialize(actualTutorialScreen.NamePopupGraphic, TranslationManager.GetTranslation(actualTutorialScreen.TextHeader), TranslationManager.GetTranslation(actualTutorialScreen.TextDescription), TranslationManager.GetTranslation(actualTutorialScreen.TextHeader + "_top"));
			}
			else if (tutorialGUIElements[actualTutorialScreen.TutorialScreenNumber] is GUITutorialInfo)
			{
				(tutorialGUIElements[actualTutorialScreen.TutorialScreenNumber] as GUITutorialInfo).Initialize(TranslationManager.GetTranslation(actualTutorialScreen.TextDescription));
			}
		}

		// Shows the wait screen while the start event and any step request finish; it is hidden
		// again further down.
		GameManager.ShowWaitForNetworkScreen(true, true);

		if (actualTutorialScreen.StartEvent.isValid)
		{
			// Waits two frames, then for any running request, then two more frames, so that state
			// changed by earlier requests settles before the start event runs.
			yield return null;
			yield return null;

			while (NetworkManager.RequestInProgress)
			{
				yield return null;
			}

			yield return null;
			yield return null;

			actualTutorialScreen.StartEvent.Execute();
		}

		// Asks the backend for its step while its value is below index + 1; for example, index 2
		// with a backend value of 2 sends the request.
		if (backendTutorialStep < ActualTutorialStepIndex + 1)
		{
			NetworkRequests.GetTutorialStep();
		}

		yield return null;
		yield return null;

		while (NetworkManager.RequestInProgress)
		{
			yield return null;
		}

		yield return null;
		yield return null;

		GameManager.ShowWaitForNetworkScreen(false, false);

		// A screen with PreventExecution gets no hooks or indicators and moves straight on to the
		// next screen.
		if (!actualTutorialScreen.PreventExecution)
		{
			if (actualTutorialScreen.ActionObjects != null)
			{
				foreach (MonoBehaviour actionObject in actualTutorialScreen.ActionObjects)
				{
					if (actionObject is UIButton)
					{
						(actionObject as UIButton).onClick.Add(ActionDelegate);
					}
					else if (actionObject is Building)
					{
						// Buildings get their collider turned back on and IsEnabled set, so they
						// can be clicked even if another screen locked them.
						actionObject.collider.enabled = true;
						(actionObject as Building).IsEnabled = true;
						(actionObject as Building).ClickEvent = ActionDelegate;
					}
					else if (actionObject is GUIRingMenuRecipe)
					{
						(actionObject as GUIRingMenuRecipe).ReleasedInAreaAction = ActionDelegate;
					}

					InstantiateTutorialIndicator(actionObject.transform);
				}
			}
		}
		else
		{
			ContinueTutorial();
		}
	}

	/// <summary>
	/// Reverses what the coroutine set up for the current screen: it closes its GUI element,
	/// unhooks ActionDelegate, re-enables locked objects and destroys indicators.
	/// </summary>
	private void StopActualTutorialStep()
	{
		TutorialScreen step = tutorialSteps[ActualTutorialStepIndex].Screens[ActualTutorialSubstateIndex];

		if (step.TutorialScreenNumber >= 0 && step.TutorialScreenNumber < tutorialGUIElements.Count)
		{
			tutorialGUIElements[step.TutorialScreenNumber].Close();
		}

		TutorialFunctions.UnsetTutorialSpecialties();

		if (step.ActionObjects != null)
		{
			foreach (MonoBehaviour actionObject in step.ActionObjects)
			{
				if (actionObject is UIButton)
				{
					(actionObject as UIButton).onClick.Remove(ActionDelegate);
				}
				else if (actionObject is Building)
				{
					(actionObject as Building).ClickEvent = null;
				}
				else if (actionObject is GUIRingMenuRecipe)
				{
					(actionObject as GUIRingMenuRecipe).ReleasedInAreaAction = null;
				}
			}
		}

		if (step.DisabledObjects != null)
		{
			foreach (MonoBehaviour disabledObject in step.DisabledObjects)
			{
				if (disabledObject is UIButton)
				{
					var tutorialButtonComp = disabledObject.GetComponent<UIChangeTutorialButtonDisable>();

					if (tutorialButtonComp != null)
					{
						tutorialButtonComp.Delete();
					}
				}
				else if (disabledObject is Building)
				{
					(disabledObject as Building).IsEnabled = true;
				}
				else if (disabledObject is UIScrollView)
				{
					disabledObject.enabled = true;
				}
				else if (disabledObject is GUIRingMenuProduction)
				{
					(disabledObject as GUIRingMenuProduction).SetActive(true);
				}
				else if (disabledObject is GUIJumpToBuilding)
				{
					disabledObject.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					disabledObject.gameObject.SetActive(true);
				}
			}
		}

		DestroyTutorialIndicators();
	}

	#region tutorial indicator

	/// <summary>
	/// Static entry point; the placement runs as a coroutine on the single instance.
	/// </summary>
	public static void InstantiateTutorialIndicator(Transform transParent)
	{
		instance.StartCoroutine(instance.InstantiateTutorialIndicatorCoroutine(transParent));
	}

	private IEnumerator InstantiateTutorialIndicatorCoroutine(Transform transParent)
	{
		// The indices are captured so the indicator is dropped if the tutorial moves on during the
		// waits.
		int tutIndex = ActualTutorialStepIndex;
		int tutSubstateIndex = ActualTutorialSubstateIndex;

		// wait for rearangement of gui objects
		yield return null;
		// Waits two frames and for any running request, so that the target has reached its final
		// position before it is read.
		yield return null;

		while (NetworkManager.RequestInProgress)
		{
			yield return null;
		}

		// Reads IndicatorPrefab from the screen that is current at this point, not from the screen
		// that was current when the coroutine started.
		if (transParent != null && ActualTutorialStep.IndicatorPrefab != null)
		{
			// wait for full transparency
			yield return new WaitForSeconds(1f);

			// Skips the indicator if ContinueTutorial moved on during the waits, so that no
			// indicator outlives its screen.
			if (tutIndex == ActualTutorialStepIndex && tutSubstateIndex == ActualTutorialSubstateIndex)
			{
				UIObjectInfoDisplay infoDisplay = ActualTutorialStep.IndicatorPrefab.GetComponent<UIObjectInfoDisplay>();

				if (infoDisplay == null)
				{
					// Without a UIObjectInfoDisplay, the prefab is copied as a plain arrow placed
					// at the target's position. The prefab's own world position is then added as
					// an offset in the arrow parent's local space.
					GameObject arrowGo = Object.Instantiate(ActualTutorialStep.IndicatorPrefab.gameObject, ActualTutorialStep.IndicatorPrefab.transform.localPosition, ActualTutorialStep.IndicatorPrefab.transform.rotation) as GameObject;
					arrowGo.transform.parent = instance.tutorialArrowParent;
					arrowGo.transform.localScale = Vector3.one;
					arrowGo.transform.position = transParent.position;
					arrowGo.transform.localPosition += ActualTutorialStep.IndicatorPrefab.transform.position;
					instance.tutorialStepObjects.Add(arrowGo);
				}
				else
				{
					// With a UIObjectInfoDisplay, the prefab becomes an info display on the target
					// with a small upward movement.
					infoDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(infoDisplay, transParent, Vector2.zero);
					infoDisplay.SetMoveAction(new Vector3(0f, 1.5f, 0f), 0.1f, false);
					// Every created object is recorded so that DestroyTutorialIndicators can
					// remove it when the screen ends.
					instance.tutorialStepObjects.Add(infoDisplay.gameObject);
				}
			}
		}
	}

	private void DestroyTutorialIndicators()
	{
		tutorialStepObjects.ForEach(Destroy);
		// Clears the list after destroying its objects, so the next screen starts with no stale
		// references.
		tutorialStepObjects.Clear();
	}

	#endregion

	#endregion
}
