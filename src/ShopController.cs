/*
 * Runs the fabricator shop menu. enterShop builds one UI entry per DoohickeyObject from the
 * entryObject template and links the entries into a chain of previous and next neighbours. It
 * opens input half a second later through SelectFirstDoohickey. While shopOpen is true, Update
 * turns Player 1's horizontal axis into one step per tilt along that chain. Confirm calls
 * TryPurchase, and back calls the current fabricator's LeaveShop. A successful purchase hands the
 * chosen DoohickeyObject to currentFabricator and closes the shop. The static instance points at
 * the ShopController that woke last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using TMPro;

#pragma warning disable CS0618

[System.Serializable]
public class ShopDoohickey {
    public DoohickeyObject doohickeyObject;
    public GameObject entryObject;
    public DoohickeyShopSlider sliderController;
    public UnityEngine.UI.Image shopImage;
    public int price;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI shopText;
    public TextMeshProUGUI priceText;
    public Animator animator;
    /// <summary>
    /// Set by enterShop: the first entry has no prevDoohickey and the last has no nextDoohickey,
    /// which is where navigation stops.
    /// </summary>
    public ShopDoohickey prevDoohickey;
    public ShopDoohickey nextDoohickey;
}
public class ShopController : MonoBehaviour
{
    public GameObject entryObject;

    public GameObject entryParent;

    private List<ShopDoohickey> doohickeys = new List<ShopDoohickey>();

    public bool canSelectDoohickey = true;

    public PromptsController prompts;

    public Animator HUDAnimator;

    public ShopDoohickey selectedDoohickey;

    [Header("Purchase SFX")]
    public GameObject sfxSuccessPrefab;
    public GameObject sfxFailurePrefab;
    public AudioSource audioSource;
    public AudioClip sfxSuccess;
    public AudioClip sfxFailure;
    public List<AudioClip> sfxSelect;
    public AudioClip sfxBack;

    public bool shopOpen = false;

    [SerializeField]
    private Animator previewObjectAnimator;

    [HideInInspector]
    public FabricatorController currentFabricator;

    public LocalizedTextController titleTextObject;
    public LocalizedStringObject specialFabricatorTitleObject;

    public static ShopController instance;

    public WidgetSatchelEvent closedShopSignal;

    void Awake() {
        // Each Awake overwrites instance, so with several shops the last one to wake is the one
        // Update sends purchases and exits through.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Only the scenes named level0 and level5 swap in specialFabricatorTitleObject;
        // languageChangeHandler is called so the new string shows right away.
        if (SceneManager.GetActiveScene().name == "level0" || SceneManager.GetActiveScene().name == "level5") {
            titleTextObject.localizedStringObject = specialFabricatorTitleObject;
            titleTextObject.languageChangeHandler();
        }
    }

    void Update() {
        if (shopOpen) {
            // Pushing right past 0.5 steps to the previous entry, and pushing left past -0.5 steps
            // to the next. canSelectDoohickey latches after one step and is released only when the
            // axis returns between -0.5 and 0.5, so holding the stick moves one entry rather than
            // one per frame.
            if (ControllerManager.getAxisRaw(WidgetSatchelAction.SELECT_HORIZONTAL, WidgetSatchelPlayer.PLAYER1)>0.5f) {
                if (canSelectDoohickey) {
                    canSelectDoohickey = false;
                    SelectPrevDoohickey();
                }
            } else if (ControllerManager.getAxisRaw(WidgetSatchelAction.SELECT_HORIZONTAL, WidgetSatchelPlayer.PLAYER1)<-0.5f) {
                if (canSelectDoohickey) {
                    canSelectDoohickey = false;
                    SelectNextDoohickey();
                }
            } else {
                canSelectDoohickey = true;
            }
            if (ControllerManager.getButtonDown(WidgetSatchelAction.CONFIRM, WidgetSatchelPlayer.PLAYER1)) {
                instance.TryPurchase();
            }
            if (ControllerManager.getButtonDown(WidgetSatchelAction.BACK, WidgetSatchelPlayer.PLAYER1)) {
                audioSource.PlayOneShot(sfxBack);
                instance.currentFabricator.LeaveShop();
            }
        }
    }

    public void enterShop(List<DoohickeyObject> doohickeyObjects) {
        HudController.allowPause = false;
        foreach (Transform t in entryParent.gameObject.GetComponentsInChildren<Transform>()) {
            // GetComponentsInChildren includes entryParent's own Transform, so it is skipped to
            // keep the container itself.
            if (t.gameObject != entryParent) {
                Destroy(t.gameObject);
            }
        }
        // SetUpNewDoohickey selects an entry only when it is the first in doohickeys, so the list
        // is expected to be empty here, as cleanUpDoohickeyListItems leaves it.
        foreach (DoohickeyObject dho in doohickeyObjects) {
            SetUpNewDoohickey(dho);
        }
        // With three entries A, B and C, this gives A.next = B, B.prev = A, B.next = C and C.prev
        // = B.
        for (int i=0; i<doohickeys.Count; i++) {
            if (i != 0) {
                doohickeys[i].prevDoohickey = doohickeys[i - 1];
            }
            if (i < doohickeys.Count - 1) {
                doohickeys[i].nextDoohickey = doohickeys[i + 1];
            }
        }
        prompts.refreshPrompts();
        GetComponent<Animator>().Play("ShopAppear");
        // shopOpen stays false until SelectFirstDoohickey runs, so input is ignored for the half
        // second the appear animation plays.
        Invoke("SelectFirstDoohickey", .5f);
        HUDAnimator.enabled = true;
        HUDAnimator.Play("HUDFabricatorOn", -1, 0f);
        Rumble.set(WidgetSatchelPlayer.PLAYER1, 0f, 0f, RumbleType.FABRICATOR_LOOP, true);
    }

    public void leaveShop() {
        // The signal fires before shopOpen is cleared, so listeners run while the shop is still
        // marked open.
        if (closedShopSignal != null) {
            closedShopSignal.Invoke();
        }

        shopOpen = false;
        GetComponent<Animator>().Play("ShopDisappear");
        if (previewObjectAnimator)
        {
            previewObjectAnimator.Play("None");
        }
        HUDAnimator.enabled = true;
        HUDAnimator.Play("HUDFabricatorOff", -1, 0f);
        Rumble.stop(WidgetSatchelPlayer.PLAYER1);
        HudController.allowPause = true;
    }

    public void cleanUpDoohickeyListItems() {
        foreach (ShopDoohickey sd in doohickeys) {
            Destroy(sd.entryObject);
        }
        doohickeys.Clear();
    }

    private void SetUpNewDoohickey(DoohickeyObject data) {
        ShopDoohickey sd = new ShopDoohickey();
        sd.doohickeyObject = data;

        GameObject newEntryObject = Instantiate(entryObject, entryParent.transform);
        sd.entryObject = newEntryObject;

        sd.sliderController = newEntryObject.GetComponentInChildren<DoohickeyShopSlider>();

        sd.shopImage = sd.sliderController.shopImage;
        // Null sprite data or empty name or description data leaves the template's own content in
        // place; the price text is always overwritten.
        if (data.storeSprite != null) {
            sd.sliderController.shopImage.sprite = data.storeSprite;
        }

        sd.nameText = sd.sliderController.nameText;
        if (data.displayName != "") {
            sd.sliderController.nameText.text = data.displayName;
        }

        sd.descriptionText =sd.sliderController.descriptionText;
        if (data.displayDescription != "") {
            sd.sliderController.descriptionText.text = data.displayDescription;
        }

        sd.price = data.price;
        sd.priceText = sd.sliderController.priceText;
        sd.priceText.text = data.price.ToString();

        sd.animator = sd.sliderController.GetComponent<Animator>();

        // Entries already in ownedDoohickies get the banner, and TryPurchase refuses them.
        if (GameManager.currentGameData.ownedDoohickies.Contains(data.doohickeyType)) {
            sd.sliderController.youGotItBanner.SetActive(true);
        }

        doohickeys.Add(sd);
        if (doohickeys.Count == 1) {
            sd.animator.SetTrigger("BecomeSelected");
            selectedDoohickey = sd;
        }
        // The entry is activated only after its references and selection state are set.
        newEntryObject.SetActive(true);
    }

    public void TryPurchase() {
        // Succeeds only when the selected type is not owned and the widget count covers the price;
        // with a price of 30 and 25 widgets it fails. No widgets are taken here.
        if (!GameManager.currentGameData.ownedDoohickies.Contains(selectedDoohickey.doohickeyObject.doohickeyType) && GameManager.currentGameData.widgets >= selectedDoohickey.price) {
            PurchaseSuccess();
        } else {
            PurchaseFailure();
        }
    }

    private void PurchaseSuccess() {
        if (selectedDoohickey != null) {
            selectedDoohickey.animator.SetTrigger("Purchase Success");
        }
        audioSource.PlayOneShot(sfxSuccess, .75f);

        // The fabricator receives the DoohickeyObject before leaveShop runs; after that, Player 1
        // is returned to the default joystick layout.
        currentFabricator.AssembleADoohickey(selectedDoohickey.doohickeyObject);
        leaveShop();
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT, WidgetSatchelPlayer.PLAYER1);

        if (previewObjectAnimator)
        {
            previewObjectAnimator.gameObject.SetActive(false);
        }
    }

    private void PurchaseFailure() {
        selectedDoohickey.animator.SetTrigger("Purchase Failure");
        audioSource.PlayOneShot(sfxFailure, .5f);
    }

    public void SelectFirstDoohickey()
    {
        // Leftover triggers are cleared first so each entry receives exactly one of BecomeSelected
        // or BecomeUnselected.
        ResetNavigationTriggers();
        for (int i=0; i< doohickeys.Count; i++) {
            if (selectedDoohickey == doohickeys[i]) {
                doohickeys[i].animator.SetTrigger("BecomeSelected");
            } else {
                doohickeys[i].animator.SetTrigger("BecomeUnselected");
            }
        }
        if (previewObjectAnimator)
        {
            // The preview animator plays a state named after the English localized name, so each
            // state name must match that string.
            previewObjectAnimator.Play(selectedDoohickey.doohickeyObject.localizedName[LanguageOption.English]);
        }
        shopOpen = true;
        // Random.Next excludes its upper bound, so Count lets every clip in sfxSelect be picked.
        audioSource.PlayOneShot(sfxSelect[WidgetSatchelUtilities.randomRumber.Next(0, sfxSelect.Count)]);
    }

    public void SelectNextDoohickey()
    {
        ResetNavigationTriggers();
        if (selectedDoohickey.nextDoohickey != null) {
            // The selection moves only when the current entry has an animator; the preview and the
            // sound still play either way.
            if (selectedDoohickey.animator)
            {
                selectedDoohickey.animator.SetTrigger("BecomeUnselected");
                selectedDoohickey = selectedDoohickey.nextDoohickey;
                selectedDoohickey.animator.SetTrigger("BecomeSelected");
            }
            if (previewObjectAnimator)
            {
                previewObjectAnimator.Play(selectedDoohickey.doohickeyObject.localizedName[LanguageOption.English]);
            }
            audioSource.PlayOneShot(sfxSelect[WidgetSatchelUtilities.randomRumber.Next(0, sfxSelect.Count)]);
        }
    }

    public void SelectPrevDoohickey()
    {
        ResetNavigationTriggers();
        if (selectedDoohickey.prevDoohickey != null)
        {
            if (selectedDoohickey.animator)
            {
                selectedDoohickey.animator.SetTrigger("BecomeUnselected");
                selectedDoohickey = selectedDoohickey.prevDoohickey;
                selectedDoohickey.animator.SetTrigger("BecomeSelected");
            }
            if (previewObjectAnimator)
            {
                previewObjectAnimator.Play(selectedDoohickey.doohickeyObject.localizedName[LanguageOption.English]);
            }

            audioSource.PlayOneShot(sfxSelect[WidgetSatchelUtilities.randomRumber.Next(0, sfxSelect.Count)]);
        }
    }

    /// <summary>
    /// Animator triggers stay set until a transition consumes them, so both are cleared on every
    /// entry before a new one is set. Otherwise a quick run of inputs could fire stale selections
    /// later.
    /// </summary>
    private void ResetNavigationTriggers() {
        foreach(ShopDoohickey sd in doohickeys) {
            if (sd.animator)
            {
                sd.animator.ResetTrigger("BecomeSelected");
                sd.animator.ResetTrigger("BecomeUnselected");
            }
        }
    }
}
