/*
 * Runs the pre-level menu where the player fills up to two commander ability slots and picks at
 * most one of two life boosts, mirroring every choice into the PersistentData singleton.
 * DisplayAbilitySelect shows the widgets and clears a locked energy ball from either saved slot.
 * It then loads the saved slots into m_abilityOne and m_abilityTwo, resets the boost to none and
 * repaints. Each ability or boost handler toggles the local state, writes the matching
 * PersistentData value, then calls UpdateSelectedAbilities so colours and enabled flags follow the
 * new state. Play hands off to LevelList.RunLevel, while Back hides this menu and reopens the
 * difficulty menu.
 */
using UnityEngine;

public class AbilitySelectMenu : MonoBehaviour
{
    #region Public Variables
    
    public DifficultySelectMenu m_difficultySelectMenu;
    public LevelList m_levelsList;
    public UIButton m_bombButton;
    public UIButton m_bombInnerButton;
    public UIButton m_energyBallButton;
    public UIButton m_energyBallInnerButton;
    public UIButton m_energyBallLockIcon;
    public UIButton m_resourceBonusButton;
    public UIButton m_resourceBonusInnerButton;
    public UIButton m_resourceBonusLockIcon;
    public UIButton m_miniFreezeButton;
    public UIButton m_miniFreezeInnerButton;
    public UIButton m_miniFreezeLockIcon;
    public UIButton m_minorLifeBoostButton;
    public UIButton m_minorLifeBoostInnerButton;
    public SpriteText m_minorLifeBoostQuantityLabel;
    public SpriteText m_minorLifeBoostLabel;
    public UIButton m_majorLifeBoostButton;
    public UIButton m_majorLifeBoostInnerButton;
    public SpriteText m_majorLifeBoostQuantityLabel;
    public SpriteText m_majorLifeBoostLabel;
    public SpriteText m_selectBoostLabel;
    public SpriteText m_selectAbilitiesLabel;
    public UIButton m_playButton;
    public UIButton m_backButton;

    #endregion

    #region Private Variables

    /// <summary>
    /// Local copies of the two saved ability slots; every handler updates the field and
    /// PersistentData together so the two stay equal.
    /// </summary>
    private CommanderAbilityType m_abilityOne;
    private CommanderAbilityType m_abilityTwo;
    /// <summary>
    /// Which life boost is picked, if any; kept in step with the minor and major "used" flags in
    /// PersistentData.
    /// </summary>
    private BoostState m_boostState;

    #endregion

    #region Private Methods

    public void DisplayAbilitySelect()
    {
        // Records on the main menu that the ability screen is now the active section.
        m_difficultySelectMenu.m_mainMenu.m_activeSection = MainMenuSection.AbilitySelect;
 
        //make sure that a locked ability is not selected
        PersistentData persistentData = PersistentData.GetInstance();
        // Only the energy ball's unlock flag is checked here; a slot holding it while it is locked
        // is reset to None before the slots are read below.
        if (!persistentData.GetCommanderEnergyBallUnlocked())
        {
            // For example, saved slots (EnergyBall, BombDrop) with the energy ball locked become
            // (None, BombDrop).
            if ((int) CommanderAbilityType.EnergyBall == persistentData.GetCommanderAbilityOne())
                persistentData.SetCommanderAbilityOne((int) CommanderAbilityType.None);
            
            if ((int) CommanderAbilityType.EnergyBall == persistentData.GetCommanderAbilityTwo())
                persistentData.SetCommanderAbilityTwo((int) CommanderAbilityType.None);
        }
        
        // Each child is switched on one by one because HideAbilitySelect turns the whole tree off
        // recursively; the three lock icons are left to UpdateSelectedAbilities, which shows each
        // one only while its ability is locked.
        gameObject.SetActive(true);
        m_bombButton.gameObject.active = true;
        m_bombInnerButton.gameObject.active = true;
        m_energyBallButton.gameObject.active = true;
        m_energyBallInnerButton.gameObject.active = true;
        m_resourceBonusButton.gameObject.active = true;
        m_resourceBonusInnerButton.gameObject.active = true;
        m_miniFreezeButton.gameObject.active = true;
        m_miniFreezeInnerButton.gameObject.active = true;
        m_minorLifeBoostButton.gameObject.active = true;
        m_minorLifeBoostInnerButton.gameObject.active = true;
        m_minorLifeBoostQuantityLabel.gameObject.active = true;
        m_minorLifeBoostLabel.gameObject.active = true;
        m_majorLifeBoostButton.gameObject.active = true;
        m_majorLifeBoostInnerButton.gameObject.active = true;
        m_majorLifeBoostQuantityLabel.gameObject.active = true;
        m_majorLifeBoostLabel.gameObject.active = true;
        m_selectBoostLabel.gameObject.active = true;
        m_selectAbilitiesLabel.gameObject.active = true;
        m_playButton.gameObject.SetActiveRecursively(true);
        m_backButton.gameObject.SetActiveRecursively(true);

        // Read after the locked-ability cleanup above, so the local slots never start out holding
        // a locked energy ball.
        m_abilityOne = (CommanderAbilityType)PersistentData.GetInstance().GetCommanderAbilityOne();
        m_abilityTwo = (CommanderAbilityType)PersistentData.GetInstance().GetCommanderAbilityTwo();
        m_boostState = BoostState.None;
        // Both boost flags are cleared to match m_boostState = None, so a boost picked on an
        // earlier visit does not carry into this one.
        PersistentData.GetInstance().SetMinorLifeBoostUsed(false);
        PersistentData.GetInstance().SetMajorLifeBoostUsed(false);
        UpdateSelectedAbilities();
    }

    public void HideAbilitySelect()
    {
        // Switches off this object and all of its children, including lock icons;
        // DisplayAbilitySelect re-enables what it needs.
        gameObject.SetActiveRecursively(false);
    }

    public void BackToDifficultySelect()
    {
        HideAbilitySelect();
    
        // The difficulty menu is shown only after this menu has been hidden.
        m_difficultySelectMenu.DisplayDifficultySelect();
    }

    public void PlayButton()
    {
        // The saved ability slots and boost flags written by this menu are already in
        // PersistentData when the level is run.
        m_levelsList.RunLevel();
    }

    /// <summary>
    /// Toggles the minor boost. Picking it replaces a selected major boost, in m_boostState and in
    /// PersistentData.
    /// </summary>
    public void MinorBoostButton()
    {
        // Pressing the minor boost while it is already selected deselects it; the major flag needs
        // no change because it is already false.
        if (BoostState.Minor == m_boostState)
        {
            m_boostState = BoostState.None;
            PersistentData.GetInstance().SetMinorLifeBoostUsed(false);
        }
        else
        {
            m_boostState = BoostState.Minor;
            PersistentData.GetInstance().SetMinorLifeBoostUsed(true);
            PersistentData.GetInstance().SetMajorLifeBoostUsed(false);
        }

        UpdateSelectedAbilities();
    }

    /// <summary>
    /// Toggles the major boost. Picking it replaces a selected minor boost, locally and in
    /// PersistentData.
    /// </summary>
    public void MajorBoostButton()
    {
        // Pressing the major boost while it is already selected deselects it; the minor flag is
        // already false in this case.
        if (BoostState.Major == m_boostState)
        {
            m_boostState = BoostState.None;
            PersistentData.GetInstance().SetMajorLifeBoostUsed(false);
        }
        else
        {
            m_boostState = BoostState.Major;
            PersistentData.GetInstance().SetMajorLifeBoostUsed(true);
            PersistentData.GetInstance().SetMinorLifeBoostUsed(false);
        }

        UpdateSelectedAbilities();
    }

    /// <summary>
    /// Colours one boost button, its inner button and its quantity label from the stock count and
    /// whether that boost is selected. With count 0 everything goes to the disabled colour and the
    /// button is turned off, even if it is selected. With count 3 and selected, all three get the
    /// activated colour. With count 3 and not selected, both buttons get the enabled colour while
    /// the label still uses the activated colour.
    /// </summary>
    public void SetBoostItemsState(UIButton button, SpriteText label, UIButton innerButton, int count, bool isSelected)
    {
        label.Text = "Available: " + count;

        // The initial value is overwritten in every branch below.
        Color color = new Color();
        if (0 == count)
        {
            color = HUD.s_disabledColor;
            button.controlIsEnabled = false;
            label.SetColor(color);
        }
        else if(isSelected)
        {
            color = HUD.s_activatedColor;
            button.controlIsEnabled = true;
            label.SetColor(color);
        }
        else
        {
            color = HUD.s_enabledColor;
            button.controlIsEnabled = true;
            label.SetColor(HUD.s_activatedColor);
        }
        button.SetColor(color);
        innerButton.SetColor(color);
    }

    /// <summary>
    /// Repaints the whole menu from m_boostState, the two local ability slots and the unlock flags
    /// in PersistentData. Each ability button follows one rule. It gets the activated colour and
    /// stays usable while it sits in either slot, so it can be pressed again to remove it. It gets
    /// the enabled colour when a slot is free and the ability is unlocked. Otherwise it gets the
    /// disabled colour and is turned off.
    /// </summary>
    public void UpdateSelectedAbilities()
    {
        //set up the boost buttons
        SetBoostItemsState(m_minorLifeBoostButton, m_minorLifeBoostQuantityLabel, m_minorLifeBoostInnerButton, PersistentData.GetInstance().GetMinorLifeBoostCount(), BoostState.Minor == m_boostState);
        SetBoostItemsState(m_majorLifeBoostButton, m_majorLifeBoostQuantityLabel, m_majorLifeBoostInnerButton, PersistentData.GetInstance().GetMajorLifeBoostCount(), BoostState.Major == m_boostState);

        // For example (BombDrop, None) gives false, so every other unlocked ability stays
        // selectable; (BombDrop, MiniFreeze) gives true, so only those two remain pressable.
        bool bothSlotsFilled = ((CommanderAbilityType.None != m_abilityOne) && (CommanderAbilityType.None != m_abilityTwo));

        //set up the bomb drop button
        if (CommanderAbilityType.BombDrop == m_abilityOne
        || CommanderAbilityType.BombDrop == m_abilityTwo)
        {
            m_bombButton.SetColor(HUD.s_activatedColor);
            m_bombInnerButton.SetColor(HUD.s_activatedColor);
            m_bombButton.controlIsEnabled = true;
        }
        else if(!bothSlotsFilled)
        {
            m_bombButton.SetColor(HUD.s_enabledColor);
            m_bombInnerButton.SetColor(HUD.s_enabledColor);
            m_bombButton.controlIsEnabled = true;
        }
        else //can't use this ability
        {
            m_bombButton.SetColor(HUD.s_disabledColor);
            m_bombInnerButton.SetColor(HUD.s_disabledColor);
            m_bombButton.controlIsEnabled = false;
        }

        //set up the energy ball button
        if (CommanderAbilityType.EnergyBall == m_abilityOne
        || CommanderAbilityType.EnergyBall == m_abilityTwo)
        {
            m_energyBallButton.SetColor(HUD.s_activatedColor);
            m_energyBallInnerButton.SetColor(HUD.s_activatedColor);
            m_energyBallButton.controlIsEnabled = true;
        }
        else if(!bothSlotsFilled 
        && PersistentData.GetInstance().GetCommanderEnergyBallUnlocked())
        {
            m_energyBallButton.SetColor(HUD.s_enabledColor);
            m_energyBallInnerButton.SetColor(HUD.s_enabledColor);
            m_energyBallButton.controlIsEnabled = true;
        }
        else //can't use this ability
        {
            m_energyBallButton.SetColor(HUD.s_disabledColor);
            m_energyBallInnerButton.SetColor(HUD.s_disabledColor);
            m_energyBallButton.controlIsEnabled = false;
        }
        // The lock icon depends only on the unlock flag, not on selection, and is shown while the
        // ability is locked.
        m_energyBallLockIcon.gameObject.active = (false == PersistentData.GetInstance().GetCommanderEnergyBallUnlocked());

        //set up the resource bonus button
        if (CommanderAbilityType.ResourceBonus == m_abilityOne
        || CommanderAbilityType.ResourceBonus == m_abilityTwo)
        {
            m_resourceBonusButton.SetColor(HUD.s_activatedColor);
            m_resourceBonusInnerButton.SetColor(HUD.s_activatedColor);
            m_resourceBonusButton.controlIsEnabled = true;
        }
        else if(!bothSlotsFilled && PersistentData.GetInstance().GetCommanderResourceBonusUnlocked())
        {
            m_resourceBonusButton.SetColor(HUD.s_enabledColor);
            m_resourceBonusInnerButton.SetColor(HUD.s_enabledColor);
            m_resourceBonusButton.controlIsEnabled = true;
        }
        else //can't use this ability
        {
            m_resourceBonusButton.SetColor(HUD.s_disabledColor);
            m_resourceBonusInnerButton.SetColor(HUD.s_disabledColor);
            m_resourceBonusButton.controlIsEnabled = false;
        }
        m_resourceBonusLockIcon.gameObject.active = (false == PersistentData.GetInstance().GetCommanderResourceBonusUnlocked());

        //set up the mini freeze button
        if (CommanderAbilityType.MiniFreeze == m_abilityOne
        || CommanderAbilityType.MiniFreeze == m_abilityTwo)
        {
            m_miniFreezeButton.SetColor(HUD.s_activatedColor);
            m_miniFreezeInnerButton.SetColor(HUD.s_activatedColor);
            m_miniFreezeButton.controlIsEnabled = true;
        }
        else if(!bothSlotsFilled 
        && PersistentData.GetInstance().GetCommanderMiniFreezeUnlocked())
        {
            m_miniFreezeButton.SetColor(HUD.s_enabledColor);
            m_miniFreezeInnerButton.SetColor(HUD.s_enabledColor);
            m_miniFreezeButton.controlIsEnabled = true;
        }
        else //can't use this ability
        {
            m_miniFreezeButton.SetColor(HUD.s_disabledColor);
            m_miniFreezeInnerButton.SetColor(HUD.s_disabledColor);
            m_miniFreezeButton.controlIsEnabled = false;
        }
        m_miniFreezeLockIcon.gameObject.active = (false == PersistentData.GetInstance().GetCommanderMiniFreezeUnlocked());
    }

    /// <summary>
    /// Toggles the bomb drop. If it is already in slot one or slot two, that slot is cleared;
    /// otherwise it goes into slot one when that slot is empty, else into slot two. The last branch
    /// writes slot two whatever it holds, while UpdateSelectedAbilities turns this button off when
    /// both slots hold other abilities. Example: (None, ResourceBonus) becomes (BombDrop,
    /// ResourceBonus), and a second press returns it to (None, ResourceBonus).
    /// </summary>
    public void BombButton()
    {
        if (CommanderAbilityType.BombDrop == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else if(CommanderAbilityType.BombDrop == m_abilityTwo)
        {
            m_abilityTwo = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        else if(CommanderAbilityType.None == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.BombDrop;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else
        {
            m_abilityTwo = CommanderAbilityType.BombDrop;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        UpdateSelectedAbilities();
    }
    
    /// <summary>
    /// Same toggle and slot order as BombButton, for the energy ball; its button is also turned off
    /// while the ability is locked.
    /// </summary>
    public void EnergyBallButton()
    {
        if(CommanderAbilityType.EnergyBall == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else if(CommanderAbilityType.EnergyBall == m_abilityTwo)
        {
            m_abilityTwo = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        else if(CommanderAbilityType.None == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.EnergyBall;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else
        {
            m_abilityTwo = CommanderAbilityType.EnergyBall;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        UpdateSelectedAbilities();
    }
    
    /// <summary>
    /// Same toggle and slot order as BombButton, for the resource bonus.
    /// </summary>
    public void ResourceBonusButton()
    {
        if(CommanderAbilityType.ResourceBonus == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else if(CommanderAbilityType.ResourceBonus == m_abilityTwo)
        {
            m_abilityTwo = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        else if(CommanderAbilityType.None == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.ResourceBonus;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else
        {
            m_abilityTwo = CommanderAbilityType.ResourceBonus;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        UpdateSelectedAbilities();
    }
    
    /// <summary>
    /// Same toggle and slot order as BombButton, for the mini freeze.
    /// </summary>
    public void MiniFreezeButton()
    {
        if (CommanderAbilityType.MiniFreeze == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else if (CommanderAbilityType.MiniFreeze == m_abilityTwo)
        {
            m_abilityTwo = CommanderAbilityType.None;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        else if (CommanderAbilityType.None == m_abilityOne)
        {
            m_abilityOne = CommanderAbilityType.MiniFreeze;
            PersistentData.GetInstance().SetCommanderAbilityOne((int)m_abilityOne);
        }
        else
        {
            m_abilityTwo = CommanderAbilityType.MiniFreeze;
            PersistentData.GetInstance().SetCommanderAbilityTwo((int)m_abilityTwo);
        }
        UpdateSelectedAbilities();
    }

    #endregion
}
