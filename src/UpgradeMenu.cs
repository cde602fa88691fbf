/*
 * Runs the upgrade screen: it builds one panel per standard upgrade and one per general upgrade,
 * slides itself on and off screen, switches between character tabs and the shared general tab, and
 * turns taps into purchases. Start creates the panels and gives each a back-reference, and the
 * panels then call back here for icons, descriptions and costs. ShowPanel and HidePanel start the
 * slide that Update animates, and they turn the scroll camera's input on or off. After a tab
 * switch or a purchase, panels are re-initialised and their cost, count and button state are
 * redrawn. Standard upgrade costs depend on curCharacterUpgrading, so it must be set before the
 * panels are refreshed.
 */
using UnityEngine;
using System;

[SelectionBase]
public class UpgradeMenu : MonoBehaviour
{
	public GameManager gameManager;
	public ScrollMenuCamera scrollCamera;
	public bool isShowing = false;
	public bool isShowingGeneralUpgrades = false;
	/// <summary>
	/// Selects which character's costs, counts and stat changes the standard panels read and write.
	/// Its int value also picks the highlighted tab, since it indexes the tab arrays.
	/// </summary>
	public PlayerCharacter curCharacterUpgrading = PlayerCharacter.Small;
	/// <summary>
	/// Length in seconds of the slide in or out. curMoveTimer counts down from it and is above zero
	/// only while a slide is running.
	/// </summary>
	private float moveTimer = 0.25f;
	private float curMoveTimer = 0.0f;
	
	/// <summary>
	/// OnEnable sets these two positions, and they are the two ends of the slide that Update lerps
	/// between.
	/// </summary>
	private Vector3 activePosition;
	private Vector3 inactivePosition;
	
	public bool upgradeModes = false;
	
	public GameObject upgradePanelPrefab;
	public Transform upgradePanelParent;
	/// <summary>
	/// Indexed by the integer value of UpgradeType, and loops cast the index back to the enum, so
	/// the enum values must run from 0 to length-1 with no gaps.
	/// </summary>
	private UpgradePanel[] upgradePanels;
	/// <summary>
	/// Indexed the same way by GeneralUpgradeType, with the same rule that the enum has no gaps.
	/// </summary>
	private UpgradePanel[] generalUpgradePanels;
	
	public GameObject upgradeMenuBackground;
	public GameObject upgradeMenuBackgroundSpecial;
	public GameObject upgradeMenuMidground;
	
	public GameObject activeGeneralTabObject;
	public GameObject inactiveGeneralTabObject;
	
	/// <summary>
	/// Both tab arrays are indexed by the int value of PlayerCharacter, so their order must match
	/// the enum. ResetTabs walks activeTabObjects.Length entries of each, so inactiveTabObjects
	/// must be at least that long.
	/// </summary>
	public GameObject[] activeTabObjects;
	public GameObject[] inactiveTabObjects;

	#region Materials
	[Space(10)]
	public Material PlayerDepthPerTapIcon;
	public Material PlayerCarrotsperTapIcon;
	public Material PlayerDigMultiplierIcon;
	public Material PlayerStaminaRecoveryIcon;
	public Material PlayerStaminaUsedIcon;
	public Material PlayerDynamiteMinedIcon;
	public Material PlayerDrillMinedIcon;
	public Material PlayerDrillTimeIcon;
	#endregion
	
	private void Start()
	{
		// Panel i gets type (UpgradeType)i, so this count and cast cover every defined value only
		// if the enum has no gaps.
		int length = System.Enum.GetValues(typeof(UpgradeType)).Length;
		upgradePanels = new UpgradePanel[length];
		for(int i=0; i < length; i++)
		{
			UpgradeType type = (UpgradeType)i;
			
			GameObject obj = Instantiate(upgradePanelPrefab);
			obj.name = string.Format("Upgrade_{0}", type.ToString());
			obj.transform.SetParent(upgradePanelParent);
			// Stacks panels one unit apart going down: index 0 sits at y 0 and index 2 at y -2.
			obj.transform.localPosition = Vector3.zero + Vector3.down * i;
			upgradePanels[i] = obj.GetComponent<UpgradePanel>();
			upgradePanels[i].upgradeMenu = this;
			upgradePanels[i].Initialise(type);
		}

		length = System.Enum.GetValues(typeof(GeneralUpgradeType)).Length;
		generalUpgradePanels = new UpgradePanel[length];
		for (int i = 0; i < length; i++)
		{
			GeneralUpgradeType type = (GeneralUpgradeType)i;
			
			GameObject obj = Instantiate(upgradePanelPrefab);
			obj.name = string.Format("General_{0}", type.ToString());
			obj.transform.SetParent(upgradePanelParent);
			// General panels share the parent but start 1.25 higher, so index 0 sits at y 1.25 and
			// index 2 at y -0.75. They start hidden because the standard list is shown first.
			obj.transform.localPosition = Vector3.zero + Vector3.down * i + Vector3.up * 1.25f;
			generalUpgradePanels[i] = obj.GetComponent<UpgradePanel>();
			generalUpgradePanels[i].upgradeMenu = this;
			generalUpgradePanels[i].Initialise(type);
			
			generalUpgradePanels[i].gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		// positions
		activePosition = new Vector3(0,transform.localPosition.y,transform.localPosition.z);
		inactivePosition = activePosition + Vector3.right * 10.0f;
		transform.localPosition = inactivePosition;
	}
	
	public void ShowPanel()
	{
		if(!isShowing)
		{
			isShowing = true;
			// Scroll camera input is switched on as soon as the slide starts, but Update only
			// drives the camera once the slide has ended.
			scrollCamera.isRecievingInput = true;
			// Restarting the timer starts the slide in Update, and isShowing decides its
			// direction.
			curMoveTimer = moveTimer;
			ResetTabs();
			if(isShowingGeneralUpgrades)
			{
				UpdateGeneralPanelButtons();
			}
			else
			{
				UpdatePanelButtons();
			}
		}
	}
	
	/// <summary>
	/// Turns every tab to its inactive look first, then lights only the one that matches the
	/// current mode. It also swaps the backgrounds: the general tab uses the special background and
	/// has no midground.
	/// </summary>
	public void ResetTabs()
	{
		for(int i=0; i < activeTabObjects.Length; i++)
		{
			activeTabObjects[i].SetActive(false);
			inactiveTabObjects[i].SetActive(true);
		}
		
		activeGeneralTabObject.SetActive(false);
		inactiveGeneralTabObject.SetActive(true);
		
		
		if(!isShowingGeneralUpgrades)
		{
			upgradeMenuBackground.SetActive(true);
			upgradeMenuBackgroundSpecial.SetActive(false);
			
			upgradeMenuMidground.SetActive(true);
			switch(curCharacterUpgrading)
			{
				case PlayerCharacter.Small:
					activeTabObjects[(int)PlayerCharacter.Small].SetActive(true);
					inactiveTabObjects[(int)PlayerCharacter.Small].SetActive(false);
					break;
				case PlayerCharacter.Medium:
					activeTabObjects[(int)PlayerCharacter.Medium].SetActive(true);
					inactiveTabObjects[(int)PlayerCharacter.Medium].SetActive(false);
					break;
				case PlayerCharacter.Large:
					activeTabObjects[(int)PlayerCharacter.Large].SetActive(true);
					inactiveTabObjects[(int)PlayerCharacter.Large].SetActive(false);
					break;
			}
		}
		else
		{
			upgradeMenuBackground.SetActive(false);
			upgradeMenuBackgroundSpecial.SetActive(true);
			
			upgradeMenuMidground.SetActive(false);
			activeGeneralTabObject.SetActive(true);
			inactiveGeneralTabObject.SetActive(false);
		}
	}
	
	public void HidePanel()
	{
		if(isShowing)
		{
			isShowing = false;
			scrollCamera.isRecievingInput = false;
			curMoveTimer = moveTimer;

			// Redraws the three stamina bars from the stored stamina values as the menu closes.
			gameManager.staminaBarSmall.SetHorizBarAtValue(GameState.smallStamina, false);
			gameManager.staminaBarMedium.SetHorizBarAtValue(GameState.mediumStamina, false);
			gameManager.staminaBarLarge.SetHorizBarAtValue(GameState.largeStamina, false);
		}
	}

	#region Input
	/// <summary>
	/// Handles a tap on a tab object. Returns true when a character or the general tab was hit, and
	/// the caller treats that as consumed input.
	/// </summary>
	public bool UpdateInput(Transform objectHit)
	{
		// A tap on an inactive tab whose index is below the number of characters switches to that
		// character, and any hit on an inactive tab counts as consumed. Only inactive tabs are
		// tested, so tapping the tab that is already selected does nothing.
		bool hitPanel = false;
		if(isShowing)
		{
			for(int i=0; i < inactiveTabObjects.Length; i++)
			{
				if(objectHit == inactiveTabObjects[i].transform)
				{
					if(i < Enum.GetValues(typeof(PlayerCharacter)).Length)
					{
						SwitchPanel(false);
						isShowingGeneralUpgrades = false;
						curCharacterUpgrading = (PlayerCharacter)i;
						// The cached affordability costs belong to the previous character, so they
						// are dropped. The panels are re-initialised because their costs and
						// counts depend on curCharacterUpgrading.
						hasFetchedCheckCosts = false;
						ResetTabs();
						UpdatePanelButtons();
						for(int j = 0; j < upgradePanels.Length; j++)
						{
							UpgradeType type = (UpgradeType)j;
							upgradePanels[j].Initialise(type);
						}
					}

					hitPanel = true;
				}
			}

            if (objectHit == inactiveGeneralTabObject.transform)
            {
                isShowingGeneralUpgrades = true;
                SwitchPanel(true);
                ResetTabs();
                UpdatePanelButtons();
                for(int j = 0; j < generalUpgradePanels.Length; j++)
                {
                    GeneralUpgradeType type = (GeneralUpgradeType)j;
                    generalUpgradePanels[j].Initialise(type);
                }

                hitPanel = true;
            }
		}

		// Redraws whichever list is now visible, so the cost text, counts and active or inactive
		// buttons match the new state.
		if(hitPanel)
		{
			if(isShowingGeneralUpgrades)
			{
				UpdateGeneralPanelButtons();
			}
			else
			{
				UpdatePanelButtons();
			}
		}

		return hitPanel;
	}
	
	public bool UpdatePanelInput(Transform objectHit)
	{
		bool hitPanel = false;
		if(isShowing)
		{
			for(int i=0; i < upgradePanels.Length; i++)
			{
				// upgradeButton points at whichever button UpdatePanelButtons last made visible. A
				// tap on the greyed-out button still matches here, but it fails the affordability
				// check and buys nothing.
				if(upgradePanels[i].upgradeButton == objectHit && upgradePanels[i].upgradeAction != null)
				{
					if(upgradePanels[i].CanAffordUpgrade())
					{
						// The cost is read and deducted before the action runs, because every
						// action doubles its own cost. With 150 carrots and a cost of 100, the
						// player is left with 50 and the next cost shown is 200.
						gameManager.AddCarrots(-upgradePanels[i].GetUpgradeCost());
						upgradePanels[i].upgradeAction();

						// Every panel is re-initialised, not just the one bought, because the
						// carrot balance changed and that can change which buttons are affordable.
						for(int j = 0; j < upgradePanels.Length; j++)
						{
							UpgradeType type = (UpgradeType)j;
							upgradePanels[j].Initialise(type);
						}

						hasFetchedCheckCosts = false;
					}

					hitPanel = true;
				}
			}

			for(int i=0; i < generalUpgradePanels.Length; i++)
			{
				if(generalUpgradePanels[i].upgradeButton == objectHit && generalUpgradePanels[i].upgradeAction != null)
				{
					if(generalUpgradePanels[i].CanAffordUpgrade())
					{
						gameManager.AddCarrots(-generalUpgradePanels[i].GetUpgradeCost());
						generalUpgradePanels[i].upgradeAction();
						
						for(int j = 0; j < generalUpgradePanels.Length; j++)
						{
							GeneralUpgradeType type = (GeneralUpgradeType)j;
							generalUpgradePanels[j].Initialise(type);
						}

						hasFetchedCheckCosts = false;
					}

					hitPanel = true;
				}
			}
		}

		if(hitPanel)
		{
			if(isShowingGeneralUpgrades)
			{
				UpdateGeneralPanelButtons();
			}
			else
			{
				UpdatePanelButtons();
			}
		}

		return hitPanel;
	}
	#endregion
	
	private void Update()
	{
		if(curMoveTimer > 0.0f)
		{
			curMoveTimer -= Time.deltaTime;
			// riseRatio climbs from 0 to 1 over moveTimer. Showing eases out with 1-(1-r)^3, while
			// hiding lerps with 1-r^3, starting at the active spot and leaving it slowly. With the
			// 0.25 s timer, after 0.125 s r is 0.5 and both formulas give 0.875, so a showing menu
			// is 87.5% of the way in while a hiding one has moved only 12.5% out.
			float riseRatio = 1.0f - curMoveTimer / moveTimer; 	 
			if(isShowing)
			{
				transform.localPosition = Vector3.Lerp(inactivePosition, activePosition, 1.0f - Mathf.Pow(1.0f - riseRatio, 3)); // cuberp
			}
			else
			{
				transform.localPosition = Vector3.Lerp(inactivePosition, activePosition, 1.0f - Mathf.Pow(riseRatio, 3)); // cuberp
			}
		}

		// The scroll camera is updated only while the menu is fully in place.
		if(isShowing && curMoveTimer <= 0.0f)
		{
			scrollCamera.UpdateScrollCamera();
		}
	}
	
	private void UpdatePanelButtons()
	{
		for(int i=0; i < upgradePanels.Length; i++)
		{
			upgradePanels[i].UpdatePanelButtons();
			// Costs are read again through GetUpgradeCost on each call, so they follow
			// curCharacterUpgrading. A count of zero leaves the bought text empty instead of
			// showing 0.
			upgradePanels[i].upgradeCostText.text = string.Format("{0}", GetUpgradeCost(upgradePanels[i].upgradeType));
			int timesBought = upgradePanels[i].GetTimesBought(upgradePanels[i].upgradeType);
			upgradePanels[i].upgradeTimesBoughtText.text = timesBought > 0 ? timesBought.ToString() : string.Empty;
		}
	}
	
	private void UpdateGeneralPanelButtons()
	{
		for(int i=0; i < generalUpgradePanels.Length; i++)
		{
			generalUpgradePanels[i].UpdatePanelButtons();
			generalUpgradePanels[i].upgradeCostText.text = string.Format("{0}", GetUpgradeCost(generalUpgradePanels[i].generalUpgradeType));
			int timesBought = generalUpgradePanels[i].GetTimesBought(generalUpgradePanels[i].generalUpgradeType);
			generalUpgradePanels[i].upgradeTimesBoughtText.text = timesBought > 0 ? timesBought.ToString() : string.Empty;
		}
	}
	
	/// <summary>
	/// Shows one list and hides the other. Passing true selects the general list.
	/// </summary>
	public void SwitchPanel(bool showGeneralPanels)
	{
		for(int i=0; i < upgradePanels.Length; i++)
		{
			upgradePanels[i].gameObject.SetActive(!showGeneralPanels);
		}
		
		for(int i=0; i < generalUpgradePanels.Length; i++)
		{
			generalUpgradePanels[i].gameObject.SetActive(showGeneralPanels);
		}
	}

	#region Retrieve upgrade info
	/// <summary>
	/// Types not listed log a message and return null.
	/// </summary>
	public Material GetUpgradeIcon(UpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case UpgradeType.PlayerDepthPerTap:
				return PlayerDepthPerTapIcon;					
			case UpgradeType.StaminaRecovery:
				return PlayerStaminaRecoveryIcon;
			case UpgradeType.StaminaUse:
				return PlayerStaminaUsedIcon;
		}
		
		Debug.Log("UpgradeType icon not found");
		return null;
	}
	
	public Material GetUpgradeIcon(GeneralUpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case GeneralUpgradeType.PlayerDepthPerTap:
				return PlayerDepthPerTapIcon;					
			case GeneralUpgradeType.CarrotsPerFoot:
				return PlayerCarrotsperTapIcon;
			case GeneralUpgradeType.DigMultiplier:
				return PlayerDigMultiplierIcon;					
			case GeneralUpgradeType.DynamiteMined:
				return PlayerDynamiteMinedIcon;
			case GeneralUpgradeType.DrillMined:
				return PlayerDrillMinedIcon;					
			case GeneralUpgradeType.DrillTime:
				return PlayerDrillTimeIcon;
		}
		
		Debug.Log("GeneralUpgradeType icon not found");
		return null;
	}
	
	/// <summary>
	/// Types not listed log a message and return an empty string.
	/// </summary>
	public string GetUpgradeDescription(UpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case UpgradeType.PlayerDepthPerTap:
				return "Better Tools";					
			case UpgradeType.StaminaRecovery:
				return "Stamina Recovery";
			case UpgradeType.StaminaUse:
				return "Stamina Used";
		}
		
		Debug.Log("UpgradeType description not found");
		return string.Empty;
	}
	
	public string GetUpgradeDescription(GeneralUpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case GeneralUpgradeType.PlayerDepthPerTap:
				return "Get Stronk";					
			case GeneralUpgradeType.CarrotsPerFoot:
				return "More Carrots";
			case GeneralUpgradeType.DigMultiplier:
				return "Larger Multiplier";					
			case GeneralUpgradeType.DynamiteMined:
				return "Better Explosives";
			case GeneralUpgradeType.DrillMined:
				return "Better Drill Bit";					
			case GeneralUpgradeType.DrillTime:
				return "More Battery Life";
		}
		
		Debug.Log("GeneralUpgradeType description not found");
		return string.Empty;
	}
	
	/// <summary>
	/// Per-character costs come from GameState for curCharacterUpgrading. Types not listed log a
	/// message and return 0.
	/// </summary>
	public int GetUpgradeCost(UpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case UpgradeType.PlayerDepthPerTap:
				return GameState.GetUpgradeDigPerTapCost(curCharacterUpgrading);
			case UpgradeType.StaminaRecovery:
				return GameState.GetUpgradeStaminaRechargeCost(curCharacterUpgrading);
			case UpgradeType.StaminaUse:
				return GameState.GetUpgradeStaminaUsedCost(curCharacterUpgrading);
		}
		
		Debug.Log("UpgradeType cost not found");
		return 0;
	}
	
	/// <summary>
	/// General costs are single shared values, whichever character is selected.
	/// </summary>
	public int GetUpgradeCost(GeneralUpgradeType upgradeType)
	{
		switch(upgradeType)
		{
			case GeneralUpgradeType.PlayerDepthPerTap:
				return GameState.GeneralUpgradeDigPerTapCost;
			case GeneralUpgradeType.CarrotsPerFoot:
				return GameState.GeneralUpgradeCarrotsPerFootCost;
			case GeneralUpgradeType.DigMultiplier:
				return GameState.GeneralUpgradeDigMultiplierMaxCost;
			case GeneralUpgradeType.DynamiteMined:
				return GameState.GeneralUpgradeDynamiteMinedCost;
			case GeneralUpgradeType.DrillMined:
				return GameState.GeneralUpgradeDrillMinePerSecondCost;
			case GeneralUpgradeType.DrillTime:
				return GameState.GeneralUpgradeDrillTimeCost;
		}
		
		Debug.Log("GeneralUpgradeType cost not found");
		return 0;
	}
	
	
	/// <summary>
	/// GetIfCanAffordUpgrade fills these lazily. A character switch or a purchase clears the flag,
	/// so the next call rebuilds the costs.
	/// </summary>
	private bool hasFetchedCheckCosts = false;
	private int[] checkCosts;
	/// <summary>
	/// Reports whether any per-character upgrade for the current character is affordable. Costs are
	/// cached until a purchase or a character switch clears hasFetchedCheckCosts.
	/// </summary>
	public bool GetIfCanAffordUpgrade()
	{
		// Only the costs are cached, and the carrot balance is read live on each call, so earning
		// carrots needs no invalidation. With costs of 100, 40 and 250 and a balance of 45
		// carrots, the second cost passes and the result is true. Only standard upgrades are
		// checked.
		if (!hasFetchedCheckCosts)
		{
			int length = System.Enum.GetValues(typeof(UpgradeType)).Length;
			checkCosts = new int[length];
			for (int i = 0; i < length; i++)
			{
				UpgradeType type = (UpgradeType)i;
				checkCosts[i] = GetUpgradeCost(type);
			}

			hasFetchedCheckCosts = true;
		}

		for (int i = 0; i < checkCosts.Length; i++)
		{
			if (checkCosts[i] <= GameState.Carrots)
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion
}
