/*
 * Turns mouse presses into raycast hits against colliders and routes each hit to the matching
 * `Action` callback; it has no `Update` of its own. An owner such as KitchenManager calls
 * `UpdateInput` once per frame. That method casts a ray from one or more cameras through
 * `GetMultipleInput`. It compares the hit `Transform` with the button fields for the current
 * `curMode`, then invokes any subscribed callback. `GetDragMovement` tracks held-mouse motion and
 * sets `isDragging`, which `UpdateInput` reads to hold back `OnMiss`. `FireInputRay` and
 * `GetSingleInput` are separate one-shot raycasts that return a point or a transform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Ray source for game-world buttons and for `FireInputRay`. `Awake` falls back to
	/// `Camera.main` when it is left unassigned.
	/// </summary>
	public Camera inputCamera;
	/// <summary>
	/// This and `scrollMenuCamera` are only raycast through while `upgradeMenu` is showing.
	/// </summary>
	public Camera menuCamera;
	public Camera scrollMenuCamera;

    /// <summary>
    /// Selects which button set `UpdateInput` compares hits against. It also decides whether
    /// `Awake` places the back button.
    /// </summary>
    public InputManagerMode curMode;

    /// <summary>
    /// Written only by `GetDragMovement` and read by `UpdateInput`. A press that misses every
    /// collider raises `OnMiss` only while this is false.
    /// </summary>
    bool isDragging;
    /// <summary>
    /// Compared with the squared length of the per-frame pointer motion in pixels, so 1 means more
    /// than one pixel. `minTouchDelta` is compared with the plain length of the motion since the
    /// drag start point.
    /// </summary>
    const float maxTouchDelta = 1;
    const float minTouchDelta = 0.05f;
    Vector2 startTouchPosition;

	[Space (10), Header ("Main Menu")]
	public UpgradeMenu upgradeMenu;
	public Transform escapeDigButton;
	public Transform researchButton;
	public Transform researchPanelQuit;
	public Transform researchPanelReset;
	public Transform researchPanelSwitch;
	public Transform directToYardButton;
    public Transform directToWorkshopButton;
    public Transform directToKitchenButton;
    public Transform changeCharacterSmall;
    public Transform changeCharacterMedium;
    public Transform changeCharacterLarge;
	public Transform dynamiteButton;
	public Transform drillButton;
	public Transform jackHammerButton;
    public Transform staminaRechargeButton;
	public Transform optionsButton;
	public Transform muteButton;
	public Transform unmuteButton;

    /// <summary>
    /// Raised when a press ray hits no collider and no drag is active. Every callback below is
    /// checked for null before it is invoked, so a field with no subscriber is simply skipped.
    /// </summary>
    public Action OnMiss;
    public Action escapeDigButtonOnHit;
    public Action researchButtonOnHit;
    public Action researchPanelResetOnHit;
    public Action researchPanelQuitOnHit;
    public Action directToYardButtonOnHit;
    public Action directToWorkshopButtonOnHit;
    public Action directToKitchenButtonOnHit;
    public Action changeCharacterSmallOnHit;
    public Action changeCharacterMediumOnHit;
    public Action changeCharacterLargeOnHit;
    public Action dynamiteButtonOnHit;
    public Action drillButtonOnHit;
    public Action jackHammerButtonOnHit;
    public Action staminaRechargeButtonOnHit;
    public Action optionsButtonOnHit;
    public Action muteButtonOnHit;
    public Action unmuteButtonOnHit;

	[Space (10), Header ("Minigames")]
	public Transform backToMainMenuButton;
    public Action backToMainMenuButtonOnHit;

	[Space (10), Header ("Kitchen")]
	public Transform[] foodItemButtons;
    /// <summary>
    /// Receives the index into `foodItemButtons` of the button that was hit.
    /// </summary>
    public Action<int> foodItemButtonsOnHit;

    /// <summary>
    /// Pointer position from the previous `GetDragMovement` step. It is used to tell real motion
    /// from a still pointer.
    /// </summary>
    Vector3 lastMousePosition;
	/// <summary>
	/// Gates `GetDragMovement`. While false, it returns zero and clears `isDragging` as if the
	/// button were up.
	/// </summary>
	bool movementInputOn = true;

	/// <summary>
	/// Caps how many entries of a hit list each loop handles. `GetMultipleInput` adds at most one
	/// entry, so the cap is never reached.
	/// </summary>
	int maxTouches = 2;
	float rightClickTimeOut = 0.2f;

	void Awake () {
        Input.multiTouchEnabled = true;
        // Runs before the corner layout, so an input camera left unset is the main camera there too.
        if (inputCamera == null)
        {
            inputCamera = Camera.main;
        }
        // The three minigame modes pin the back button 0.5 and 1.0 units from the top-right corner
        // of `inputCamera`. `NONE` leaves the layout as placed in the scene.
        if(curMode == InputManagerMode.NONE)
        {
        }
        else if(curMode == InputManagerMode.Yard)
        {
            Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 1.0f, backToMainMenuButton, inputCamera);
        }
        else if(curMode == InputManagerMode.Workshop)
        {
            Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 1.0f, backToMainMenuButton, inputCamera);
        }
        else if (curMode == InputManagerMode.Kitchen)
        {
            Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 1.0f, backToMainMenuButton, inputCamera);
        }
	}

	/// <summary>
	/// Returns true and the world hit point only when a touch or a mouse press begins on this frame
	/// and its ray hits a collider.
	/// </summary>
	public bool FireInputRay (ref Vector3 hitPosition)
	{
		// Cleared first, so every false return hands back `Vector3.zero`.
		hitPosition = Vector3.zero;

		// Detect Input
		Vector2 screenInputPosition = Vector2.zero;

		// A mouse release exits early. A mouse press sets the position, which a touch replaces.
		if (Input.GetMouseButtonDown (0)) {
			screenInputPosition = Input.mousePosition;
		} else if (Input.GetMouseButtonUp (0)){
            return false;
        }
		// Any active touch overrides the mouse. If the first touch is not in its `Began` phase,
		// the call fails even when the mouse was pressed on the same frame.
		if (Input.touches.GetLength (0) != 0) {
			if (Input.touches [0].phase == TouchPhase.Began) {
				screenInputPosition = Input.touches [0].position;
			} else {
				return false;
			}
		} else if (!Input.GetMouseButtonDown (0)) {
			return false;
		}

		//raycasting
		RaycastHit hit;
		
		Ray screenRay = inputCamera.ScreenPointToRay(screenInputPosition);

		// Uses the default layer mask and unlimited distance, so the nearest collider of any kind
		// wins. The debug ray only shows in the Scene view.
		if (Physics.Raycast(screenRay, out hit)) {
			Debug.DrawRay(screenRay.origin, screenRay.direction * 1000, Color.gray);
			hitPosition = hit.point;
			return true;
		}
        return false;
	}

    /// <summary>
    /// Only reacts on the frame the left button goes down, because `GetMultipleInput` returns null
    /// on every other frame. When a press hits nothing, its list holds one null entry, which is
    /// what drives `OnMiss`.
    /// </summary>
    public void UpdateInput()
    {
        // Cast even when the menu is open, but in that case the result is not used, so world
        // buttons cannot fire behind the menu.
        List<Transform> pickedTransforms = GetMultipleInput(inputCamera);

        // An open upgrade menu takes all input. The `else` branch with the mode buttons is skipped
        // for that frame.
        if (upgradeMenu != null && upgradeMenu.isShowing)
        {
            List<Transform> menuTransforms = GetMultipleInput(menuCamera);
            List<Transform> scrollMenuTransforms = GetMultipleInput(scrollMenuCamera);
            if (menuTransforms != null)
            {
                for (int i = 0; i < Mathf.Min(menuTransforms.Count, maxTouches); i++)
                {
                    if (upgradeMenu != null)
                    {
						if (upgradeMenu.isShowing)
						{
							// Every menu hit goes to the upgrade menu first. The quit and reset
							// checks that follow are independent, so one transform can trigger
							// both the menu and a panel callback.
							upgradeMenu.UpdateInput(menuTransforms[i]);
						}
                        if (menuTransforms[i] == researchPanelQuit)
                        {
                            if (researchPanelQuitOnHit != null)
                            {
                                researchPanelQuitOnHit();
                            }
                        }
                        if (menuTransforms[i] == researchPanelReset)
                        {
                            if (researchPanelResetOnHit != null)
                            {
                                researchPanelResetOnHit();
                            }
                        }
                    }
                }
            }
            // Hits through the scroll-menu camera go only to `UpdatePanelInput`. The panel quit
            // and reset buttons are not checked here.
            if (scrollMenuTransforms != null)
            {
                for (int i = 0; i < Mathf.Min(scrollMenuTransforms.Count, maxTouches); i++)
                {
                    if (upgradeMenu != null && upgradeMenu.isShowing)
                    {
                        upgradeMenu.UpdatePanelInput(scrollMenuTransforms[i]);
                    }
                }
            }
        }
        else if (pickedTransforms != null)
        {
            // Main-menu buttons. Each comparison is a separate `if`, not an `else if`, so a
            // transform assigned to two button fields fires both callbacks.
            if (curMode == InputManagerMode.NONE)
            {
                for (int i = 0; i < Mathf.Min(pickedTransforms.Count, maxTouches); i++)
                {
                    bool successfulHit = false;
                    // A null entry means the press ray hit nothing; any non-null entry, even one
                    // matching no button, skips `OnMiss`.
                    if (pickedTransforms[i] != null)
                    {
                        if (pickedTransforms[i] == escapeDigButton)
                        {
                            if (escapeDigButtonOnHit != null)
                            {
                                escapeDigButtonOnHit();
                            }
                            successfulHit = true;
                        }
                        if (pickedTransforms[i] == researchButton)
                        {
                            if (researchButtonOnHit != null)
                            {
                                researchButtonOnHit();
                            }
                            successfulHit = true;
                        }
                        if (pickedTransforms[i] == directToYardButton)
                        {
                            if (directToYardButtonOnHit != null)
                            {
                                directToYardButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == directToWorkshopButton)
                        {
                            if (directToWorkshopButtonOnHit != null)
                            {
                                directToWorkshopButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == directToKitchenButton)
                        {
                            if (directToKitchenButtonOnHit != null)
                            {
                                directToKitchenButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == changeCharacterSmall)
                        {
                            if (changeCharacterSmallOnHit != null)
                            {
                                changeCharacterSmallOnHit();
                            }
                        }
                        if (pickedTransforms[i] == changeCharacterMedium)
                        {
                            if (changeCharacterMediumOnHit != null)
                            {
                                changeCharacterMediumOnHit();
                            }
                        }
                        if (pickedTransforms[i] == changeCharacterLarge)
                        {
                            if (changeCharacterLargeOnHit != null)
                            {
                                changeCharacterLargeOnHit();
                            }
                        }
                        if (pickedTransforms[i] == dynamiteButton)
                        {
                            if (dynamiteButtonOnHit != null)
                            {
                                dynamiteButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == drillButton)
                        {
                            if (drillButtonOnHit != null)
                            {
                                drillButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == jackHammerButton)
                        {
                            if (jackHammerButtonOnHit != null)
                            {
                                jackHammerButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == staminaRechargeButton)
                        {
                            if (staminaRechargeButtonOnHit != null)
                            {
                                staminaRechargeButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == optionsButton)
                        {
                            if (optionsButtonOnHit != null)
                            {
                                optionsButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == muteButton)
                        {
                            if (muteButtonOnHit != null)
                            {
                                muteButtonOnHit();
                            }
                        }
                        if (pickedTransforms[i] == unmuteButton)
                        {
                            if (unmuteButtonOnHit != null)
                            {
                                unmuteButtonOnHit();
                            }
                        }
                    }
                    else if (!isDragging && !successfulHit)
                    {
                        // `successfulHit` is still false here because it is set only inside the
                        // non-null branch. A miss therefore raises `OnMiss` whenever no drag is
                        // active.
                        if (OnMiss != null)
                        {
                            OnMiss();
                        }
                    }
                }
            }
            else if (curMode == InputManagerMode.Yard)
            {
                // Yard, Workshop and Kitchen all watch the back button. Only Kitchen also checks
                // its food buttons.
                for (int i = 0; i < Mathf.Min(pickedTransforms.Count, maxTouches); i++)
                {
                    bool successfulHit = false;
                    if (pickedTransforms[i] != null)
                    {
                        if (pickedTransforms[i] == backToMainMenuButton)
                        {
                            if (backToMainMenuButtonOnHit != null)
                            {
                                backToMainMenuButtonOnHit();
                            }
                            successfulHit = true;
                        }
                    }
                    else if (!isDragging && !successfulHit)
                    {
                        if (OnMiss != null)
                        {
                            OnMiss();
                        }
                    }
                }
            }
            else if (curMode == InputManagerMode.Workshop)
            {
                for (int i = 0; i < Mathf.Min(pickedTransforms.Count, maxTouches); i++)
                {
                    bool successfulHit = false;
                    if (pickedTransforms[i] != null)
                    {
                        if (pickedTransforms[i] == backToMainMenuButton)
                        {
                            if (backToMainMenuButtonOnHit != null)
                            {
                                backToMainMenuButtonOnHit();
                            }
                            successfulHit = true;
                        }
                    }
                    else if (!isDragging && !successfulHit)
                    {
                        if (OnMiss != null)
                        {
                            OnMiss();
                        }
                    }
                }
            }
            else if (curMode == InputManagerMode.Kitchen)
            {
                for (int i = 0; i < Mathf.Min(pickedTransforms.Count, maxTouches); i++)
                {
                    bool successfulHit = false;
                    if (pickedTransforms[i] != null)
                    {
                        if (pickedTransforms[i] == backToMainMenuButton)
                        {
                            if (backToMainMenuButtonOnHit != null)
                            {
                                backToMainMenuButtonOnHit();
                            }
                            successfulHit = true;
                        }
                        // Every food button is scanned, even after a match. For example, a hit on
                        // `foodItemButtons[2]` calls `foodItemButtonsOnHit(2)`.
                        for (int j = 0; j < foodItemButtons.Length; j++)
                        {
                            if (pickedTransforms[i] == foodItemButtons[j])
                            {
                                if (foodItemButtonsOnHit != null)
                                {
                                    foodItemButtonsOnHit(j);
                                }
                            }
                        }
                    }
                    else if (!isDragging && !successfulHit)
                    {
                        if (OnMiss != null)
                        {
                            OnMiss();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// While the mouse button is held, returns how far the pointer moved since the last drag step;
    /// the press frame only sets the start point. Touches are never read.
    /// </summary>
    public Vector2 GetDragMovement()
    {
        // On the press frame this only records the start point and returns zero. On later held
        // frames it returns the motion since the last step whose motion exceeded `minTouchDelta`,
        // then moves the start point to the current position.
        if (Input.GetMouseButton(0) && movementInputOn)
        {
            Vector2 touchPos = Input.mousePosition;
            // The difference is a `Vector3` and is narrowed to `Vector2`, dropping z.
            // `lastMousePosition` is updated on every held frame, whatever the phase.
            Vector2 touchDelta = Input.mousePosition - lastMousePosition;
            lastMousePosition = touchPos;

            // Squared length above 1 counts as `Moved`, otherwise `Stationary`. For example, a
            // step of (1,1) has squared length 2, so it counts as `Moved`.
            TouchPhase phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began :
                (touchDelta.sqrMagnitude > maxTouchDelta) ? TouchPhase.Moved : TouchPhase.Stationary;

            switch (phase)
            {
                case TouchPhase.Began:
                    startTouchPosition = touchPos;
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    // `Moved` and `Stationary` share this code, so the phase only separates the
                    // press frame from later frames.
                    Vector2 delta = touchPos - startTouchPosition;

                    // Example: start (100,100), pointer (103,104). The delta is (3,4) with length
                    // 5, above 0.05, so (3,4) is returned and the start becomes (103,104). Any
                    // whole-pixel motion passes, so a frame with no motion is the usual way
                    // `isDragging` clears mid-hold.
                    if (delta.magnitude > minTouchDelta)
                    {
                        isDragging = true;
                        startTouchPosition = touchPos;
                        return delta;
                    }
                    else
                    {
                        isDragging = false;
                    }
                    break;
            }
        }
        else
        {
            // A released button ends the drag, so the next press is not taken for one.
            isDragging = false;
        }
        return Vector2.zero;
    }

	/// <summary>
	/// Single-ray variant through `inputCamera`. It returns the hit transform on the press frame,
	/// and null on other frames or on a miss. It draws a blue debug ray on a hit and a red one on a
	/// miss.
	/// </summary>
	private Transform GetSingleInput(){
		// Detect Input
		Vector2 screenInputPosition = Vector2.zero;
		
		if (Input.GetMouseButtonDown (0)) {
			screenInputPosition = Input.mousePosition;
		} else {
            return null;
		}
		
		//raycasting
		RaycastHit hit;
		
		Ray screenRay = inputCamera.ScreenPointToRay(screenInputPosition);
        
		if (Physics.Raycast(screenRay, out hit)) {
			Debug.DrawRay(screenRay.origin, screenRay.direction * 1000, Color.blue);
			return hit.transform;
		} else {
            Debug.DrawRay(screenRay.origin, screenRay.direction * 1000, Color.red);
            return null;
        }
	}

	/// <summary>
	/// Returns null when the button did not go down this frame, meaning no input. Otherwise it
	/// returns one entry per screen position, currently just the mouse, with null for a ray that
	/// hit nothing. Callers rely on this difference between a null list and a null entry.
	/// </summary>
	List<Transform> GetMultipleInput(Camera cam){
		// Detect Input
		List<Vector2> screenInputPositions = new List<Vector2> {};
        List<Transform> pickedTransforms = new List<Transform>() { };

		if (Input.GetMouseButtonDown (0)) {
			screenInputPositions.Add (Input.mousePosition);
		} else {
            return null;
		}

		//raycasting
		RaycastHit hit;
        bool successfulHit = false;
		for (int i = 0; i < screenInputPositions.Count; i++) {
			
			// Each camera builds its own ray, so the same screen point can hit different colliders
			// through `menuCamera` and through `inputCamera`.
			Ray screenRay = cam.ScreenPointToRay(screenInputPositions[i]);
			
			if (Physics.Raycast(screenRay, out hit)) {
				Debug.DrawRay(screenRay.origin, screenRay.direction * 1000, Color.white);
                pickedTransforms.Add(hit.transform);
                successfulHit = true;
			} else {
                pickedTransforms.Add(null);
                Debug.DrawRay(screenRay.origin, screenRay.direction * 1000, Color.black);
            }
		}
		return pickedTransforms;
	}

}
