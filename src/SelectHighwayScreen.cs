/*
 * Lets the player pick a highway from a row of icons, previewing the choice at once and offering a
 * purchase when it is locked. Highway ids are 1000 plus the icon index, and the checkmark,
 * saturation and lock icons are all driven from that index. A pick is applied to HighwayManager
 * straight away. Declining or failing to buy calls Revert, and the screen is then redrawn from the
 * restored current highway.
 */
using UnityEngine;
using System.Collections;

public class SelectHighwayScreen : UIScreen {

    public Transform checkmarkTransform;
    public Transform[] iconTransforms;
    public TextMesh textMesh;
    public AudioCrumb clickCrumb;

    Vector3 checkmarkOffset;

    private static SelectHighwayScreen s_Instance = null;
    public static SelectHighwayScreen i {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(SelectHighwayScreen)) as SelectHighwayScreen;                
                if ( s_Instance == null ) {
                    Debug.Log("Error: There needs to be exactly one TeamMatchScreen in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public override void OnDisable() {
        s_Instance = null;
    }

    public override void OnEnable() {
        s_Instance = this;
    }

    /// <summary>
    /// The checkmark's local position is stored once so the same offset can be reused under
    /// whichever icon it is moved to.
    /// </summary>
    public override void Awake() {
        base.Awake();
        checkmarkOffset = checkmarkTransform.localPosition;
    }

    public override void Show() {
        base.Show();
        UpdateCheckmark(HighwayManager.i.CurrentHighway - 1000);
        UpdateHighwayLocks();
        textMesh.text = HighwayManager.i.CurrentHighwayPrefab.displayName;
        StartCoroutine(SlideInHelper());
    }

    IEnumerator SlideInHelper() {
        SlideIn.SlideInChildren(iconTransforms[0].parent, 0.6f, new Vector3(0, -3, 0), 0.16f);
        yield return null;
    }

    void IconPressed(UIButton button) {
        string s = button.name;
        // The icon number is the last character of the button name, so a name ending in 3 gives
        // index 2 and id 1002. Only that final character is read.
        int index = System.Int32.Parse(s.Substring(s.Length-1,1))-1;
        int id = 1000 + index;
        
        if (id != HighwayManager.i.CurrentHighway) {
            HighwayManager.i.SetHighway(id);
        }

        int cost = HighwayManager.i.CurrentHighwayPrefab.cost;
        textMesh.text = HighwayManager.i.CurrentHighwayPrefab.displayName;
        UpdateCheckmark(index);
        clickCrumb.Play();

        // A locked highway stays selected while the purchase dialog is open, and declining undoes
        // the preview through Revert.
        bool isUnlocked = HighwayManager.i.IsUnlocked(id);
        if ( ! isUnlocked) {
            ShowDialog(HighwayManager.i.CurrentHighwayPrefab.displayName, cost);
        }
    }

    void ShowDialog(string hwName, int cost) {
        Dialog dialog = DialogManager.ShowTwoButtonDialog ("Buy Highway", "Would you like to unlock "+hwName+" for " + cost.ToString ("n0") + " Gas Caps?", "Buy Highway", "No Thanks");
        dialog.SetEvent("Button 1", gameObject, "BuyHighwayDialogEvent");
        dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
    }

    void BuyHighwayDialogEvent(Dialog dialog) {
        // When the player can't afford it, the selection is reverted and this dialog is closed
        // before the gas cap purchase dialog opens.
        if (HighwayManager.i.CanAfford(HighwayManager.i.CurrentHighwayPrefab)) {
            CharacterManager.i.SpendCaps(HighwayManager.i.CurrentHighwayPrefab.cost);
            HighwayManager.i.UnlockHighway(HighwayManager.i.CurrentHighwayPrefab.id);
            HighwayManager.i.SetHighway(HighwayManager.i.CurrentHighwayPrefab.id);
            UpdateHighwayLocks();
            Store.i.buyCrumb.Play();
            dialog.Close();
        } else {
            CloseDialogEvent(dialog);
            Store.i.ShowBuyGasCapsDialog();
        }
    }

    void CloseDialogEvent(Dialog dialog) {
        HighwayManager.i.Revert();
        textMesh.text = HighwayManager.i.CurrentHighwayPrefab.displayName;
        UpdateCheckmark(HighwayManager.i.CurrentHighway - 1000);
        dialog.Close ();
    }

    void UpdateCheckmark(int index) {
      checkmarkTransform.renderer.enabled = true;
        // Reparenting moves the checkmark onto the chosen icon, and resetting localPosition keeps
        // the same offset under each icon.
        checkmarkTransform.parent = iconTransforms[index];
        
        checkmarkTransform.transform.localPosition = checkmarkOffset;
        
        for (int i = 0; i < iconTransforms.Length; i++) {
            if (i == index ) {
                iconTransforms[i].renderer.material.SetFloat("_Saturation",1);
                
            } else {
                iconTransforms[i].renderer.material.SetFloat("_Saturation",0);
            }
        }
    }

    void UpdateHighwayLocks() {
        for (int i = 0; i < iconTransforms.Length; i++) {
            Transform tran = iconTransforms[i].Find("Lock");
            if (tran != null) {
                // Lock renderers are only ever turned off here, and the lock of a still-locked
                // highway is left as it was.
                if (HighwayManager.i.IsUnlocked(1000 + i)) {
                    tran.renderer.enabled = false;
                }
            }
        }
    }
}
