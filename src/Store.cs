/*
 * Runs the store screen on the title menu. It pages through rider categories from CharacterManager
 * plus one extra boost-tanks page, lets the player preview and unlock riders for gas caps, cycle
 * bike and body skins, and buy boosts or gas-cap packs. Show takes the previewed rider from the
 * title motorcycle and calls SetCategory, which rebuilds the icon grid and then refreshes
 * highlights through UpdateIcons and UpdateCheckmark. SetCharacter spawns the rider and switches
 * music, and the shared fields selectedObjectID, currentCategoryNum and viewingBoosts steer every
 * refresh. Dialog buttons reach the private handlers by method-name strings passed to SetEvent, so
 * each handler's name must match its string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Store : SingletonScript<Store> {

    public Transform checkmarkTransform;
    public Transform[] playerIconTransforms;
    public Transform[] boostIconTransforms;
    
    public Dialog buyGasCapsDialog;
        
    public TextMesh groupText;
    public Transform tapToCustomizeTransform;
    public UIButton unlockNowButton;
    public Transform unlockCostTransform;
    public TextMesh gasCapsText;
    public TextMesh boostTanksText;
    public CCText unlockCostText;
    public Transform boostsCountUITransform;
    
    public UIButton useButton;
    public UIButton[] customizeButtons;
    
    public Texture2D noIconTexture;
    
    public AudioCrumb clickCrumb;
    public AudioCrumb unlockCrumb;
    public AudioCrumb buyCrumb;
    public AudioClip iconStopClip;
    public GameObject unlockEffectPrefab;
    
    private UIScreen screen;
    /// <summary>
    /// Local position of the checkmark under its icon, captured in Awake before the checkmark is
    /// first reparented, so every later reparent can put it back at the same offset.
    /// </summary>
    private Vector3 checkmarkOffset;
    private Vector3 checkmarkStartScale;
    /// <summary>
    /// Rider id being previewed. It can be a locked rider and so can differ from
    /// CharacterManager.i.SelectedCharacterID, which UpdateCheckmark uses to place the checkmark.
    /// </summary>
    private int selectedObjectID;
    /// <summary>
    /// Page index into CategoryName: 0 up to the category count, where the last value is the
    /// boost-tanks page.
    /// </summary>
    private int currentCategoryNum;
    private string currentCategoryName;
    private Dictionary<string, List<Character>> characterDict;
    private bool viewingBoosts;
    /// <summary>
    /// Last values written to the counter labels, so LateUpdate only rebuilds the text when the
    /// real totals change.
    /// </summary>
    private int gasCapsTextCount;
    private int boostTanksTextCount;
    private float gasCapsButtonYStartPos;
    /// <summary>
    /// Time.timeSinceLevelLoad of the last taunt, used to allow at most one taunt every two
    /// seconds. SetCharacter resets it to 0.
    /// </summary>
    private float lastTauntTime;

    private bool visible = false;
    
    public bool Visible { get { return visible; } }

    private void Awake() {
        // Needs a UIScreen on the same GameObject; Show and Hide delegate to it.
        screen = this.GetComponent<UIScreen>();
        checkmarkOffset = checkmarkTransform.localPosition;
        checkmarkStartScale = checkmarkTransform.localScale;
    }

    private void Start() {
        // Must be filled before CategoryName is called below, since CategoryName sizes its array
        // from this dictionary.
        characterDict = CharacterManager.i.GetCharacterCategoryDict();      
        currentCategoryNum = 0;
        currentCategoryName = CategoryName(0);
        viewingBoosts = false;
        
        // Seeds the cached counts and label text once; after this, LateUpdate keeps them in step.
        gasCapsTextCount = CharacterManager.i.GasCaps;
        gasCapsText.text = gasCapsTextCount.ToString("n0");
        boostTanksTextCount = BoostManager.i.Boosts;
        boostTanksText.text = boostTanksTextCount.ToString("n0");
    }

    private string CategoryName(int n) {
        // Builds the page list on every call: the dictionary's keys in enumeration order, plus a
        // fixed boost-tanks title as the last entry. With 3 categories the array has 4 entries,
        // and n = 3 gives the boost page. An n outside 0..Count throws IndexOutOfRangeException.
        string[] keys = new string[characterDict.Count + 1];
        characterDict.Keys.CopyTo(keys, 0);
        keys[keys.Length-1] = "- Boost Tanks -";
        return keys[n];
    }

    public void Show() {
        screen.Show();
        AdManager.i.CacheIncentivizedVideo();

        // Preview starts from whichever rider the title screen's motorcycle shows, not from a
        // field kept on this class.
        selectedObjectID = TitleManager.i.AnimatedMotorcycle.GetComponent<Motorcycle>().characterID;
        SetCategory(0);
        // SetCategory already refreshed the icons without animation; this second pass uses
        // selectionChanged = true so the unlock-cost label also plays its pop-in.
        UpdateIcons(true);
    
        StartCoroutine(SlideInHelper());

        visible = true;
    }

    /// <summary>
    /// Starts the children of the rider icon group sliding in, then yields once.
    /// </summary>
    private IEnumerator SlideInHelper() {
        SlideIn.SlideInChildren(playerIconTransforms[0].parent, 1.3f, new Vector3(0, -4, 0), 0.16f);
        yield return null;
    }

    private void SetCategory(int cat) {
        currentCategoryNum = cat;
        currentCategoryName = CategoryName(cat);
        // True only for the extra page after the last category. With 3 categories, cat 3 is the
        // boost page and cat 0 to 2 are rider pages.
        viewingBoosts = (currentCategoryNum == characterDict.Keys.Count);
        
        // show or hide the right icons
        foreach(Transform icon in playerIconTransforms) {
            Screenx.SetVisibility(icon, !viewingBoosts);
        }
        foreach(Transform icon in boostIconTransforms) {
            Screenx.SetVisibility(icon, viewingBoosts);
        }
        
        // fall back to the currently selected character if the shown one is locked
        if(!CharacterManager.i.CharacterIsUnlocked(selectedObjectID)) {
            SetCharacter(CharacterManager.i.SelectedCharacterID);
        }
        
        // remove pulse and sway components from all icons
        for(int i=0; i<playerIconTransforms.Length; i++) {
            Pulse pulse = playerIconTransforms[i].GetComponent<Pulse>();
            Destroy(pulse);
            SwayRotation swayRot = playerIconTransforms[i].GetComponent<SwayRotation>();
            Destroy(swayRot);
        }
            
        // set icon textures
        if(!viewingBoosts) {
            for(int i=0; i<playerIconTransforms.Length; i++) {
                // A category can have fewer riders than icon slots. With 5 slots and 3 riders,
                // slots 0 to 2 get textures here and slots 3 and 4 are hidden by the loop below.
                if(i >= characterDict[currentCategoryName].Count) break;
                Texture2D tex = CharacterManager.i.IconTexture(characterDict[currentCategoryName][i].id);
                playerIconTransforms[i].gameObject.SetActive(true);
                playerIconTransforms[i].GetComponent<UIButton>().Show();
                // A rider without an icon texture shows noIconTexture instead.
                playerIconTransforms[i].renderer.material.mainTexture = (tex ? tex : noIconTexture);
            }
            if(characterDict[currentCategoryName].Count < playerIconTransforms.Length) {
                for(int i=characterDict[currentCategoryName].Count; i<playerIconTransforms.Length; i++) {
                    playerIconTransforms[i].GetComponent<UIButton>().Hide(true);
                    playerIconTransforms[i].gameObject.SetActive(false);
                }
            }
            for(int i=0; i<boostIconTransforms.Length; i++) {
                boostIconTransforms[i].GetComponent<UIButton>().Hide(true);
                boostIconTransforms[i].gameObject.SetActive(false);
            }
        } else if (viewingBoosts) {
            for(int i=0; i<playerIconTransforms.Length; i++) {
                playerIconTransforms[i].GetComponent<UIButton>().Hide(true);
                playerIconTransforms[i].gameObject.SetActive(false);
            }
            for(int i=0; i<boostIconTransforms.Length; i++) {
                boostIconTransforms[i].gameObject.SetActive(true);
                boostIconTransforms[i].GetComponent<UIButton>().Show();
            }
        }
        
        // set group name
        groupText.text = currentCategoryName;
        
        // update the item icons
        UpdateIcons(false);
        // Passing false places the checkmark without the pop-in, because a page change does not
        // change the chosen rider.
        UpdateCheckmark(false);
    }
    
    private void SetCharacter(int characterID, bool forceRefresh = false) {
        // Picking the same id again does nothing unless forceRefresh is set.
        // BuyCharacterDialogEvent sets it, because after an unlock the id has not changed but the
        // screen and the manager still need updating.
        if(selectedObjectID == characterID && !forceRefresh) return;
                        
        selectedObjectID = characterID;
        TitleManager.i.SpawnCharacter(characterID);
        MusicManager.i.StopMusic();
        MusicManager.i.SetTrack(characterID);
        MusicManager.i.PlayMusic();
        // Resetting to 0 lets the first customize tap on the new rider taunt at once, as long as
        // the level has been loaded for more than two seconds.
        lastTauntTime = 0;
        
        // Read before CharacterManager.i.SetCharacter runs, so the comparison is against the
        // previous selection.
        bool characterActuallyChanged = (characterID != CharacterManager.i.SelectedCharacterID);
        bool characterChangeSucess = CharacterManager.i.SetCharacter(selectedObjectID);
        // The checkmark moves and the click sound plays only when the selection is new and the
        // manager's SetCharacter returned true. Otherwise only the preview, music and icons
        // update.
        if(characterActuallyChanged && characterChangeSucess) {
            UpdateCheckmark(characterActuallyChanged);
            clickCrumb.Play();
        }
        
        UpdateIcons(true);
    }
    
    private void UpdateCheckmark(bool animateIn) {
        int characterID = CharacterManager.i.SelectedCharacterID;
        
        // hide checkmark until we find it
        checkmarkTransform.renderer.enabled = false;
        
        if(viewingBoosts) return;
        
        for(int i=0; i<playerIconTransforms.Length; i++) {
            if(i >= characterDict[currentCategoryName].Count) break;

            if(characterDict[currentCategoryName][i].id == characterID) {
                if(animateIn) {
                    BerpIn berp = checkmarkTransform.gameObject.GetComponent<BerpIn>();
                    Destroy(berp);
                    // A new BerpIn restarts the checkmark's pop-in on a new selection: from 10%
                    // larger back to checkmarkStartScale.
                    checkmarkTransform.localScale = checkmarkStartScale;
                    berp = checkmarkTransform.gameObject.AddComponent<BerpIn>();
                    berp.startScale = 1.1f;
                }
                checkmarkTransform.renderer.enabled = true;
                // Reparenting makes the checkmark follow the icon's sway and pulse. The offset
                // from Awake is applied again because localPosition is relative to the new parent.
                checkmarkTransform.parent = playerIconTransforms[i];
                checkmarkTransform.localPosition = checkmarkOffset;
            }
        }
    }
    
    private void LateUpdate() {
        // Polls the managers every frame so purchases made anywhere show up. The "n0" format adds
        // group separators, so 12500 is shown as 12,500 in an English culture.
        if(gasCapsTextCount != CharacterManager.i.GasCaps) {
            gasCapsTextCount = CharacterManager.i.GasCaps;
            gasCapsText.text = gasCapsTextCount.ToString("n0");
        }
        if(boostTanksTextCount != BoostManager.i.Boosts) {
            boostTanksTextCount = BoostManager.i.Boosts;
            boostTanksText.text = boostTanksTextCount.ToString("n0");
        }
    }
    
    private void UpdateIcons(bool selectionChanged) {
        // Everything below keys off the previewed rider, which can be locked, not off the
        // manager's selected rider.
        bool isUnlocked = CharacterManager.i.CharacterIsUnlocked(selectedObjectID);
        
        // update icons
        if(isUnlocked) {
            unlockNowButton.Hide(true);
        } else {
            unlockNowButton.Show();
            if(selectionChanged) {
                // When the selection changes, the cost label is restarted with a fresh BerpIn from
                // scale 0.9, with startScale 1.3 and length 0.55. Without a selection change the
                // label keeps its current scale.
                BerpIn berp = unlockCostTransform.gameObject.GetComponent<BerpIn>();
                Destroy(berp);
                unlockCostTransform.localScale = Vector3.one * 0.9f;
                berp = unlockCostTransform.gameObject.AddComponent<BerpIn>();
                berp.startScale = 1.3f;
                berp.length = 0.55f;
            }
            // update the buy unlock cost labels and purchase button if selected char is not unlocked
            // unless it is currently viewing boosts, in which case nothing is being selected
            if(!viewingBoosts) {
                Character selectedChar = CharacterManager.i.CharacterFromID(selectedObjectID);
                unlockCostText.Text = selectedChar.cost.ToString ("n0");
            }
        }
        
        // update player icons
        for(int i=0; i<playerIconTransforms.Length;i++) {
            Material mat = playerIconTransforms[i].renderer.material;
            
            // Every slot first loses its Pulse and SwayRotation, so at most the one selected slot
            // carries them after this loop.
            Pulse pulse = playerIconTransforms[i].GetComponent<Pulse>();
            Destroy(pulse);
            SwayRotation swayRot = playerIconTransforms[i].GetComponent<SwayRotation>();
            Destroy(swayRot);
            
            // highlight the selected icon
            if(IsSelectedItem(i)) {
                // Selected rider icon is shown at full colour; all others are set to zero
                // saturation through the material's _Saturation property.
                mat.SetFloat("_Saturation", 1.0f);
                
                // add swayrotation to selected icon
                swayRot = playerIconTransforms[i].gameObject.AddComponent<SwayRotation>();
                swayRot.enabled = true;
                swayRot.speed = 1.0f;
                swayRot.maxAngle = 2.0f;
                swayRot.axis = Axis.ZAxis;

                // add pulse to selected icon
                pulse = playerIconTransforms[i].gameObject.AddComponent<Pulse>();
                pulse.enabled = true;
                pulse.maxScale = 1.10f;
                pulse.length = 2.0f;
            } else {
                mat.SetFloat("_Saturation", 0);
            }
            
            // On the boost page every icon is set back to full saturation, overriding the choice
            // above.
            if(viewingBoosts) {
                mat.SetFloat("_Saturation", 1);
            }
        }

        // The skin buttons appear only on the first two pages, and only while the previewed rider
        // is unlocked.
        if((currentCategoryNum == 0 || currentCategoryNum == 1) && CharacterManager.i.CharacterIsUnlocked(selectedObjectID)) {
            foreach(UIButton b in customizeButtons) {
                b.Show();
            }
        } else {
            foreach(UIButton b in customizeButtons) {
                b.Hide(true);
            }
        }

        // The title motorcycle's flames are on while the boost page is open and off on rider
        // pages.
        TitleManager.i.AnimatedMotorcycle.SetFlames( viewingBoosts );
    }
    
    bool IsSelectedItem(int i) {
        if(!viewingBoosts) {
            // On rider pages a slot matches when its rider's id equals selectedObjectID; slots
            // past the category's size never match. On the boost page the slot index itself is
            // compared with selectedObjectID.
            if(i >= characterDict[currentCategoryName].Count) return false;
            return (characterDict[currentCategoryName][i].id == selectedObjectID);
        } else {
            return i == selectedObjectID;
        }
    }
    
    private void IconPressed(UIButton button) {
        string buttonName = button.name;
        // The slot index comes from the last character of the button's name, minus one, so a
        // button named "Icon3" gives index 2. Only names ending in a single digit parse this way.
        int index = Int32.Parse (buttonName.Substring(buttonName.Length - 1, 1)) -1;
        
        if(!viewingBoosts) {
            Character eachChar = characterDict[currentCategoryName][index];
            // Tapping the rider already previewed does nothing, which avoids respawning the rider
            // and restarting its music.
            if(selectedObjectID == eachChar.id) {
                return;
            }
            SetCharacter(eachChar.id);
        // else check for boosts
        } else {
            // The two tables are read by slot index: slot 0 gives 2 boosts for no caps, slot 1
            // gives 10 for 500, and slot 2 gives 100 for 5000. Any index above 2 throws. The
            // prices must match the amounts spent in Buy10BoostsDialogEvent and
            // Buy100BoostsDialogEvent.
            int[] boosts   = new int[]{ 2,     10,   100};
            int[] gasCaps  = new int[]{ 0,    500,  5000};
            int boostCount = boosts[index];
            int cost       = gasCaps[index];
            
            // if boost option has a caps price...
            if(cost != 0) {
                // and the player has the cost in Gas Caps...
                if(CharacterManager.i.GasCaps >= cost) {
                    // show the popup
                    ShowBuyBoostsDialog(boostCount, cost);
                } else {
                    ShowNotEnoughGasCapsDialog("boosts", cost);
                }
            // else it's a free set of 2 boosts
            } else {
                // The free option grants its boosts only through finishedVideoCallback, once the
                // ad manager calls it back.
                AdManager.i.ShowIncentivizedVideo(finishedVideoCallback);
            }
        }
    }
    
    void finishedVideoCallback() {
        // Grants the free slot's 2 boosts. The true flag differs from the caps purchases, which
        // pass false.
        BoostManager.i.PurchaseBoosts(2, true);
    }
    
    public void Hide() {
        screen.Hide();
        visible = false;
        // Also hides the unlock-cost display so it does not stay on screen after the store closes.
        Screenx.SetVisibility(unlockCostTransform, false);
    }
    
    private void CustomizeBikePressed() {
        if(CharacterManager.i.CharacterIsUnlocked(selectedObjectID)) {
            NextBikeSkin();
        } else if(Time.timeSinceLevelLoad - lastTauntTime > 2.0f) {
            TitleManager.i.AnimatedMotorcycle.TauntWithVO();
            lastTauntTime = Time.timeSinceLevelLoad;
        }
    }
    private void CustomizeBikerPressed() {
        if(CharacterManager.i.CharacterIsUnlocked(selectedObjectID)) {
            NextBodySkin();
        } else if(Time.timeSinceLevelLoad - lastTauntTime > 2.0f) {
            TitleManager.i.AnimatedMotorcycle.TauntWithVO();
            lastTauntTime = Time.timeSinceLevelLoad;
        }
    }

    private void NextBodySkin() {
        // The manager returns the next body skin index for this rider; its texture is applied
        // straight to the title motorcycle's rider material.
        int nextSkin = CharacterManager.i.NextBodyTexture(selectedObjectID);
        TitleManager.i.AnimatedMotorcycle.bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(selectedObjectID, nextSkin);
    }
    
    private void NextBikeSkin() {
        // Same as NextBodySkin, but for the bike texture and the bike renderer.
        int nextSkin = CharacterManager.i.NextBikeTexture(selectedObjectID);
        TitleManager.i.AnimatedMotorcycle.bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(selectedObjectID, nextSkin);
    }
    
    private void NextTypePressed() {                
        // The page count passed is the category count plus one, so the boost-tanks page is part of
        // the cycle.
        SetCategory(Mathfx.Repeat(currentCategoryNum + 1, characterDict.Keys.Count + 1));

        // Both icon groups slide in, because either one may have just become visible.
        SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
        SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
    }
    private void PreviousTypePressed() {
        SetCategory(Mathfx.Repeat(currentCategoryNum - 1, characterDict.Keys.Count + 1));

        SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
        SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
    }
    
    // the unlock button was tapped, offer to unlock the selected character
    private void UnlockPressed() {
        // if the selected id is in the unlockable range...
        if(selectedObjectID >= 1000) {
            // if player can afford it...
            if(CharacterManager.i.CanAffordCharacter(selectedObjectID)) {
                // have the popup
                Character selectedChar = CharacterManager.i.CharacterFromID(selectedObjectID);
                Dialog d = DialogManager.ShowTwoButtonDialog("Get Character", "Would you like to unlock this rider for "+selectedChar.cost.ToString("n0")+" gas caps?", "Unlock Rider", "No Thanks");
                // Wraps the body text at 28 characters and shrinks it so the cost sentence fits
                // the dialog.
                d.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
                d.bodyText.GetComponent<TextMeshWrapper>().WrapText();
                d.bodyText.characterSize = 0.35f;
                d.SetEvent("Button 1", gameObject, "BuyCharacterDialogEvent"); 
                d.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
            } else {
                ShowNotEnoughGasCapsDialog("characters", 0);
            }
        }
        
        // The analytics event is sent on every press, whatever the dialog outcome, and carries a
        // snapshot of caps, boosts, skins and the committed rider.
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        Analytics.TrackEvent("Unlock Now Button Press", analyticsDict);
    }
    
    // asks if the user wants to buy boosts for the cost in gas caps
    private void ShowBuyBoostsDialog(int boostCount, int cost) {
        // Button labels and prompt both use "n0", so 5000 shows as 5,000.
        Dialog d = DialogManager.ShowTwoButtonDialog("Get Boosts", "Would you like to get "+ boostCount.ToString("n0") + " boosts for " + cost.ToString("n0")+" Gas Caps?", "Get " + boostCount.ToString("n0") + " Boosts", "No Thanks");
        // Only the counts 10 and 100 route Button 1 to a purchase handler; the cancel button is
        // wired for any count.
        if(boostCount == 10) {
            d.SetEvent("Button 1", gameObject, "Buy10BoostsDialogEvent");
        } else if(boostCount == 100) {
            d.SetEvent("Button 1", gameObject, "Buy100BoostsDialogEvent");
        }
        d.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
    }
    
    // shows the buy gas caps dialog box
    public void ShowBuyGasCapsDialog() {        
        // Unlike the other dialogs, this one is cloned from the buyGasCapsDialog prefab, and its
        // buttonText array needs at least four entries.
        Dialog dialog = Script.Instantiate<Dialog>(buyGasCapsDialog);

        // get the pack prices
        Pack pack1k = PackManager.i.PackFromIdentifier("1K_GAS_CAPS", true);
        Pack pack10k = PackManager.i.PackFromIdentifier("10K_GAS_CAPS", true);
        Pack pack100k = PackManager.i.PackFromIdentifier("100K_GAS_CAPS", true);

        dialog.titleText.text = "Buy Gas Caps";
        dialog.buttonText[0].text = "1,000 Caps for " + pack1k.FormattedPrice;
        dialog.buttonText[1].text = "10,000 Caps for " + pack10k.FormattedPrice;
        dialog.buttonText[2].text = "100,000 Caps for " + pack100k.FormattedPrice;
        dialog.buttonText[3].text = "No Thanks";
        dialog.SetEvent("Button 1", gameObject, "PurchaseGasCaps1k");
        dialog.SetEvent("Button 2", gameObject, "PurchaseGasCaps10k");
        dialog.SetEvent("Button 3", gameObject, "PurchaseGasCaps100k");
        // Besides the three packs and cancel, an offers button opens the offer wall through
        // FreeGasCapsEvent.
        dialog.SetEvent("Offers Button", gameObject, "FreeGasCapsEvent");
        dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
        
        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        Analytics.TrackEvent("Show IAP Store", analyticsDict);
    }
    
    private void ShowBoostsScreen() {
        // Page 2 is the boost-tanks page only when characterDict holds exactly two categories;
        // with more categories it is the third rider page.
        SetCategory(2);
    }
    
    // shows that you are short of gas caps
    private void ShowNotEnoughGasCapsDialog(string objectKind, int cost) {
        // Only the kinds "characters" and "boosts" open a dialog; any other string shows nothing.
        // The cost appears only in the boosts message.
        if(objectKind == "characters") {
            Dialog d = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have enough gas caps for this character!", "Get Gas Caps", "Okay");
            d.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
            d.bodyText.GetComponent<TextMeshWrapper>().WrapText();
            d.bodyText.characterSize = 0.4f;
            // add gas caps give event
            d.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
            d.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
        } else if(objectKind == "boosts") {
            Dialog d = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have the " + cost.ToString("n0") + " gas caps for these boosts!", "Get Gas Caps", "Okay");
            d.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
            d.bodyText.GetComponent<TextMeshWrapper>().WrapText();
            d.bodyText.characterSize = 0.4f;
            // add gas caps give event
            d.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
            d.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
        }
    }
    
    #region Backoffice
    
    // unlocks a character for Gas Caps
    private void BuyCharacterDialogEvent(Dialog dialog) {
        dialog.Close();

        buyCrumb.Play();
        // Plays the purchase sound and spawns the unlock effect at the title motorcycle's position
        // and rotation.
        Instantiate(unlockEffectPrefab, TitleManager.i.AnimatedMotorcycle.transform.position, TitleManager.i.AnimatedMotorcycle.transform.rotation);

        // unlock the character
        CharacterManager.i.UnlockCharacter(selectedObjectID);
        
        // forceRefresh is needed because the id has not changed. The forced pass selects the rider
        // in the manager and hides the unlock button through UpdateIcons.
        SetCharacter(selectedObjectID, true);

        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        // Sent after the unlock and reselect, so the snapshot shows the state after the purchase.
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Item Purchased"] = "Character " + selectedObjectID.ToString();
        Analytics.TrackEvent("Store Item Purchase", analyticsDict);

        TitleManager.i.AnimatedMotorcycle.TauntWithVO();
    }
        
    // buys 10 boosts for 500 caps
    private void Buy10BoostsDialogEvent(Dialog dialog) {
        dialog.Close();
        
        // unlock boosts effect
        buyCrumb.Play();
        Instantiate(unlockEffectPrefab, TitleManager.i.AnimatedMotorcycle.transform.position, TitleManager.i.AnimatedMotorcycle.transform.rotation);
        
        // unlock boosts
        CharacterManager.i.SpendCaps(500);
        BoostManager.i.PurchaseBoosts(10, false);

        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Item Purchased"] = "10 Boosts";
        Analytics.TrackEvent("Store Item Purchase", analyticsDict);

        TitleManager.i.AnimatedMotorcycle.TauntWithVO();
    }
    
    // buys 100 boosts for 5000 caps
    private void Buy100BoostsDialogEvent(Dialog dialog) {
        dialog.Close();
        
        // unlock boosts effect
        buyCrumb.Play();
        Instantiate(unlockEffectPrefab, TitleManager.i.AnimatedMotorcycle.transform.position, TitleManager.i.AnimatedMotorcycle.transform.rotation);
        
        // unlock boosts
        CharacterManager.i.SpendCaps(5000);
        BoostManager.i.PurchaseBoosts(100, false);

        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Item Purchased"] = "100 Boosts";
        Analytics.TrackEvent("Store Item Purchase", analyticsDict);

        TitleManager.i.AnimatedMotorcycle.TauntWithVO();
    }
    
    // pops up the buy caps window
    private void ShowGasCapsEvent(Dialog dialog) {
        dialog.Close();
        ShowBuyGasCapsDialog();
    }
    
    // buys 1k caps pack
    private void PurchaseGasCaps1k(Dialog dialog) {
        // Only starts the store purchase of one pack; caps are granted by the BoughtGasCaps
        // methods. The analytics below therefore record the cap count from before any grant.
        PackManager.i.PurchasePack("1K_GAS_CAPS", 1);
        
        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Purchase Amount"] = "1k";
        Analytics.TrackEvent("Buy Gas Caps", analyticsDict);
        
        dialog.Close();
    }
    
    // buys 10k caps pack
    private void PurchaseGasCaps10k(Dialog dialog) {
        PackManager.i.PurchasePack("10K_GAS_CAPS", 1);
        
        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Purchase Amount"] = "10k";
        Analytics.TrackEvent("Buy Gas Caps", analyticsDict);
        
        // Closes the dialog after the purchase request and the analytics event.
        dialog.Close();
    }
    
    // buys 100k caps pack
    private void PurchaseGasCaps100k(Dialog dialog) {
        PackManager.i.PurchasePack("100K_GAS_CAPS", 1);
        
        // send analytics
        Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
        analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
        analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
        analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
        analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
        analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
        analyticsDict["Purchase Amount"] = "100k";
        Analytics.TrackEvent("Buy Gas Caps", analyticsDict);
        
        dialog.Close();
    }
    
    // gives player 1k caps
    private void BoughtGasCaps1k() {
        // Plays both sounds, then grants 1000 caps; LateUpdate picks up the new total.
        buyCrumb.Play();
        unlockCrumb.Play();
        
        // unlock gas caps
        CharacterManager.i.GiveGasCaps(1000);
    }
    
    // gives player 10k caps
    private void BoughtGasCaps10k() {
        // Same as BoughtGasCaps1k, but grants 10000 caps.
        buyCrumb.Play();
        unlockCrumb.Play();
        
        // unlock gas caps
        CharacterManager.i.GiveGasCaps(10000);
    }
    
    // gives player 100k caps
    private void BoughtGasCaps100k() {
        // Same as BoughtGasCaps1k, but grants 100000 caps.
        buyCrumb.Play();
        unlockCrumb.Play();
        
        // unlock gas caps
        CharacterManager.i.GiveGasCaps(100000);
    }
    
    // shows the offer wall window so user can get free gas caps
    private void FreeGasCapsEvent(Dialog dialog) {
        // Opens the offer wall first, then closes the buy-caps dialog.
        TapJoyManagerx.i.ShowOfferWall ();
        dialog.Close();
    }
    
    #endregion Backoffice

    #region Common Dialog Events
    
    private void CloseDialogEvent(Dialog dialog) {
        // Shared cancel and close target for every dialog that this screen wires up by name.
        dialog.Close();
    }
    
    #endregion Common Dialog Events
}
