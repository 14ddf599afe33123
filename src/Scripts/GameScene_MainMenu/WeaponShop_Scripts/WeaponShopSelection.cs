/*
 * Drives the weapon shop as a small state machine: a per-frame handler delegate moves between
 * picking a weapon on a class shelf, a camera transition, and either the equip menu or the
 * purchase-to-unlock menu. EnterShop and ExitShop bracket each visit by fading a plane in or out,
 * swapping the shop camera with the gameplay camera and setting PlayerManager.state. Update does
 * nothing unless that state is Shop and no fade is running. On Start it saves the configured
 * starting class to PlayerPrefs, copies the class flags into PlayerManager, and then unlocks
 * weapons whose class kill count has reached their threshold. The menus report back through
 * SelectedWeapon and BackToClassViewHit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WeaponShopSelection : MonoBehaviour
{
    /// <summary>
    /// Each state is a parameterless method; handleState holds the one Update calls every frame,
    /// and each Exit method stores its target there so the switch takes effect on the next frame.
    /// </summary>
    private delegate void StateHandler();
    StateHandler handleState;
    /// <summary>
    /// Where State_Transition hands control once the camera reaches its destination; it is always
    /// set before EnterState_Transition is installed.
    /// </summary>
    StateHandler transitionTargetState;

    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake is the one other
    /// scripts reach.
    /// </summary>
    public static WeaponShopSelection Instance;

    public Transform ShopCamera;

    public List<ShopItem> Weapons;
    public List<Transform> ClassPreviewPositions;

    public ShopItem SelectedWeapon;

    public Material AvailableMaterial;
    public Material UnavailableMaterial;

    public AudioClip AvailableSound;
    public AudioClip UnavailableSound;

    public Transform Stats;

    public GameObject FadePlane;

    public UIButton ExitButton;

    /// <summary>
    /// The class whose PlayerPrefs flag SetUnlockClass forces on at Start.
    /// </summary>
    public PlayerManager.WeaponType WeaponClassUnlock = PlayerManager.WeaponType.Pistol;

    public bool MouseEnabled = false;

    /// <summary>
    /// Shelf the camera rests on in class view; it is null until EnterShop sets it to the first
    /// entry, so the selection states rely on EnterShop having run.
    /// </summary>
    private Transform CurrentPreviewPosition;
    /// <summary>
    /// Screen x in pixels where the current press began; MoveCamera measures drags against it.
    /// </summary>
    private float touchDownX;
    /// <summary>
    /// Set once a drag has stepped one shelf, so a single drag moves at most one class; MoveCamera
    /// clears it on a later press only if the camera sits exactly on the current shelf.
    /// </summary>
    private bool scrolling = false;
    private CameraState cameraState;
    /// <summary>
    /// Index into ClassPreviewPositions, kept between 0 and Count - 1 by MoveCamera.
    /// </summary>
    private int activeClassID = 0;

    private WeaponShopStats statsScript;

    /// <summary>
    /// Each flag is true while its fade coroutine runs, and Update ignores all input until it
    /// clears.
    /// </summary>
    private bool enteringShop;
    public bool EnteringShop
    {
        get { return enteringShop; }
    }

    private bool exitingShop;
    public bool ExitingShop
    {
        get { return exitingShop; }
    }

    /// <summary>
    /// Raised by WeaponShop_UnlockMenu.OnBack; the equip and unlock states poll it to return to
    /// class view, and MoveCamera clears it on the next press.
    /// </summary>
    public bool BackToClassViewHit { get; set; }

    void Awake()
    {
        Instance = this;
        cameraState = CameraState.ClassView;
    }

    /// <summary>
    /// The order matters: SetUnlockClass writes the starting class to PlayerPrefs before
    /// GetAvailableClasses reads every class flag, and both finish before the SetAvailableWeapons
    /// coroutines check those flags one second later.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(ExitButton.gameObject).onClick += OnExitShop;

        // The shop stays hidden until EnterShop turns its camera and controls on.
        ShopCamera.camera.enabled = false;

        FadePlane.renderer.enabled = false;

        DisableSwipeArrows();

        ExitButton.gameObject.SetActive(false);

        foreach (ShopItem weapon in Weapons)
        {
            weapon.EquipedGUI.enabled = false;
        }

        WeaponBuyMenu.Instance.HideMenu();

        SetUnlockClass();

        GetAvailableClasses();

        BackToClassViewHit = false;

        // Every weapon starts with the unavailable material; one coroutine per weapon then
        // recolours the ones whose class and kill count qualify.
        foreach (ShopItem weapon in Weapons)
        {
            weapon.renderer.material = UnavailableMaterial;
            StartCoroutine(SetAvailableWeapons(weapon.WeaponData.Type));
        }

        // Ready for the first visit; EnterShop installs the same state again on every entry.
        handleState = EnterState_SelectWeapon;
    }

    void Update()
    {
        // Outside the shop nothing runs, and input waits during either fade so a click can't start
        // a selection mid-fade.
        if (PlayerManager.state != PlayerManager.PlayerState.Shop)
            return;

        if (enteringShop || exitingShop)
            return;

        handleState();

        // Escape leaves the shop from any state, after the current handler has run for this frame.
        if (Input.GetKeyDown(KeyCode.Escape))
            OnExitShop(gameObject);
    }

    #region Shop State Methods

    #region State: SelectWeapon

    void EnterState_SelectWeapon()
    {
        handleState = State_SelectWeapon;
    }
    /// <summary>
    /// MoveCamera handles swipes and clicks in class view; a click on a weapon sets cameraState to
    /// WeaponView, which this method sees in the same call.
    /// </summary>
    void State_SelectWeapon()
    {
        MoveCamera();

        if (cameraState != CameraState.ClassView)
        {
            // Set target state for transition to EquipWeapon.
            transitionTargetState = SelectedWeapon.WeaponData.IsAvailable || SelectedWeapon.unlockable == null ? (StateHandler)EnterState_EquipWeapon : EnterState_UnlockWeapon;

            // Exit out of this state, transition to new class.
            ExitState_SelectWeapon(EnterState_Transition);
        }
    }
    /// <summary>
    /// Starts the camera flight to the weapon's preview position; iTween moves it over one second
    /// while State_Transition watches the distance.
    /// </summary>
    void ExitState_SelectWeapon(StateHandler targetState)
    {
        if (SelectedWeapon.EquipedGUI.enabled)
        {
            SelectedWeapon.EquipedGUI.enabled = false;
        }
     
        DisableSwipeArrows();

        iTween.MoveTo(ShopCamera.gameObject, SelectedWeapon.PreviewPosition.position, 1f);

        if (audio)
        {
            audio.clip = AvailableSound;
            audio.Play();
        }

        handleState = targetState;
    }

    #endregion
    #region State: EquipWeapon

    void EnterState_EquipWeapon()
    {
        handleState = State_EquipWeapon;

        WeaponBuyMenu.Instance.ShowMenu();
    }

    /// <summary>
    /// Waits for the back flag; while WeaponBuyMenu reports ReplaceActive the request is dropped by
    /// clearing the flag, so the player stays in the menu.
    /// </summary>
    void State_EquipWeapon()
    {
        if (BackToClassViewHit)
        {
            if (WeaponBuyMenu.Instance.ReplaceActive)
            {
                BackToClassViewHit = false;
            }
            else
            {
                // The selection is cleared before SetEquiped and SetPermaEquiped refresh the
                // badges on every shelf weapon.
                SelectedWeapon.Selected = false;
                SelectedWeapon = null;

                SetSwipeArrows();

                SetEquiped();

                SetPermaEquiped();

                iTween.MoveTo(ShopCamera.gameObject, CurrentPreviewPosition.position, 1f);

                // ClassView makes State_Transition aim at CurrentPreviewPosition instead of the
                // SelectedWeapon that was just set to null.
                cameraState = CameraState.ClassView;

                if (audio)
                {
                    audio.clip = AvailableSound;
                    audio.Play();
                }

                transitionTargetState = EnterState_SelectWeapon;

                ExitState_EquipWeapon(EnterState_Transition);
            }
        }
    }

    void ExitState_EquipWeapon(StateHandler targetState)
    {
        WeaponBuyMenu.Instance.HideMenu();

        handleState = targetState;
    }

    #endregion
    #region State: UnlockWeapon

    void EnterState_UnlockWeapon()
    {
        WeaponShop_UnlockMenu.Instance.ShowGUI();

        handleState = State_UnlockWeapon;
    }

    /// <summary>
    /// Same return path as the equip state but without the ReplaceActive check; BackToClassViewHit
    /// stays set until the next press in MoveCamera clears it.
    /// </summary>
    void State_UnlockWeapon()
    {
        if (BackToClassViewHit)
        {
            SelectedWeapon.Selected = false;
            SelectedWeapon = null;

            SetSwipeArrows();

            SetEquiped();

            SetPermaEquiped();

            iTween.MoveTo(ShopCamera.gameObject, CurrentPreviewPosition.position, 1f);

            cameraState = CameraState.ClassView;

            if (audio)
            {
                audio.clip = AvailableSound;
                audio.Play();
            }

            transitionTargetState = EnterState_SelectWeapon;

            ExitState_UnlockWeapon(EnterState_Transition);
        }
    }

    void ExitState_UnlockWeapon(StateHandler targetState)
    {
        WeaponShop_UnlockMenu.Instance.HideGUI();

        handleState = targetState;
    }

    #endregion
    #region State: Transition

    void EnterState_Transition()
    {
        handleState = State_Transition;
    }

    /// <summary>
    /// Polls each frame until the camera is within 0.5 units of its target, then snaps onto it so
    /// the exact x comparison in MoveCamera can succeed, and hands over to transitionTargetState;
    /// at 0.4 units away the camera is placed on the target, at 0.6 it waits another frame.
    /// </summary>
    void State_Transition()
    {
        if (cameraState == CameraState.WeaponView)
        {

            if (Vector3.Distance(ShopCamera.position, SelectedWeapon.PreviewPosition.position) < 0.5f)
            {
                ShopCamera.position = SelectedWeapon.PreviewPosition.position;

                ExitState_Transition(transitionTargetState);
            }

        }
        else
        {

            if (Vector3.Distance(ShopCamera.position, CurrentPreviewPosition.position) < 0.5f)
            {
                ShopCamera.position = CurrentPreviewPosition.position;

                ExitState_Transition(transitionTargetState);
            }

        }
    }

    void ExitState_Transition(StateHandler targetState)
    {
        handleState = targetState;
    }

    #endregion

    #endregion

    //Moves camera from class look, and into weapon look when weapon is selected
    void MoveCamera()
    {
        // Only class view takes input here; once a weapon is chosen, clicks belong to the menus.
        if (cameraState == CameraState.ClassView)
        {
            Ray ray;
            RaycastHit hit;

            // A new press records its x, drops any stale back request, and ends the previous swipe
            // only if the camera has arrived exactly on the current shelf.
            if (Input.GetMouseButtonDown(0))
            {
                touchDownX = Input.mousePosition.x;

                BackToClassViewHit = false;

                if (scrolling)
                {
                    if (ShopCamera.position.x == CurrentPreviewPosition.position.x)
                    {
                        scrolling = false;
                    }
                }
            }

            // While held, a drag of more than 10 pixels steps one shelf: with touchDownX 300, x
            // 311 moves to the previous class and x 289 to the next, and at either end the index
            // stays put; the move toward the current shelf is reissued on every held frame.
            if (Input.GetMouseButton(0))
            {
                if (Input.mousePosition.x > (touchDownX + 10) && !scrolling)
                {
                    scrolling = true;

                    if (activeClassID > 0)
                    {
                        CurrentPreviewPosition = ClassPreviewPositions[--activeClassID];
                    }

                    SetSwipeArrows();
                }


                if (Input.mousePosition.x < (touchDownX - 10) && !scrolling)
                {
                    scrolling = true;

                    if (activeClassID < (ClassPreviewPositions.Count - 1))
                    {
                        CurrentPreviewPosition = ClassPreviewPositions[++activeClassID];
                    }

                    SetSwipeArrows();
                }

                iTween.MoveTo(ShopCamera.gameObject, CurrentPreviewPosition.position, 1f);
            }

            // A release counts as a click only when no swipe happened; the ray from the shop
            // camera selects the ShopItem whose collider it hit, and hitting anything else selects
            // nothing.
            if (Input.GetMouseButtonUp(0))
            {
                if (!scrolling)
                {
                    ray = ShopCamera.camera.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit))
                    {
                        foreach (ShopItem item in Weapons)
                        {
                            if (hit.collider == item.collider)
                            {
                                SelectedWeapon = item;
                                SelectedWeapon.Selected = true;
                                cameraState = CameraState.WeaponView;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the equipped badge on exactly the weapons whose data is in PlayerManager's equipped
    /// list.
    /// </summary>
    void SetEquiped()
    {
        foreach (ShopItem weapon in Weapons)
        {
            if (PlayerManager.Instance.EquipedWeaponList.Contains(weapon.WeaponData))
            {
                weapon.EquipedGUI.enabled = true;
            }
            else
            {
                weapon.EquipedGUI.enabled = false;
            }
        }
    }

    /// <summary>
    /// Each perma-equip badge follows its weapon's AddOnStart flag.
    /// </summary>
    void SetPermaEquiped()
    {
        foreach (ShopItem weapon in Weapons)
        {
            if (weapon.WeaponData.AddOnStart)
            {
                weapon.PermaEquipGUI.enabled = true;
            }
            else
            {
                weapon.PermaEquipGUI.enabled = false;
            }
        }
    }

    /// <summary>
    /// Both only toggle the exit button.
    /// </summary>
    void SetSwipeArrows()
    {
        ExitButton.gameObject.SetActive(true);
    }

    void DisableSwipeArrows()
    {
        ExitButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Recolours every shelf weapon from its IsAvailable flag; called on entry and after an unlock
    /// so a purchase shows at once.
    /// </summary>
    public void GetAvailableWeapons()
    {
        foreach (ShopItem weapon in Weapons)
        {
            if (weapon.WeaponData.IsAvailable == true)
            {
                weapon.renderer.material = AvailableMaterial;
            }
            else
            {
                weapon.renderer.material = UnavailableMaterial;
            }
        }
    }

    /// <summary>
    /// After one second, walks the shelf items of the given type: a locked one in an unlocked class
    /// becomes available once the class kill count reaches KillsToUnlock, joins AvailableWeaponList
    /// and is announced with two notifications, otherwise its progress is updated; an available one
    /// has its progress display hidden. With 40 shotgun kills and KillsToUnlock 50 only progress
    /// changes; at 50 it unlocks. A locked weapon whose class flag is off is left alone.
    /// </summary>
    public IEnumerator SetAvailableWeapons(PlayerManager.WeaponType Type)
    {
        yield return new WaitForSeconds(1f);

        foreach (ShopItem item in Weapons)
        {
            if (item.WeaponData.Type == Type)
            {
                if (item.WeaponData.IsAvailable == false)
                {
                    if (Type == PlayerManager.WeaponType.Pistol && PlayerManager.Instance.pistolClassUnlocked)
                    {
                        if (PlayerManager.Instance.pistolKills >= item.KillsToUnlock)
                        {
                            item.renderer.material = AvailableMaterial;
                            item.WeaponData.IsAvailable = true;

                            PlayerManager.Instance.AvailableWeaponList.Add(item.WeaponData);

                            InfoText.Instance.ShowNotification("New " + Type + " unlocked");
                            InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);

                        }
                        else
                        {
                            item.CalculateUnlockProgress(PlayerManager.Instance.pistolKills);
                        }
                        
                    }
                    else if (Type == PlayerManager.WeaponType.Shotgun && PlayerManager.Instance.shotgunClassUnlocked)
                    {
                        if (PlayerManager.Instance.shotgunKills >= item.KillsToUnlock)
                        {
                            item.renderer.material = AvailableMaterial;
                            item.WeaponData.IsAvailable = true;

                            PlayerManager.Instance.AvailableWeaponList.Add(item.WeaponData);

                            InfoText.Instance.ShowNotification("New " + Type + " unlocked");
                            InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);
                        }
                        else
                        {
                            item.CalculateUnlockProgress(PlayerManager.Instance.shotgunKills);
                        }
                    }
                    else if (Type == PlayerManager.WeaponType.SMG && PlayerManager.Instance.smgClassUnlocked)
                    {
                        if (PlayerManager.Instance.smgKills >= item.KillsToUnlock)
                        {
                            item.renderer.material = AvailableMaterial;
                            item.WeaponData.IsAvailable = true;

                            PlayerManager.Instance.AvailableWeaponList.Add(item.WeaponData);

                            InfoText.Instance.ShowNotification("New " + Type + " unlocked");
                            InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);
                        }
                        else
                        {
                            item.CalculateUnlockProgress(PlayerManager.Instance.smgKills);
                        }
                    }
                    else if (Type == PlayerManager.WeaponType.AR && PlayerManager.Instance.arClassUnlocked)
                    {
                        if (PlayerManager.Instance.arKills >= item.KillsToUnlock)
                        {
                            item.renderer.material = AvailableMaterial;
                            item.WeaponData.IsAvailable = true;

                            PlayerManager.Instance.AvailableWeaponList.Add(item.WeaponData);

                            InfoText.Instance.ShowNotification("New " + Type + " unlocked");
                            InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);
                        }
                        else
                        {
                            item.CalculateUnlockProgress(PlayerManager.Instance.arKills);
                        }
                    }
                    else if (Type == PlayerManager.WeaponType.Heavy && PlayerManager.Instance.heavyClassUnlocked)
                    {
                        if (PlayerManager.Instance.heavyKills >= item.KillsToUnlock)
                        {
                            item.renderer.material = AvailableMaterial;
                            item.WeaponData.IsAvailable = true;

                            PlayerManager.Instance.AvailableWeaponList.Add(item.WeaponData);

                            InfoText.Instance.ShowNotification("New " + Type + " unlocked");
                            InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);

                        }
                        else
                        {
                            item.CalculateUnlockProgress(PlayerManager.Instance.heavyKills);
                        }
                    }
                }
                else
                {
                    item.UnlockProgress.renderer.enabled = false;
                }
            }
            // Yields one frame per shelf item, whatever its type, and recounts available weapons
            // after each.
            yield return null;
            CalculateAllWeaponsUnlock();
        }
    }


    //Sets class of weapon to unlock on start
    void SetUnlockClass()
    {
        if (WeaponClassUnlock == PlayerManager.WeaponType.Pistol)
        {
            if (!PlayerPrefs.HasKey("Pistol class unlocked") || PlayerPrefs.GetInt("Pistol class unlocked") == 0)
            {
                PlayerPrefs.SetInt("Pistol class unlocked", 1);
            }
        }
        if (WeaponClassUnlock == PlayerManager.WeaponType.SMG)
        {
            if (!PlayerPrefs.HasKey("SMG class unlocked") || PlayerPrefs.GetInt("SMG class unlocked") == 0)
            {
                PlayerPrefs.SetInt("SMG class unlocked", 1);
            }
        }
        if (WeaponClassUnlock == PlayerManager.WeaponType.AR)
        {
            if (!PlayerPrefs.HasKey("AR class unlocked") || PlayerPrefs.GetInt("AR class unlocked") == 0)
            {
                PlayerPrefs.SetInt("AR class unlocked", 1);
            }
        }
        if (WeaponClassUnlock == PlayerManager.WeaponType.Shotgun)
        {
            if (!PlayerPrefs.HasKey("Shotgun class unlocked") || PlayerPrefs.GetInt("Shotgun class unlocked") == 0)
            {
                PlayerPrefs.SetInt("Shotgun class unlocked", 1);
            }
        }
        if (WeaponClassUnlock == PlayerManager.WeaponType.Heavy)
        {
            if (!PlayerPrefs.HasKey("Heavy class unlocked") || PlayerPrefs.GetInt("Heavy class unlocked") == 0)
            {
                PlayerPrefs.SetInt("Heavy class unlocked", 1);
            }
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies stored flags into PlayerManager; a flag is only ever turned on here, so a class
    /// already unlocked in PlayerManager stays unlocked whatever PlayerPrefs holds.
    /// </summary>
    void GetAvailableClasses()
    {
        if (PlayerPrefs.HasKey("Pistol class unlocked"))
        {
            if (PlayerPrefs.GetInt("Pistol class unlocked") == 1)
            {
                PlayerManager.Instance.pistolClassUnlocked = true;
            }
        }
        if (PlayerPrefs.HasKey("SMG class unlocked"))
        {
            if (PlayerPrefs.GetInt("SMG class unlocked") == 1)
            {
                PlayerManager.Instance.smgClassUnlocked = true;
            }
        }
        if (PlayerPrefs.HasKey("AR class unlocked"))
        {
            if (PlayerPrefs.GetInt("AR class unlocked") == 1)
            {
                PlayerManager.Instance.arClassUnlocked = true;
            }
        }
        if (PlayerPrefs.HasKey("Shotgun class unlocked"))
        {
            if (PlayerPrefs.GetInt("Shotgun class unlocked") == 1)
            {
                PlayerManager.Instance.shotgunClassUnlocked = true;
            }
        }
        if (PlayerPrefs.HasKey("Heavy class unlocked"))
        {
            if (PlayerPrefs.GetInt("Heavy class unlocked") == 1)
            {
                PlayerManager.Instance.heavyClassUnlocked = true;
            }
        }
    }

    /// <summary>
    /// Counts available shelf weapons and reports the "Weapons" achievement with 100 once 13 or
    /// more are available.
    /// </summary>
    void CalculateAllWeaponsUnlock()
    {
        int weaponCount = 0;

        foreach (ShopItem weapon in Weapons)
        {
            if (weapon.WeaponData.IsAvailable)
            {
                weaponCount++;
            }
        }

        if (weaponCount >= 13)
        {
            LevelStats.Instance.ReportAchievement(100, "Weapons");
        }
    }

    /// <summary>
    /// Starts a visit: fade and availability refresh first, then the shop camera, Shop state and
    /// badges, with the camera placed on the first shelf and activeClassID 0, so every visit begins
    /// at the first class in SelectWeapon with the cursor free.
    /// </summary>
    public void EnterShop()
    {
        MusicPlayer.Instance.FadeOutMusic();

        StartCoroutine(FadePlaneIn());

        GetAvailableWeapons();

        ShopCamera.camera.enabled = true;

        ExitButton.gameObject.SetActive(true);
        ExitButton.isEnabled = true;
        
        // FadePlaneIn already set enteringShop in its first synchronous step, so Update keeps
        // waiting until the fade ends.
        PlayerManager.state = PlayerManager.PlayerState.Shop;

        BackToClassViewHit = false;

        SetSwipeArrows();

        SetEquiped();

        SetPermaEquiped();

        GUI_Ingame.Instance.HideGUI();

        TP_Camera.Instance.camera.enabled = false;

        CurrentPreviewPosition = ClassPreviewPositions[0];

        activeClassID = 0;

        ShopCamera.transform.position = CurrentPreviewPosition.position;

        AmmoDisplay.Instance.DisableDisplay();

        handleState = EnterState_SelectWeapon;

        Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.Shop, 1f);

        Screen.lockCursor = false;
        Screen.showCursor = true;
    }

    /// <summary>
    /// Ends a visit; PlayerManager.state stays Shop until FadePlaneOut finishes, and exitingShop
    /// keeps Update idle in the meantime.
    /// </summary>
    public void ExitShop()
    {
        MusicPlayer.Instance.FadeInMusic();

        ExitButton.isEnabled = false;

        DisableSwipeArrows();

        foreach (ShopItem weapon in Weapons)
        {
            weapon.EquipedGUI.enabled = false;
        }

        // Stops every coroutine this component started, including pending SetAvailableWeapons
        // scans; it has to come before FadePlaneOut starts or the fade would be stopped too.
        StopAllCoroutines();

        StartCoroutine(FadePlaneOut());

        ExitButton.gameObject.SetActive(false);

        // Only weapon view has menus open and a selection to clear; resetting cameraState makes
        // the next visit start in class view.
        if (cameraState == CameraState.WeaponView)
        {

            WeaponBuyMenu.Instance.HideMenu();

            if (WeaponShop_UnlockMenu.Instance != null)
                WeaponShop_UnlockMenu.Instance.HideGUI();

            SelectedWeapon.Selected = false;
            SelectedWeapon = null;

            cameraState = CameraState.ClassView;

        }

        WeaponShopButton.Instance.InShop = false;

        GUI_Ingame.Instance.ShowGUI();

        AmmoDisplay.Instance.EnableDisplay();

        Screen.lockCursor = true;
        Screen.showCursor = false;
    }

    /// <summary>
    /// Sets alpha to 1 and subtracts 0.1 per frame until it is at or below 0, about ten frames,
    /// then hides the plane and lets Update run.
    /// </summary>
    IEnumerator FadePlaneIn()
    {
        enteringShop = true;

        if (!FadePlane.renderer.enabled)
            FadePlane.renderer.enabled = true;
        
        FadePlane.renderer.material.color = new Color(FadePlane.renderer.material.color.r, FadePlane.renderer.material.color.g, FadePlane.renderer.material.color.b, 1f);

        while (FadePlane.renderer.material.color.a > 0f)
        {
            FadePlane.renderer.material.color -= new Color(0, 0, 0, 0.1f);
            yield return null;
        }

        if (FadePlane.renderer.enabled)
            FadePlane.renderer.enabled = false;

        enteringShop = false;
    }

    /// <summary>
    /// Raises alpha by 0.1 per frame from wherever FadePlaneIn left it until it reaches 1, swaps to
    /// the gameplay camera behind the opaque plane, waits for PlayerHealth's spawn plane fade, and
    /// only then returns the player to Play.
    /// </summary>
    IEnumerator FadePlaneOut()
    {
        exitingShop = true;

        if (!FadePlane.renderer.enabled)
            FadePlane.renderer.enabled = true;

        while (FadePlane.renderer.material.color.a < 1f)
        {
            FadePlane.renderer.material.color += new Color(0, 0, 0, 0.1f);
            yield return null;
        }

        ShopCamera.camera.enabled = false;

        TP_Camera.Instance.camera.enabled = true;

        PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeOutSpawnPlane());

        if (FadePlane.renderer.enabled)
            FadePlane.renderer.enabled = false;

        while (PlayerHealth.Instance.SpawnPlaneRunning)
        {
            yield return null;
        }

        exitingShop = false;

        PlayerManager.state = PlayerManager.PlayerState.Play;
    }

    /// <summary>
    /// Click handler for ExitButton, registered in Start; the GameObject argument is ignored.
    /// </summary>
    void OnExitShop(GameObject go)
    {
        ExitShop();
    }
}
