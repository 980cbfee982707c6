/*
 * Steps a scripted tutorial through a fixed sequence of states, each showing a message and
 * sometimes placing tiles on the GameManager board. Entering a state uses reflection to find a
 * public method named "Enter" plus the state's name and run it. A player slide calls the matching
 * "Move" method, which passes the slide to GameManager.MakeMove. Timed states move on after
 * stateTransitionTime through a coroutine. Slide states open input and wait for GameManager's
 * Merged event, delivered to postMerge, before advancing. Completion is kept in PlayerPrefs so
 * GameManager can skip the tutorial in later games.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class TutorialOverlay : MonoBehaviour 
	{

		/// <summary>
		/// Declaration order is the tutorial's order, because GoToNextState advances by adding one
		/// to the value. Each name is also joined to "Enter" or "Move" to find a handler method, so
		/// renaming or reordering members changes which method runs and when.
		/// </summary>
		public enum TutorialState {

			START,
			MAKEEMOJI,

			NOFACE,
			NOFACESLIDERIGHT,

			BLANKFACESTART,
			BLANKFACESLIDEDOWN,

			NEUTRALFACESTART,
			NEUTRALFACESLIDELEFT,

			SMILEYFACESTART,
			SMILEYFACESLIDEUP,

			BIGSMILEFACESTART,
			BIGSMILEFACESLIDERIGHT,

			SWEATYSMILEENTER,
			BLOCKERENTER,

			BLOCKERFOURSLIDELEFT,
			BLOCKERTHREESLIDEDOWN,
			BLOCKERTWOSLIDERIGHT,
			BLOCKERONESLIDEUP,

			JOYFACEENTER,
			JOYFACESLIDEDOWN,

			COINEXPLOSION,

			ENDENTER,
			END

		}

	    public GameManager gameManager;
	    public float stateTransitionTime = 3.0f;
	    /// <summary>
	    /// While true, HandleMove drops player slides. GoToNextState sets it, and each slide
	    /// state's Enter method clears it.
	    /// </summary>
	    public bool ignoreInput = true;

		public Text tutorialMessage;
		public Animator pointerAnim;

		/// <summary>
		/// Filled once by init. END has no entry.
		/// </summary>
		Dictionary<TutorialState, string> stateMessages = new Dictionary<TutorialState, string>();

		TutorialState currentState;
		/// <summary>
		/// Direction of the last accepted slide, read later by HandleMove(bool) when the reflected
		/// Move method runs.
		/// </summary>
		MoveDirection currentMd;

		void Awake() 
		{
			init ();
		}

		void Update() 
		{

		}
	    
		public bool HasCompletedTutorial() 
		{
			// A missing key reads as 0, so on a first run this returns false and GameManager
			// starts the tutorial.
			int completed = PlayerPrefs.GetInt("completedTutorial", 0);
			return completed == 1;
		}

		public void CompleteTutorial()
		{
			PlayerPrefs.SetInt("completedTutorial", 1);
		}

		public void init() 
		{

			// Dictionary.Add throws on a key that is already present, so init must run only once
			// per instance, which Awake does.
			stateMessages.Add(TutorialState.START, "Welcome!");
			stateMessages.Add(TutorialState.MAKEEMOJI, "Let's make some emojis!");

			stateMessages.Add(TutorialState.NOFACE, "Wait, that's not right. Uh...");
			stateMessages.Add(TutorialState.NOFACESLIDERIGHT, "Could you slide those together?");

			stateMessages.Add(TutorialState.BLANKFACESTART, "Oh, there we go. Nice job.");
			stateMessages.Add(TutorialState.BLANKFACESLIDEDOWN, "You mind doing that again?");

			stateMessages.Add(TutorialState.NEUTRALFACESTART, "Oh, its.... kinda happy to see us?");
			stateMessages.Add(TutorialState.NEUTRALFACESLIDELEFT, "Let's try to make something happy!");

			stateMessages.Add(TutorialState.SMILEYFACESTART, "There we go! A smile!");
			stateMessages.Add(TutorialState.SMILEYFACESLIDEUP, "Let's keep it going!");

			stateMessages.Add(TutorialState.BIGSMILEFACESTART, "Alright! The happy train is rolling!");
			stateMessages.Add(TutorialState.BIGSMILEFACESLIDERIGHT, "This is going to be great! Go go!");

			stateMessages.Add(TutorialState.SWEATYSMILEENTER, "Wow! Check that out!");

			stateMessages.Add(TutorialState.BLOCKERENTER, "Let's, uh oh...what's that?");

			stateMessages.Add(TutorialState.BLOCKERFOURSLIDELEFT, "Try moving around a bit.");
			stateMessages.Add(TutorialState.BLOCKERTHREESLIDEDOWN, "Oh, its counting down. Move again!");
			stateMessages.Add(TutorialState.BLOCKERTWOSLIDERIGHT, "The anticipation is killing me!");
			stateMessages.Add(TutorialState.BLOCKERONESLIDEUP, "Uh, I wonder what happens next...");

			stateMessages.Add(TutorialState.JOYFACEENTER, "Oh its gone and you made JOY!");
			stateMessages.Add(TutorialState.JOYFACESLIDEDOWN, "Almost done! Make it rain!");

			stateMessages.Add(TutorialState.COINEXPLOSION, "Yes!");

			stateMessages.Add(TutorialState.ENDENTER, "Now let's play!");

			currentState = TutorialState.START;
		}

		public void StartTutorial() 
		{
			currentState = TutorialState.START;
			EnterState("Enter");
		}

		public void reset() 
		{
			StopPointerAnim();
			UpdateMessage(String.Empty);
			currentState = TutorialState.START;
			// Deactivating the GameObject also stops any DelayChangeState coroutine still waiting,
			// so a stale transition cannot fire after GameManager restarts the tutorial.
			gameObject.SetActive(false);
		}

		public void StopPointerAnim() 
		{
		}

		public void UpdatePointerAnim(string trigger) 
		{
		}

		public void GoToNextState(float delay = 0) 
		{
			// Input is closed first so that a slide arriving during the wait cannot reach the next
			// state's Move handler early.
			ignoreInput = true;
			// A delay of exactly 0 advances now. Any other value waits in a coroutine, which then
			// calls back here with 0.
			if (delay == 0)
			{
				// Relies on enum order. EnterEND never calls this, so END is the last state
				// entered.
				currentState += 1;
				EnterState("Enter");	
			}
			else
			{
				StartCoroutine(DelayChangeState(delay));
			}
		}

		IEnumerator DelayChangeState(float waitTime) 
		{
			yield return new WaitForSeconds(waitTime);
			GoToNextState();
		}

		public void HandleMove(MoveDirection md)
		{
			// Slides during timed states, or after a slide state has started advancing, are
			// dropped here.
			if (ignoreInput)
				return;
			
			currentMd = md;
			// Runs, for example, MoveNOFACESLIDERIGHT. In a state with no Move method nothing
			// happens, and the stored direction is not applied to the board.
			EnterState("Move");
		}

		public bool ValidInput()
		{
			return true;
		}

		public void EnterState(string type)
		{
			// Example: type "Enter" in state BLANKFACESLIDEDOWN builds "EnterBLANKFACESLIDEDOWN".
			// GetMethod with only a name finds public methods only and throws
			// AmbiguousMatchException if that name is overloaded, so handlers must stay public and
			// unique.
			string methodName = string.Empty + type + currentState.ToString();
			Type thisType = this.GetType();
			MethodInfo theMethod = thisType.GetMethod(methodName);

			// A state without a handler of this type is skipped silently.
			if(theMethod != null) {
				theMethod.Invoke(this, null);
			}

		}

		public void UpdateMessageForCurrentState() 
		{
			string message = string.Empty;
			// On a missing key TryGetValue leaves message null, not empty.
			stateMessages.TryGetValue(currentState, out message);
			UpdateMessage(message);
		}

		public void UpdateMessage(string message) 
		{
			tutorialMessage.text = message;
		}

	    #region StateOnEnter

	    public void EnterSTART() 
		{
			// Completion is stored on entering the first state, so the next resetValues skips the
			// tutorial whether or not the later states were reached.
			CompleteTutorial();
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);
		}

		public void EnterMAKEEMOJI()
		{
	        UpdateMessageForCurrentState();
			// Two value-2 tiles side by side in row 1, columns 1 and 2. A right slide in
			// NOFACESLIDERIGHT merges them into a 4 at column 3.
			Tile tile = gameManager.SetTileAtIndex(2, 1, 1);
	        tile.PlayAwakeAnimation();
	        tile = gameManager.SetTileAtIndex(2, 1, 2);
	        tile.PlayAwakeAnimation();
	        GoToNextState(stateTransitionTime);
		}
	    
		public void EnterNOFACE()
		{
	        UpdateMessageForCurrentState();
			GoToNextState(stateTransitionTime);
		}

		public void EnterNOFACESLIDERIGHT()
		{
			// Opens input. The matching Move method waits for a merge, and postMerge then
			// advances. A slide that merges nothing leaves input open for another try.
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        UpdatePointerAnim("right");
		}

		public void EnterBLANKFACESTART()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);		
		}

		public void EnterBLANKFACESLIDEDOWN()
		{
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        // Adds a second 4 beside the one from the last merge so that one slide can combine
	        // them. The pointer hint does not limit which direction is accepted.
	        Tile tile = gameManager.SetTileNearEmoji(4);
	        tile.PlayAwakeAnimation();
	        UpdatePointerAnim("down");
		}

		public void EnterNEUTRALFACESTART()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);		
		}

		public void EnterNEUTRALFACESLIDELEFT() 
		{
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        Tile tile = gameManager.SetTileNearEmoji(8);
	        tile.PlayAwakeAnimation();
	        UpdatePointerAnim("left");
		}

		public void EnterSMILEYFACESTART()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);		
		}

		public void EnterSMILEYFACESLIDEUP()
		{
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        Tile tile = gameManager.SetTileNearEmoji(16);
	        tile.PlayAwakeAnimation();
	        UpdatePointerAnim("up");
		}

		public void EnterBIGSMILEFACESTART()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);	
		}

		public void EnterBIGSMILEFACESLIDERIGHT()
		{
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        Tile tile = gameManager.SetTileNearEmoji(32);
	        tile.PlayAwakeAnimation();
	        UpdatePointerAnim("right");
		}

		public void EnterSWEATYSMILEENTER()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);	
		}

		public void EnterBLOCKERENTER()
		{
	        UpdateMessageForCurrentState();
	        // A blocker with count 3, stored as -3, at row 1, column 2. Each MakeMove raises it by
	        // one, so the slides in the FOUR, THREE and TWO states bring it to 0 and clear it.
	        Tile tile = gameManager.SetBlockerAtIndex(3, 1, 2);
	        tile.PlayBlockerAnimation();
	        GoToNextState(stateTransitionTime);	
		}
		public void EnterBLOCKERFOURSLIDELEFT()
		{
			// The counting states advance after any slide, merged or not, because their Move
			// methods pass false.
			ignoreInput = false;
	        UpdatePointerAnim("left");
	        UpdateMessageForCurrentState();
		}

		public void EnterBLOCKERTHREESLIDEDOWN()
		{
			ignoreInput = false;
	        UpdatePointerAnim("down");
	        UpdateMessageForCurrentState();
		}

		public void EnterBLOCKERTWOSLIDERIGHT()
		{
			ignoreInput = false;
	        UpdatePointerAnim("right");
	        UpdateMessageForCurrentState();
		}

		public void EnterBLOCKERONESLIDEUP()
		{
			ignoreInput = false;
	        UpdatePointerAnim("up");
	        UpdateMessageForCurrentState();
	        // A 64 beside the existing 64, so a slide can merge them into 128.
	        Tile tile = gameManager.SetTileNearEmoji(64);
	        tile.PlayAwakeAnimation();
		}

		public void EnterJOYFACEENTER()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);
		}

		public void EnterJOYFACESLIDEDOWN()
		{
			ignoreInput = false;
	        UpdateMessageForCurrentState();
	        // A second 128 beside the first. Merging two of the top movable value clears both and
	        // bursts into coins in GameManager.Merge.
	        Tile tile = gameManager.SetTileNearEmoji(128);
	        tile.PlayAwakeAnimation();
	        UpdatePointerAnim("down");
		}

		public void EnterCOINEXPLOSION()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);
		}

		public void EnterENDENTER()
		{
	        UpdateMessageForCurrentState();
	        GoToNextState(stateTransitionTime);
		}

		public void EnterEND()
		{
			// Once the overlay is inactive, GameManager.Move bypasses the tutorial and free play
			// begins with a 2 placed at row 1, column 1.
			gameObject.SetActive(false);
			gameManager.SetTileAtIndex(2, 1, 1);
		}

	    #endregion

	    #region UserActionOnEvent

	    public void MoveNOFACESLIDERIGHT()
		{
			HandleMove();
		}

		public void MoveBLANKFACESLIDEDOWN()
		{
			HandleMove();
		}

		public void MoveNEUTRALFACESLIDELEFT()
		{
			HandleMove();
		}

		public void MoveSMILEYFACESLIDEUP()
		{
			HandleMove();
		}

		public void MoveBIGSMILEFACESLIDERIGHT()
		{
			HandleMove();
		}

		public void MoveBLOCKERFOURSLIDELEFT()
		{
			// false means advance right after the move instead of waiting for a merge.
			HandleMove(false);
		}

		public void MoveBLOCKERTHREESLIDEDOWN()
		{
			HandleMove(false);
		}

		public void MoveBLOCKERTWOSLIDERIGHT()
		{
			HandleMove(false);
		}

		public void MoveBLOCKERONESLIDEUP()
		{
			HandleMove();
		}

		public void MoveJOYFACESLIDEDOWN()
		{
			HandleMove();
		}

		public void HandleMove() 
		{
			HandleMove(true);
		}

		public void HandleMove(bool waitForMerge)
		{
			StopPointerAnim();
			// MakeMove raises Merged before returning, so when waitForMerge is true postMerge has
			// already decided whether to advance.
			gameManager.MakeMove(currentMd);

			//wait for merge
			if (!waitForMerge)
				GoToNextState();
		}

		/// <summary>
		/// Subscribed by GameManager.resetValues only while the tutorial runs.
		/// </summary>
		public void postMerge(bool didMerge)
		{
			//if we merge, go to next state
			if (didMerge)
				GoToNextState();
		}

	    #endregion

    }
}
