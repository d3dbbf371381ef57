/*
 * Runs a first-person shooter player. It reads mouse and keyboard input, or touch input on
 * Android, and turns it into look angles and CharacterController movement. It fires hitscan shots
 * using per-gun parallel arrays indexed by usingGun. Coroutines animate aim-down-sights, reloading
 * and weapon switching, coordinated with Update through the shared flags isChanging, isReloading,
 * canFire, isAiming and doneAim. Start builds the HUD under a persistent holder object, loads
 * PlayerPrefs, then loops forever moving an aim marker. OnGUI draws a pause menu that writes
 * sensitivity, aim mode and volume back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Player_single : MonoBehaviour
{
    public GUISkin guiSkin;

    public AudioClip footSfx;

    // playerAttributes

    public float currentHealth = 100;
    /// <summary>
    /// Set to 7.5 whenever ApplyDamage accepts a hit.
    /// </summary>
    public float hpRegen = 0;
    /// <summary>
    /// Touch look mode stored as PlayerPrefs "aimMode". 0 ("smooth") eases toward the finger's
    /// offset, 1 ("quick") uses the per-frame drag delta, and 2 ("virtual stick") uses the offset
    /// from where the touch began.
    /// </summary>
    public int lookInputMode = 0;
    /// <summary>
    /// Divided by 50 in every look formula, so 50 gives a factor of 1. The pause slider ranges 1 to
    /// 100, and the first-run default is 10.
    /// </summary>
    public float sensitivity = 50;
    public float normalizedDeltaTime = 0;

    // gun

    public GameObject bld;
    public GameObject ragDoll;
    public Transform camAxis0;
    public Transform armAxis0;
    public Transform armAxis1;
    public Transform armAxis2;

    public AudioClip hitSfx;

    // flashEffect

    public Transform flashPar;
    /// <summary>
    /// Every entry is given a random scale and rotation on each shot by MuzzleFlash.
    /// </summary>
    public Transform[] flash;

    // gun Data

    public GameObject[] guns;

    /// <summary>
    /// Each gun-data array below is indexed by usingGun, so each needs an entry for every index
    /// that LevelSelector_single.wepSlot can yield.
    /// </summary>
    public Transform[] flashPos;

    /// <summary>
    /// x is the minimum and y the maximum of the random uniform flash scale.
    /// </summary>
    public Vector2[] flashSize;

    public Transform[] bolt;

    /// <summary>
    /// A shot snaps the bolt's local y to this value, and Update then moves it back toward 0. While
    /// the magazine is empty it is held here.
    /// </summary>
    public float[] boltPos;

    /// <summary>
    /// Seconds Reload waits with the arm lowered before refilling the magazine.
    /// </summary>
    public float[] relTime;

    /// <summary>
    /// Selects the z-axis arm animation and rotated pose instead of the x-axis one, in sway,
    /// reload, switch and the scope camera.
    /// </summary>
    public bool[] isHG;

    public AudioClip[] fireSfx;

    public float[] sfxVol;

    public int[] magCap;
    /// <summary>
    /// Rounds currently loaded per gun; decremented per shot and refilled by Reload from amo.
    /// </summary>
    public int[] mag;

    public int[] amoCap;
    /// <summary>
    /// Reserve rounds per gun; Reload subtracts what it loads and clamps the result at 0.
    /// </summary>
    public int[] amo;

    /// <summary>
    /// Rounds per minute; the shot interval is 60 / fireRate seconds. For example, 600 gives 0.1 s.
    /// </summary>
    public float[] fireRate;

    /// <summary>
    /// Kick angle copied into recAng on each shot, then added to the arm-sway pitch target.
    /// </summary>
    public float[] rec;

    /// <summary>
    /// Spread factors: x scales the random yaw kick and y the upward pitch kick, both multiplied by
    /// fireTimer clamped to 0.15..0.75.
    /// </summary>
    public Vector2[] acu;

    /// <summary>
    /// Per-gun damage; Start multiplies an entry by 1.25 for each true entry of
    /// LevelSelector_single.gunModBool.
    /// </summary>
    public float[] dmgs;

    /// <summary>
    /// Local position armAxis2 eases toward while aiming.
    /// </summary>
    public Vector3[] adsPos;

    public Vector3[] tpGunsPos;

    public float[] tpGunsScl;

    /// <summary>
    /// Current recoil angle; set from rec on a shot and eased toward 0 each frame at rate dTime*10.
    /// </summary>
    private float recAng = 0;

    /// <summary>
    /// Index into LevelSelector_single.wepSlot; ChangeGun wraps it between 0 and 1.
    /// </summary>
    public int slot = 0;
    public int usingGun = 0;
    public bool isChanging = false;
    public bool isReloading = false;

    public bool isAiming = false;

    // ---

    public GameObject cam;
    public Transform camTf;
    public Camera lvlCam;
    public Camera gunCam;

    // temp

    public GameObject fp;

    public GameObject tp;

    // HUD

    public GameObject rtcl;
    public Texture2D rtclTex;
    public Texture2D scopeTex;

    // joyStick

    public GameObject joy;
    public GameObject joyBase;
    /// <summary>
    /// Lerp rate used to smooth touch look deltas into smtDeltaPos.
    /// </summary>
    public float smtVal = 20;
    /// <summary>
    /// Smoothed look delta that drives arm sway and the scoped gun camera.
    /// </summary>
    private Vector2 smtDeltaPos;

    // GUI

    private GUITexture joyGUI;
    private GUITexture joyBaseGUI;
    private Joystick stick;

    public GameObject fireBtn;

    private GUITexture fBtn;

    /// <summary>
    /// True while the trigger is held (left mouse button or a touch beginning on the fire button).
    /// </summary>
    private bool fireGun;

    /// <summary>
    /// Grows by dTime with each shot and is reset when the trigger is released or a reload, switch
    /// or aim toggle starts, so spread builds up over a burst.
    /// </summary>
    private float fireTimer = 0;
    
    public GameObject adsBtn;
    
    private GUITexture adsBtnTex;

    public GameObject ammoBg;
    
    private GUITexture ammoBtn;

    /// <summary>
    /// Touch zones over the ammo panel. cPrev is its left quarter, cNext its right quarter, and
    /// reload runs from the quarter mark to the right edge.
    /// </summary>
    private Rect cPrev;
    private Rect cNext;
    private Rect reload;

    public GameObject hpBg;

    public GameObject pauseBtn;
    private GUITexture pauseBtnTex;

    /// <summary>
    /// Full-screen overlay; ApplyDamage sets its alpha to 0.5, and Update eases it toward 0.2.
    /// </summary>
    public GUITexture scrVig;

    public bool showMenu = false;

    /// <summary>
    /// Cleared while the pause menu is open from touch or after Dead. It gates touch button tests
    /// and CharacterController movement.
    /// </summary>
    public bool enableBtns = true;

    // headBopping

    private Vector3 moveDirection;

    /// <summary>
    /// Phase in radians of the vertical arm bob; each wrap past 2π plays a footstep.
    /// </summary>
    private float timer = 0;

    public float bobbingSpeed = 0.18f;
    public float bobbingAmount = 0.2f;

    /// <summary>
    /// Resting local y of armAxis1; the bob offset is added to it.
    /// </summary>
    public float midpoint = 2f;

    /// <summary>
    /// Smoothed world z and x movement scaled by 0.2, used to time and size the bob.
    /// </summary>
    public float horizontal = 0;
    public float vertical = 0;

    /// <summary>
    /// Phase of the side bob, advanced at half the speed of timer.
    /// </summary>
    private float timer2 = 0;

    /// <summary>
    /// Sine of timer2, fed into the non-aiming arm sway as a side-to-side term.
    /// </summary>
    public float sideBob = 0;

    private Transform tf;
    private float w;
    private float h;

    /// <summary>
    /// Look speed, divided by 7.5 in the look formulas. Ads lowers it to 3.75, or 1.875 on scoped
    /// guns, and restores 7.5.
    /// </summary>
    public float spd = 10;

    /// <summary>
    /// Added to the y of the move vector every frame as a constant downward speed; it is not
    /// accumulated.
    /// </summary>
    public float grv = -6;

    /// <summary>
    /// Damage of the active gun, sent in every ApplyDamage payload; set from dmgs on switch.
    /// </summary>
    public float dmg = 11;

    /// <summary>
    /// Time.time before which no further shot is allowed.
    /// </summary>
    private float nextFire = 0;

    private CharacterController ctrl;

    public GUIText healthTxt;

    private GUIText ammoTxt;

    public bool loadedLevel=false;

    /// <summary>
    /// False only on Android, where touch controls replace mouse and keyboard.
    /// </summary>
    private bool isPC = true;

    // tp

    public Transform tpFlash;

    public Vector3 truePos;
    public float trueAng;
    public float trueCamAng;

    public Vector2 move;

    public Transform body;
    public Transform spin;

    public Transform[] legs;
    public float[] legsAng;

    public Transform rA;
    public Transform rF;

    // ---

    public Vector2 jSPos;

    /// <summary>
    /// Pitch target clamped to ±80 degrees and written to camTf; toAngY is the yaw written to this
    /// object.
    /// </summary>
    public float toAngX;
    public float toAngY;

    /// <summary>
    /// Colliders with this tag receive ApplyDamage from shots; Start sets it to "B".
    /// </summary>
    public string enemTag;

    /// <summary>
    /// Filled in Start from objects tagged "Spawnner".
    /// </summary>
    private Transform[] spawnPos;

    /// <summary>
    /// True only on frames where Update fired a shot; MuzzleFlash keeps the flash shown while it
    /// stays true.
    /// </summary>
    private bool isFire;

    /// <summary>
    /// In look mode 0, leapPos chases leap2Pos (the latest touch point), and their gap drives the
    /// look delta.
    /// </summary>
    public Vector2 leapPos;
    public Vector2 leap2Pos;

    /// <summary>
    /// Start casts from aimingLine once per second and places aimingPos at the hit.
    /// </summary>
    public Transform aimingLine;
    public Transform aimingPos;

    /// <summary>
    /// Movement speed multiplier. It is 7.5 normally and 12 when leaving aim with scTimer running;
    /// Ads lowers it.
    /// </summary>
    public float wlkSpd = 7.5f;

    /// <summary>
    /// Countdown in seconds shown in GameManager.spdTxt. While positive, Ads picks the faster walk
    /// speeds; when it passes 0, walk speed resets to 7.5.
    /// </summary>
    public float scTimer = 0;

    /// <summary>
    /// Countdown in seconds shown in GameManager.stmTxt; while positive, incoming damage is halved.
    /// </summary>
    public float stmCola = 0;

    /// <summary>
    /// Cached Time.deltaTime; the Ads, Reload and ChangeGun coroutines read it for their lerp
    /// rates.
    /// </summary>
    public float dTime;

    public Vector2 bgnPos;

    /// <summary>
    /// Ends the Ads lerp loops. A new Ads call sets it true first so any running loop exits.
    /// </summary>
    public bool doneAim = false;

    /// <summary>
    /// False during Reload and ChangeGun; both refuse to start while it is false.
    /// </summary>
    public bool canFire = true;

    public void Awake() {
		// Keeps the player object alive across scene loads.
		GameObject.DontDestroyOnLoad (this.gameObject);
	}

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. After setup it never finishes, because of
    /// the aiming loop at its end.
    /// </summary>
    public IEnumerator Start()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Screen.lockCursor = true;
            Screen.showCursor = false;
        }
        else
        {
            isPC = false;
        }

        tf = this.transform;
        w = Screen.width;
        h = Screen.height;

        // Boosts damage for each gun flagged in gunModBool. Index i must also be valid in dmgs.
        for (int i=0; LevelSelector_single.gunModBool.Length > i; i++)
        {
            if (LevelSelector_single.gunModBool[i])
            {
                dmgs[i] = dmgs[i] * 1.25f;
            }
        }

        // Holder tagged "RemovableObj" that survives scene loads; the player and the HUD objects
        // are parented under it.
        GameObject objHold = new GameObject("removableObj");
        objHold.tag = "RemovableObj";
        DontDestroyOnLoad(objHold);
        tf.parent = objHold.transform;

        // playerPrefs

        if (PlayerPrefs.HasKey("aimSensi"))
        {
            sensitivity = PlayerPrefs.GetFloat("aimSensi");
        }
        else
        {
            PlayerPrefs.SetFloat("aimSensi", 10);
            sensitivity = PlayerPrefs.GetFloat("aimSensi");
        }

        if (PlayerPrefs.HasKey("soundVol"))
        {
            AudioListener.volume = PlayerPrefs.GetFloat("soundVol");
        }
        else
        {
            PlayerPrefs.SetFloat("soundVol", 0.5f);
            AudioListener.volume = PlayerPrefs.GetFloat("soundVol");
        }

        // GetInt returns 0 for a missing key. Values above 2 are reset to 0, so lookInputMode
        // always lands in 0..2.
        if (PlayerPrefs.GetInt("aimMode") > 2)
        {
            PlayerPrefs.SetInt("aimMode", 0);
        }
        lookInputMode = PlayerPrefs.GetInt("aimMode");

        // rest

        // ---

        cam.active = true;
        cam.tag = "PlayerCam";
        fp.active = true;

        // The third-person model is discarded; only the first-person rig is used here.
        Destroy(tp);

        // With slot 0 and dir 0 this selects wepSlot[0], runs the lower-and-raise animation, and
        // sets damage and the reticle.
        StartCoroutine(ChangeGun(0));

        for (int i=0; i < guns.Length; i++)
        {
            guns[i].transform.parent = armAxis2;
        }

        // HUD===============

        rtcl.transform.parent = objHold.transform;
        rtcl.transform.position = Vector3.zero;
        // Square reticle w/20 on a side, centred. For example, w=1280 and h=720 give a 64 px
        // square at (608, 328).
        rtcl.guiTexture.pixelInset = new Rect(w / 2 - w / 20 / 2, h / 2 - w / 20 / 2, w / 20, w / 20);
        DontDestroyOnLoad(rtcl);

        ctrl = (CharacterController)GetComponent(typeof(CharacterController));

		GameObject jBase = (GameObject)Instantiate(joyBase);
        jBase.transform.parent = objHold.transform;
        joyBaseGUI=jBase.guiTexture;
        joyBaseGUI.pixelInset = new Rect(w * 0.1f, w * 0.1f, w * 0.125f, w * 0.125f);

        GameObject fB = (GameObject)Instantiate(fireBtn);
        DontDestroyOnLoad(fB);
        fB.transform.parent = objHold.transform;
        fBtn=fB.guiTexture;
        // Default fire button position; a saved nonzero FireBtnX/FireBtnY replaces it, so a stored
        // 0 keeps the default.
        fBtn.pixelInset = new Rect(w - w * 0.25f, h * 0.3f, w * 0.10f, w * 0.10f);
        if (PlayerPrefs.GetInt("FireBtnX") != 0)
        {
            Rect inset = fBtn.pixelInset;
            inset.x = PlayerPrefs.GetInt("FireBtnX");
            fBtn.pixelInset = inset;
        }
        if (PlayerPrefs.GetInt("FireBtnY") != 0)
        {
            Rect inset = fBtn.pixelInset;
            inset.y = PlayerPrefs.GetInt("FireBtnY");
            fBtn.pixelInset = inset;
        }

        // rightTop

        GameObject ads = (GameObject)Instantiate(adsBtn);
        DontDestroyOnLoad(ads);
        ads.transform.parent = objHold.transform;
        adsBtnTex = ads.guiTexture;
        // ADS button defaults to the right edge; AdsBtnX/AdsBtnY override it the same way as the
        // fire button.
        adsBtnTex.pixelInset = new Rect(w - w * 0.08f - w * 0.01f, w * 0.05f, w * 0.08f, w * 0.08f);
        if(PlayerPrefs.GetInt("AdsBtnX")!=0)
        {
            Rect inset = adsBtnTex.pixelInset;
            inset.x = PlayerPrefs.GetInt("AdsBtnX");
            adsBtnTex.pixelInset = inset;
        }
        if(PlayerPrefs.GetInt("AdsBtnY")!=0)
        {
            Rect inset = adsBtnTex.pixelInset;
            inset.y = PlayerPrefs.GetInt("AdsBtnY");
            adsBtnTex.pixelInset = inset;
        }
        
        // right

        float unitH = w*0.06f;
        float margin = w*0.0075f;

        GameObject hp = (GameObject)Instantiate(hpBg);
        DontDestroyOnLoad(hp);
        hp.transform.parent = objHold.transform;
        GUITexture hpTx=hp.guiTexture;
        // Health panel in the top-left corner, four units wide and one unit high.
        hpTx.pixelInset = new Rect(margin, h - unitH - margin, unitH*4, unitH);

        GameObject healthTxtObj = new GameObject();
        healthTxtObj.layer = 9;
        healthTxtObj.transform.parent = objHold.transform;
        DontDestroyOnLoad(healthTxtObj);
        Vector3 pos = healthTxtObj.transform.position;
        // Each GUIText object gets z = 1, as does the joystick later.
        pos.z += 1;
        healthTxtObj.transform.position = pos;
        healthTxt = (GUIText)healthTxtObj.AddComponent(typeof(GUIText));
        healthTxt.pixelOffset = new Vector2(margin + unitH * 0.7f, h - margin * 1.25f);
        healthTxt.fontSize = (int)(unitH*0.9f);
        healthTxt.text = "+ " + currentHealth.ToString();

        GameObject ammo = (GameObject)Instantiate(ammoBg);
        DontDestroyOnLoad(ammo);
        ammo.transform.parent = objHold.transform;
        ammoBtn = ammo.guiTexture;
        // Ammo panel mirrors the health panel in the top-right corner; cPrev, cNext and reload are
        // laid over it.
        ammoBtn.pixelInset = new Rect(w - unitH * 4 - margin, h - unitH - margin, unitH * 4, unitH);

        cPrev = new Rect(w - unitH * 4 - margin, h - unitH - margin, unitH * 4 * 0.25f, unitH);
        cNext = new Rect(w - unitH * 4 - margin + unitH*4*0.75f, h - unitH - margin, unitH * 4 * 0.25f, unitH);

        reload = new Rect(w - unitH * 4 - margin + unitH * 4 * 0.25f, h - unitH - margin, unitH * 4 * 0.75f, unitH);

        GameObject ammoTxtObj = new GameObject();
        ammoTxtObj.layer = 9;
        DontDestroyOnLoad(ammoTxtObj);
        pos = ammoTxtObj.transform.position;
        pos.z += 1;
        ammoTxtObj.transform.position = pos;
        ammoTxtObj.transform.parent = objHold.transform;
        ammoTxt = (GUIText)ammoTxtObj.AddComponent(typeof(GUIText));
        ammoTxt.anchor = TextAnchor.UpperRight;
        ammoTxt.pixelOffset = new Vector2(w - margin - unitH * 0.7f, h - margin * 1.75f);
        ammoTxt.fontSize = (int)(unitH * 0.7f);
        // The ammo label must exist before amoTxtUpdate, which Update and the coroutines also
        // call.
        amoTxtUpdate();

        // left

        GameObject pause = (GameObject)Instantiate(pauseBtn);
        DontDestroyOnLoad(pause);
        pause.transform.parent = objHold.transform;
        pauseBtnTex = pause.guiTexture;
        pauseBtnTex.pixelInset = new Rect(margin, h - unitH - margin * 3 - unitH * 1.6f, unitH * 0.8f, unitH * 0.8f);

        // ---

        GameObject jStick = (GameObject)Instantiate(joy);
        DontDestroyOnLoad(jStick);
        pos = jStick.transform.position;
        pos.z += 1;
        jStick.transform.position = pos;
        jStick.transform.parent = objHold.transform;
        joyGUI=jStick.guiTexture;
        joyGUI.pixelInset = new Rect(w * 0.1f, w * 0.1f, w * 0.125f, w * 0.125f);
        stick = (Joystick)jStick.GetComponent(typeof(Joystick));

        // Vignette covers the whole screen and starts fully transparent.
        scrVig.pixelInset = new Rect(0, 0, w, h);
        Color prev = scrVig.color;
        prev.a = 0;
        scrVig.color = prev;

        // Holds until the ChangeGun(0) coroutine reaches its own damage assignment after lowering
        // the arm.
        dmg = dmgs[0];

        enemTag = "B";

        GameObject[] objs = GameObject.FindGameObjectsWithTag("Spawnner");
        spawnPos = new Transform[objs.Length];
        for (int i = 0; spawnPos.Length > i; i++)
            spawnPos[i] = objs[i].transform;

        // AIMING

        while (true)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(aimingLine.position, aimingLine.forward, out hit, 150))
            {
                aimingPos.position = hit.point;
            }
            else
            {
                aimingPos.localPosition = new Vector3(0, 0, 14);
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void Update()
    {
        dTime = Time.deltaTime;
        // Read once per frame and used to skip touch buttons and arm sway when time is fully
        // stopped.
        float timescale = Time.timeScale;
        jSPos = stick.position;

        if (isPC)
        {
            // At spd 7.5 and sensitivity 50 the mouse axis maps one-to-one onto the yaw and pitch
            // targets.
            toAngY += Input.GetAxis("Mouse X") * (spd / 7.5f) * (sensitivity / 50);
			toAngX -= Input.GetAxis("Mouse Y") * (spd / 7.5f) * (sensitivity / 50);
            // The mouse delta is divided by dTime to give a rate, then smoothed at dTime*15 for
            // sway.
            smtDeltaPos.x = Mathf.Lerp(smtDeltaPos.x, Input.GetAxis("Mouse X") * 10 * (1/dTime) * 0.005f, dTime * 15);
            smtDeltaPos.y = Mathf.Lerp(smtDeltaPos.y, Input.GetAxis("Mouse Y") * 10 * (1 / dTime) * 0.005f, dTime * 15);

            if (Input.GetMouseButton(0))
            {
                fireGun = true;
            }
            else
            {
                // Releasing the button also resets the spread build-up.
                fireGun = false;
                fireTimer = 0;
            }

            if (Input.GetMouseButtonDown(1))
                StartCoroutine(Ads());

            // Scroll switching only works when the arm sits exactly at x=0 and z=0, as Reload and
            // ChangeGun leave it when they finish.
            if (!isChanging && armAxis0.localEulerAngles.x == 0 && armAxis0.localEulerAngles.z == 0)
            {
                if(Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    StartCoroutine(ChangeGun(-1));
                }
                else if(Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    StartCoroutine(ChangeGun(+1));
                }
            }

            // On desktop, Escape only shows the menu and frees the cursor; time and movement are
            // not stopped here.
            if (Input.GetKeyDown("escape"))
            {
                Screen.lockCursor = false;
                Screen.showCursor = true;
                showMenu = true;
            }

            if (Input.GetKeyDown("r"))
            {
                StartCoroutine(Reload());
            }
        }
        else
        {
            Vector2 currentTouch = Vector2.zero;

            bool isOnFBtn = false;
            bool isOnPauseBtn = false;
            bool isOnAdsBtn = false;

            bool isOnPrev = false;
            bool isOnNext = false;
            bool isOnReload = false;

            // touch reg ===============================
			foreach (Touch touch in Input.touches) 
			{
                if (touch.phase == TouchPhase.Began)
                {
                    // A touch starting in the left third re-centres the joystick and its base
                    // under the finger.
                    if (touch.position.x < w / 3)
                    {
                        joyGUI.pixelInset=stick.defaultRect = joyBaseGUI.pixelInset = new Rect(touch.position.x - w * 0.125f / 2, touch.position.y - w * 0.125f / 2, w * 0.125f, w * 0.125f);
                        stick.New();
                    }
                }

                // Hit flags are recomputed for each touch, so only the current touch's buttons
                // act.
                if (enableBtns && timescale != 0)
                {
                    isOnFBtn = fBtn.HitTest(touch.position);
                    isOnPauseBtn = pauseBtnTex.HitTest(touch.position);
                    isOnAdsBtn = adsBtnTex.HitTest(touch.position);

                    isOnPrev = false;
                    isOnNext = false;
                    isOnReload = false;

                    if (cPrev.Contains(touch.position))
                        isOnPrev = true;
                    if (cNext.Contains(touch.position))
                        isOnNext = true;
                    if (reload.Contains(touch.position))
                        isOnReload = true;
                }

                if (touch.phase == TouchPhase.Began)
				{
                    if (isOnFBtn)
                        fireGun = true;
                    if (isOnPauseBtn)
                    {
                        showMenu = true;
                        enableBtns = false;
                        // The time scale becomes a tiny positive value, not 0. The timescale != 0
                        // checks in Update still pass while paused; enableBtns is what blocks
                        // buttons and movement.
                        Time.timeScale = 0.00000000001f;
                    }
                    if (isOnAdsBtn)
                        StartCoroutine(Ads());
                    if (isOnPrev)
                        StartCoroutine(ChangeGun(-1));
                    if (isOnNext)
                        StartCoroutine(ChangeGun(+1));
                    if (isOnReload)
                        StartCoroutine(Reload());
				}

                // Any touch ending in the right two thirds stops firing, not only one lifted from
                // the fire button.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (touch.position.x > w / 3)
                    {
                        fireGun = false;
                        fireTimer = 0;
                    }
                }

                if (touch.position.x > w / 3)
                {
                    if (touch.phase == TouchPhase.Moved)
                    {
                        if (lookInputMode == 1)
                            currentTouch = touch.deltaPosition * Time.smoothDeltaTime;
                    }

                    if (lookInputMode == 0)
                    {
                        if (touch.phase == TouchPhase.Began)
                            leapPos = leap2Pos = touch.position;
                        else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                            leap2Pos = touch.position;
                    }

                    if (lookInputMode == 2)
                    {
                        if (touch.phase == TouchPhase.Began)
                            bgnPos = touch.position;
                        else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                            currentTouch = (touch.position - bgnPos) * 0.0025f;
                    }
                }
			}

            if (lookInputMode == 0)
            {   
                // leapPos eases toward the finger at rate smoothDeltaTime*13. The remaining gap
                // times dTime becomes the look delta, so motion fades out as the gap closes.
                leapPos = Vector2.Lerp(leapPos, leap2Pos, Time.smoothDeltaTime * 13);

                currentTouch = (leap2Pos - leapPos) * dTime;
            }

            // Scaled by 20000/w so a given fraction of screen width turns the same on any
            // resolution. For example, w=1000 gives a factor of 20 at default speed and
            // sensitivity 50.
            float horiz = (spd / 7.5f) * (sensitivity / 50) * currentTouch.x * 20000 / w;
            float verti = (spd / 7.5f) * (sensitivity / 50) * currentTouch.y * 20000 / w;

            smtDeltaPos.x = Mathf.Lerp(smtDeltaPos.x, horiz, dTime * smtVal);
            smtDeltaPos.y = Mathf.Lerp(smtDeltaPos.y, verti, dTime * smtVal);

            toAngX -= verti;
            toAngY += horiz;
        }

        // aim Ctrl

        toAngX = Mathf.Clamp(toAngX, -80, 80);
        Vector3 angles = camTf.localEulerAngles;
        angles.x = toAngX;
        camTf.localEulerAngles = angles;
        angles = tf.eulerAngles;
		angles.y = toAngY;
        tf.eulerAngles = angles;

        // moving

        moveDirection = new Vector3(Input.GetAxis("Horizontal")+jSPos.x, 0, Input.GetAxis("Vertical")+jSPos.y);

        if (isPC)
        {
            // Clamps the combined input length to 1 so diagonals are not faster. For example,
            // (1,1) has length 1.414 and becomes (0.707, 0.707).
            Vector2 movVec = new Vector2(moveDirection.x, moveDirection.z).normalized;
            float mov = Vector2.Distance(Vector2.zero, new Vector2(moveDirection.x, moveDirection.z));

            movVec *= Mathf.Clamp(mov, 0, 1);

            moveDirection.x = movVec.x;
            moveDirection.z = movVec.y;
        }

        // Converted to world space, scaled by walk speed, then gravity is added before the
        // frame-rate-scaled Move.
        moveDirection = tf.TransformDirection(moveDirection);
        moveDirection *= wlkSpd;
        moveDirection.y += grv;
        if(enableBtns==true)
            ctrl.Move(moveDirection * dTime);

        // Gun===========

        if (!isChanging && !isReloading && fireGun==true && Time.time > nextFire) 
		{
            if (mag[usingGun] != 0)
			{
                // The next allowed time is 60/fireRate seconds ahead. For example, 600 rpm allows
                // a shot every 0.1 s.
                nextFire = Time.time + 1 / (fireRate[usingGun]/60);
                isFire = true;

                // Gun index 11 fires the five-pellet spread instead of a single ray.
                if (usingGun != 11)
					Fire();
				else
					FireShotgun();

                angles = camAxis0.localEulerAngles;
                // Random yaw kick. Integer Random.Range(-1,1) yields -1 or 0, and Mathf.Sign maps
                // 0 to 1, so left and right are equally likely. The kick is applied after this
                // shot's raycast.
                angles.y = Mathf.Clamp(fireTimer, 0.15f, 0.75f) * acu[usingGun].x * Random.Range(0, 1f) * Mathf.Sign(Random.Range(-1, 1));
                camAxis0.localEulerAngles = angles;
                angles = camAxis0.localEulerAngles;
				// Upward kick of 75–100% of acu.y times the clamped fireTimer. For example,
				// fireTimer 0.5 and acu.y 4 give 1.5 to 2 degrees.
				angles.x -= Mathf.Clamp(fireTimer, 0.15f, 0.75f) * acu[usingGun].y * Random.Range(0.75f, 1f);
                camAxis0.localEulerAngles = angles;
				recAng = rec[usingGun];
                Vector3 boltLocal = bolt[usingGun].localPosition;
				boltLocal.y = boltPos[usingGun];
                bolt[usingGun].localPosition = boltLocal;
				mag[usingGun]--;

				// amoUI Update
				amoTxtUpdate();
			}
            else
            {
                // Fire with an empty magazine starts a reload; Reload returns at once if the
                // reserve is also empty.
                StartCoroutine(Reload());
            }
		}
        else
        {
            isFire = false;
        }

		// reset rot
        angles = camAxis0.localEulerAngles;
		// The kick eases back toward 0, yaw at rate 4 and pitch at rate 6.
		angles.y = Mathf.LerpAngle (angles.y, 0, dTime * 4);
        camAxis0.localEulerAngles = angles;
        angles = camAxis0.localEulerAngles;
		angles.x = Mathf.LerpAngle (angles.x, 0, dTime * 6);
        camAxis0.localEulerAngles = angles;


        // armSway

        if (timescale != 0)
        {
            // Regular guns sway on z from horizontal look and on x from vertical look plus recoil.
            // Guns flagged isHG swap these axes and invert recoil, matching their rotated arm
            // pose.
            if (!isHG[usingGun])
            {
                if (!isAiming)
                {
                    angles = armAxis1.localEulerAngles;
                    angles.z = Mathf.LerpAngle(angles.z, Mathf.Clamp(smtDeltaPos.x * 0.8f + sideBob * 0.5f, -3f, 3f), dTime * 6);
                    armAxis1.localEulerAngles = angles;
                    angles = armAxis1.localEulerAngles;
                    // The rate multiplier Clamp(|recAng*2|, 1, 99) speeds the recoil snap. For
                    // example, recAng 3 makes it 6 times faster.
                    angles.x = Mathf.LerpAngle(angles.x, Mathf.Clamp(-smtDeltaPos.y * 0.8f * 1 + recAng, -3 + recAng, 3 + recAng), dTime * 6 * Mathf.Clamp(Mathf.Abs(recAng*2),1,99)); 
                    armAxis1.localEulerAngles = angles;
                }
                else
                {
                    angles = armAxis1.localEulerAngles;
                    // While aiming, the sway range shrinks to a tenth and the lerp rate grows
                    // tenfold, holding the gun steady.
                    angles.z = Mathf.LerpAngle(angles.z, Mathf.Clamp(smtDeltaPos.x * 0.8f * 0.1f , -0.3f, 0.3f), dTime * 6*10);
                    armAxis1.localEulerAngles = angles;
                    angles = armAxis1.localEulerAngles;
                    angles.x = Mathf.LerpAngle(angles.x, Mathf.Clamp(-smtDeltaPos.y * 0.8f * 0.1f * 1 + recAng, -0.3f + recAng, 0.3f + recAng), dTime * 6 * Mathf.Clamp(Mathf.Abs(recAng*2),1,99)*10);
                    armAxis1.localEulerAngles = angles;
                }
            }
            else
            {
                if (!isAiming)
                {
                    angles = armAxis1.localEulerAngles;
                    angles.x = Mathf.LerpAngle(angles.x, Mathf.Clamp(smtDeltaPos.x * 0.8f + sideBob * 0.5f, -3f, 3f), dTime * 6);
                    armAxis1.localEulerAngles = angles;
                    angles = armAxis1.localEulerAngles;
                    angles.z = Mathf.LerpAngle(angles.z, Mathf.Clamp(smtDeltaPos.y * 0.8f * 1 - recAng, -3 - recAng, 3 - recAng), dTime * 6 * Mathf.Clamp(Mathf.Abs(recAng * 2), 1, 99));
                    armAxis1.localEulerAngles = angles;
                }
                else
                {
                    angles = armAxis1.localEulerAngles;
                    angles.x = Mathf.LerpAngle(angles.x, Mathf.Clamp(smtDeltaPos.x * 0.8f * 0.1f, -0.3f, 0.3f), dTime * 6 * 10);
                    armAxis1.localEulerAngles = angles;
                    angles = armAxis1.localEulerAngles;
                    angles.z = Mathf.LerpAngle(angles.z, Mathf.Clamp(smtDeltaPos.y * 0.8f * 0.1f * 1 - recAng, -0.3f-recAng, 0.3f-recAng), dTime * 6 * Mathf.Clamp(Mathf.Abs(recAng * 2), 1, 99) * 10);
                    armAxis1.localEulerAngles = angles;
                }
            }
        }
        recAng = Mathf.Lerp(recAng,0,dTime*10);

        // boltAnim

        if (mag[usingGun] != 0)
        {
            Vector3 boltLocal = bolt[usingGun].localPosition;
            // The bolt returns at a speed proportional to both fire rate and travel. For example,
            // 600 rpm with boltPos 0.05 moves 0.3 units per second.
            boltLocal.y = Mathf.MoveTowards(boltLocal.y, 0, dTime * fireRate[usingGun] * 0.01f * boltPos[usingGun]);
            bolt[usingGun].localPosition = boltLocal;
        }
        else
        {
            // With an empty magazine the bolt stays at boltPos.
            Vector3 boltLocal = bolt[usingGun].localPosition;
            boltLocal.y = boltPos[usingGun];
            bolt[usingGun].localPosition = boltLocal;
        }

        // bobbing

        float translateChange=0;
        float translateChange2=0;

        // The world-space velocity, including its x and z after TransformDirection, drives the bob
        // size.
        horizontal = Mathf.Lerp(horizontal, moveDirection.z * 0.2f, dTime * 11);
        vertical = Mathf.Lerp(vertical, moveDirection.x * 0.2f, dTime * 11);

        if (isAiming)
        {
            horizontal *= 0.1f;
            vertical *= 0.1f;
        }

        float mix = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
        mix = Mathf.Clamp(mix, 0, 1);



        // The lerped values reach exactly 0 only when input stops long enough for floats to
        // underflow. Until then the bob keeps running with a tiny mix.
        if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
        {
            timer = 0;
            timer2 = 0;
        }
        else
        {
           
            // Sampled before the phase advances. The phase grows at bobbingSpeed*mix per 1/60 s,
            // so faster movement bobs faster.
            translateChange = Mathf.Sin(timer);
            timer += bobbingSpeed * mix * dTime * 60;
            
            if(timer > Mathf.PI * 2)
            {
                timer -= (Mathf.PI * 2);
                // Each full bob cycle plays one footstep at a volume equal to mix.
                audio.PlayOneShot(footSfx, mix);
            }

            translateChange2 = Mathf.Sin(timer2);
            timer2 += bobbingSpeed *mix * dTime * 60 * 0.5f;

            if (timer2 > Mathf.PI * 2)
            {
                timer2 -= (Mathf.PI * 2);
            }
        }
        // The arm's y is reset to midpoint whenever there is no bob value, so it never drifts.
        if (translateChange != 0)
        {
            translateChange = translateChange * bobbingAmount;
            translateChange = mix * translateChange;
            Vector3 armPos = armAxis1.localPosition;
            armPos.y = midpoint + translateChange;
            armAxis1.localPosition = armPos;
        }
        else
        {
            Vector3 armPos = armAxis1.localPosition;
            armPos.y = midpoint;
            armAxis1.localPosition = armPos;
        }
        if (translateChange2 != 0)
        {
            sideBob = Mathf.Sin(timer2);
        }
        else
        {
            sideBob = 0;
        }

        // ADSAimCAm

        if (isAiming)
        {
            // While aiming, the gun camera pitch follows the arm sway so the sights stay aligned.
            // isHG guns use their negated z instead.
            if (!isHG[usingGun])
            {
                angles = gunCam.transform.localEulerAngles;
                angles.x = armAxis1.localEulerAngles.x;
                gunCam.transform.localEulerAngles = angles;
            }
            else
            {
                angles = gunCam.transform.localEulerAngles;
                angles.x = -armAxis1.localEulerAngles.z;
                gunCam.transform.localEulerAngles = angles;
            }
        }
        else
        {
            angles = gunCam.transform.localEulerAngles;
            angles.x = 0;
            gunCam.transform.localEulerAngles = angles;
        }

        // HUD

        //hp

        Color vig = scrVig.color;
        // After a hit sets alpha 0.5, it eases back to a resting 0.2.
        vig.a = Mathf.Lerp(vig.a, 0.2f, dTime * 0.75f);
        scrVig.color = vig;

        // stats

        if (scTimer > 0)
        {
            scTimer -= dTime;
            
            // Shown as whole seconds; a running timer that drops below 0 is reset, and walk speed
            // returns to normal.
            int time = Mathf.RoundToInt(scTimer);

            GameManager.spdTxt.text = time.ToString();
            
            if (scTimer < 0)
            {
                scTimer = 0;
                wlkSpd = 7.5f;
            }
        }

        if (stmCola > 0)
        {
            stmCola -= dTime;
            
            int time= Mathf.RoundToInt(stmCola);

            // The damage-halving countdown is shown in GameManager.stmTxt as whole seconds.
            GameManager.stmTxt.text = time.ToString();

            if (scTimer < 0)
            {
                timer = 0;
            }
        }
    }

    // ADS

    public IEnumerator Ads()
    {
		// Aim cannot toggle during a reload or switch. Reload and ChangeGun therefore start Ads
		// before setting their own flags.
		if (isReloading || isChanging) {
            yield break;
        }

        // Setting doneAim stops any Ads loop still running. The one-frame yield lets that loop
        // exit before this call resets doneAim.
        doneAim = true;
        fireTimer = 0;
        yield return null;

        float AdsSpd=11;

        if (!isAiming)
        {
            // adsONPROCESS
            
            isAiming = true;
            doneAim = false;

            // While aiming, walk speed is halved: 6 instead of 12 with scTimer, 3.75 instead of
            // 7.5 without.
            if (scTimer > 0)
                wlkSpd = 6;
            else
                wlkSpd = 3.75f;

            spd = 3.75f;

            float adsFov = 40;
            float gunFov = 1;

            // Guns 6 and 10 use a scope: level FOV 15, gun FOV 15*0.3 = 4.5, and the scope texture
            // set by ChangeGun is shown at alpha 0.5. Movement and look speed drop again.
            if (usingGun == 6 || usingGun == 10)
            {
                adsFov = 15;
                gunFov = 0.3f;

                Color pC=rtcl.guiTexture.color;
                pC.a = 0.5f;
                rtcl.guiTexture.color = pC;

                if (scTimer > 0)
                    wlkSpd = 3;
                else
                    wlkSpd = 1.875f;

                spd = 1.875f;
            }

            // adsONPROCESS

            while (!doneAim)
            {

                // fov
                lvlCam.fieldOfView = Mathf.Lerp(lvlCam.fieldOfView, adsFov, dTime * AdsSpd);
                gunCam.fieldOfView = Mathf.Lerp(gunCam.fieldOfView, adsFov * gunFov, dTime * AdsSpd);
                armAxis2.localPosition = Vector3.Lerp(armAxis2.localPosition, adsPos[usingGun], dTime * AdsSpd);

                // Ends when FOV is within 0.1 of the target and the arm's |x| and |y| are within
                // 1e-5 of the target's. The z component is not checked.
                if (lvlCam.fieldOfView - adsFov <= 0.1f)
                {
                    if (Mathf.Abs(Mathf.Abs(armAxis2.localPosition.x) - Mathf.Abs(adsPos[usingGun].x)) <= 0.00001f)
                    {
                        if (Mathf.Abs(Mathf.Abs(armAxis2.localPosition.y) - Mathf.Abs(adsPos[usingGun].y)) <= 0.00001f)
                        {
                            doneAim = true;
                        }
                    }
                }

                yield return null;
            }
        }
        else
        {
            if (usingGun == 6 || usingGun == 10)
            {
                // Leaving a scoped aim hides the scope overlay again.
                Color pC=rtcl.guiTexture.color;
                pC.a = 0f;
                rtcl.guiTexture.color = pC;
            }

            isAiming = false;
            doneAim = false;
            
            if (scTimer > 0)
                wlkSpd = 12;
            else
                wlkSpd = 7.5f;

            spd = 7.5f;

            // Hip-fire arm position that the un-aim loop returns armAxis2 to.
            Vector3 defPos = new Vector3(0.008185359f, 1.328055f, 0.398308f);

            // adsREVERSE

            while (!doneAim)
            {

                // fov
                lvlCam.fieldOfView = Mathf.Lerp(lvlCam.fieldOfView, 60, dTime * AdsSpd);
                gunCam.fieldOfView = Mathf.Lerp(gunCam.fieldOfView, 60, dTime * AdsSpd);
                armAxis2.localPosition = Vector3.Lerp(armAxis2.localPosition, defPos, dTime * AdsSpd);

                // The reverse loop finishes on the same tolerances, but against FOV 60 and defPos.
                if (Mathf.Abs(lvlCam.fieldOfView-60) <= 0.1f)
                {
                    if (Mathf.Abs(Mathf.Abs(armAxis2.localPosition.x) - Mathf.Abs(defPos.x)) <= 0.00001f)
                    {
                        if (Mathf.Abs(Mathf.Abs(armAxis2.localPosition.y) - Mathf.Abs(defPos.y)) <= 0.00001f)
                        {
                            doneAim = true;
                        }
                    }
                }

                yield return null;
            }
        }
    }

    // Fire

    public void Fire()
    {
        FireSfx();
		StartCoroutine(MuzzleFlash());
        
		RaycastHit hit = new RaycastHit();

        // Each shot grows fireTimer by one frame's time, which widens the spread of the following
        // kick.
        fireTimer += dTime;

        // The mask ~(1 << 13) hits every layer except 13.
        if (Physics.Raycast(camTf.position, camTf.forward, out hit, Mathf.Infinity, ~(1 << 13)))
        {
            Collider col = hit.collider;
            if (col.tag == enemTag)
            {
                Vector3 point = hit.point;
                Instantiate(bld, point, Quaternion.identity);
                // Payload is damage, hit height measured from 2.1 units below the target's pivot,
                // 0, then the shooter's x and z. For example, pivot y 0 and hit y 1.5 give 3.6.
                float[] sendMsg = new float[5] { dmg, point.y - (col.transform.position.y - 2.1f), 0, tf.position.x, tf.position.z };
                col.gameObject.SendMessage("ApplyDamage", sendMsg);
            }
        }
        
		Debug.DrawRay(camTf.position, camTf.forward*100, Color.red, 1);
    }

    public void FireShotgun()
    {
        FireSfx();
		StartCoroutine(MuzzleFlash());

		RaycastHit hit = new RaycastHit();

        fireTimer += dTime;

        // The current camAxis0 angles are kept so each pellet is offset from the same aim and
        // restored afterwards.
        float pitch = camAxis0.localEulerAngles.x;
        Vector2 normal = new Vector2(pitch, camAxis0.localEulerAngles.y);

        // Five pellets, each jittered up to ±4 degrees in pitch and yaw. Each pellet hit sends the
        // full dmg separately.
        for (int i=0; 5 > i; i++)
        {
            Vector3 angles = camAxis0.localEulerAngles;
            angles.x = angles.x + Random.Range(-4f, 4f);
            camAxis0.localEulerAngles = angles;
            angles = camAxis0.localEulerAngles;
            angles.y = angles.y + Random.Range(-4f, 4f);
            camAxis0.localEulerAngles = angles;

            if (Physics.Raycast(camTf.position, camTf.forward, out hit, Mathf.Infinity, ~(1 << 13)))
            {
                Collider col = hit.collider;
                if (col.tag == enemTag)
                {
                    Vector3 point = hit.point;
                    Instantiate(bld, point, Quaternion.identity);
                    float[] sendMsg = new float[5] { dmg, point.y - (col.transform.position.y - 2.1f), 0, tf.position.x, tf.position.z };
                    col.gameObject.SendMessage("ApplyDamage", sendMsg);
                }
            }

            Debug.DrawRay(camTf.position, camTf.forward * 100, Color.red, 1);

            angles = camAxis0.localEulerAngles;
            angles.x = normal.x;
            camAxis0.localEulerAngles = angles;
            angles = camAxis0.localEulerAngles;
            angles.y = normal.y;
            camAxis0.localEulerAngles = angles;
        }
    }

    public void FireSfx()
    {
        // Plays the active gun's shot sound at its own volume, overlapping earlier shots.
        audio.PlayOneShot(fireSfx[usingGun], sfxVol[usingGun]);
    }

    public IEnumerator MuzzleFlash()
    {
        // The shared flash is moved onto the active gun's muzzle and re-randomised on every shot.
        flashPar.active = true;
        flashPar.position = flashPos[usingGun].position;
        flashPar.eulerAngles = flashPos[usingGun].eulerAngles;

        for(int i=0; flash.Length > i; i++)
        {
            float size = Random.Range(flashSize[usingGun].x, flashSize[usingGun].y);
            flash[i].localScale = new Vector3(size, size, size);
            flash[i].localEulerAngles = new Vector3(-90 + Random.Range(-40, 40), Random.Range(-40, 40), Random.Range(-40, 40));
        }

        yield return new WaitForSeconds(0.05f);

        // After 0.05 s the flash is hidden only if no shot fired this frame, so continuous fire
        // keeps it visible.
        if (!isFire)
            flashPar.active = false;
    }

    public IEnumerator Reload()
    {

        // Reloading does nothing while another reload or switch holds canFire false, when the
        // reserve is empty, or when the magazine is full.
        if (isReloading || canFire == false)
        {
            yield break;
        }
        else if (amo[usingGun] == 0 || mag[usingGun]==magCap[usingGun])
        {
            yield break;
        }

        fireTimer = 0;

        // Ads is started before isReloading is set, so its guard lets it leave aim.
        if (isAiming)
            StartCoroutine(Ads());

        isReloading = true;
        canFire = false;

        Vector3 angles;

        if (!isHG[usingGun])
        {
            // The arm tilts down to 23 degrees, on x for regular guns or z (-23) for isHG guns.
            // Lerp never reaches the target, so the loop exits within 5 degrees.
            while (Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 23) > 5)
            {
                // downGun

                angles = armAxis0.localEulerAngles;
                angles.x = Mathf.Lerp(angles.x, 23, dTime * 5);
                armAxis0.localEulerAngles = angles;

                yield return null;
            }
        }
        else
        {
            while (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, -23)) > 5)
            {
                // downGun

                angles = armAxis0.localEulerAngles;
                angles.z = Mathf.LerpAngle(angles.z, -23, dTime * 5);
                armAxis0.localEulerAngles = angles;

                yield return null;
            }
        }
        
        yield return new WaitForSeconds(relTime[usingGun]);

        // ---

        int space = magCap[usingGun] - mag[usingGun];

        amo[usingGun] -= space;

        mag[usingGun]=Mathf.Clamp(magCap[usingGun]+amo[usingGun],0,magCap[usingGun]);

        // After a reload from completely empty to full, one round moves back to reserve. For
        // example, mag 0 and amo 90 end as mag 29 and amo 61.
        if (magCap[usingGun] == space && magCap[usingGun] == mag[usingGun])
        {
            amo[usingGun] += 1;
            mag[usingGun] -= 1;
        }

        if (amo[usingGun] <= 0)
            amo[usingGun] = 0;

        amoTxtUpdate();

        if (!isHG[usingGun])
        {
            while (Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 0) < -0.1f)
            {
                // upGun

                angles = armAxis0.localEulerAngles;
                angles.x = Mathf.Lerp(angles.x, 0, dTime * 7);
                armAxis0.localEulerAngles = angles;

                // Firing is allowed again once the arm is within 5 degrees of level; canFire stays
                // false until the raise completes.
                if (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 0)) < 5)
                    isReloading = false;

                yield return null;
            }
            // Snaps to exactly 0 so the scroll-wheel check in Update passes.
            angles = armAxis0.localEulerAngles;
            angles.x = 0;
            armAxis0.localEulerAngles = angles;
        }
        else
        {
            while (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, 0)) > 0.1f)
            {
                // upGun

                angles = armAxis0.localEulerAngles;
                angles.z = Mathf.LerpAngle(angles.z, 0, dTime * 7);
                armAxis0.localEulerAngles = angles;

                if (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, 0)) < 5)
                    isReloading = false;

                yield return null;
            }
            angles = armAxis0.localEulerAngles;
            angles.z = 0;
            armAxis0.localEulerAngles = angles;
        }

        isReloading = false;
        canFire = true;
    }

    public IEnumerator ChangeGun(int dir)
    {
        // Switching is refused during a reload or another switch, since both hold canFire false.
        if (isReloading || canFire == false)
        {
            yield break;
        }

        fireTimer = 0;

        if (isAiming)
            StartCoroutine(Ads());

        isChanging = true;
        canFire = false;

        Vector3 angles;

        if (!isHG[usingGun])
        {
            // The arm lowers further than for a reload (60 degrees) before the guns are swapped.
            while (Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 60) > 5)
            {
                // downGun

                angles = armAxis0.localEulerAngles;
                angles.x = Mathf.Lerp(angles.x, 60, dTime * 5);
                armAxis0.localEulerAngles = angles;

                yield return null;
            }
        }
        else
        {
            while (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, -60)) > 5)
            {
                // downGun

                angles = armAxis0.localEulerAngles;
                angles.z = Mathf.LerpAngle(angles.z, -60, dTime * 5);
                armAxis0.localEulerAngles = angles;

                yield return null;
            }
        }

        // The outgoing gun is hidden only once the arm is down.
        guns[usingGun].active = false;

        // ---

        slot += dir;

        // Only two slots exist. For example, slot 1 with +1 wraps to 0, and slot 0 with -1 wraps
        // to 1.
        if (slot == 2)
            slot = 0;
        if (slot == -1)
            slot = 1;

        usingGun = LevelSelector_single.wepSlot[slot];

        // Scoped guns 6 and 10 get the scope texture, kept invisible until Ads shows it; other
        // guns show the normal reticle at half alpha.
        if (usingGun == 6 || usingGun == 10)
        {
            Color reticle = rtcl.guiTexture.color;
            reticle.a = 0;
            rtcl.guiTexture.color = reticle;
            rtcl.guiTexture.texture = scopeTex;
        }
        else
        {
            Color reticle = rtcl.guiTexture.color;
            reticle.a = 0.5f;
            rtcl.guiTexture.color = reticle;
            rtcl.guiTexture.texture = rtclTex;
        }
        
        // isHG guns start rotated with z at 320 and rise on z. Other guns start pitched down at x
        // 60 and rise on x.
        if (isHG[usingGun])
        {
            angles = armAxis0.localEulerAngles;
            angles.x = 90;
            armAxis0.localEulerAngles = angles;
            angles = armAxis0.localEulerAngles;
            angles.y = -90;
            armAxis0.localEulerAngles = angles;
            angles = armAxis0.localEulerAngles;
            angles.x = 0;
            armAxis0.localEulerAngles = angles;
            angles = armAxis0.localEulerAngles;
            angles.z = 320;
            armAxis0.localEulerAngles = angles;
        }
        else
        {
            angles = armAxis0.localEulerAngles;
            angles.y = 0;
            armAxis0.localEulerAngles = angles;
            angles = armAxis0.localEulerAngles;
            angles.z = 0;
            armAxis0.localEulerAngles = angles;
            angles = armAxis0.localEulerAngles;
            angles.x = 60; 
            armAxis0.localEulerAngles = angles;
        }

        // ---

        guns[usingGun].active = true;

        amoTxtUpdate();

        // The new gun's damage takes effect before it is raised, though isChanging still blocks
        // shots.
        dmg = dmgs[usingGun];

        if (!isHG[usingGun])
        {
            while (Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 0) < -0.1f)
            {
                // upGun

                angles = armAxis0.localEulerAngles;
                angles.x = Mathf.Lerp(angles.x, 0, dTime * 7);
                armAxis0.localEulerAngles = angles;

                if (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.x, 0)) < 5)
                    isChanging = false;

                yield return null;
            }
            angles = armAxis0.localEulerAngles;
            angles.x = 0;
            armAxis0.localEulerAngles = angles;
        }
        else
        {
            while (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, 0)) > 0.1f)
            {
                // upGun

                angles = armAxis0.localEulerAngles;
                angles.z = Mathf.LerpAngle(angles.z, 0, dTime * 7);
                armAxis0.localEulerAngles = angles;

                // As in Reload, isChanging clears within 5 degrees of level, and canFire waits for
                // the snap to 0.
                if (Mathf.Abs(Mathf.DeltaAngle(armAxis0.localEulerAngles.z, 0)) < 5)
                    isChanging = false;

                yield return null;
            }
            angles = armAxis0.localEulerAngles;
            angles.z = 0;
            armAxis0.localEulerAngles = angles;
        }

        isChanging = false;
        canFire = true;
    }

    // Dead

    public void Dead()
    {
        // Input and firing stop, but this object is not removed here.
        enableBtns = false;
		fireGun = false;

        GameObject rag = (GameObject)Instantiate(ragDoll, tf.position, tf.rotation);
		// The ragdoll continues the "run" animation from this object's current time, gets a random
		// spin of up to ±300 about the vertical axis, and is told to turn on its camera.
		rag.animation ["run"].time = animation ["run"].time;
        rag.rigidbody.AddTorque(Vector3.up * Random.Range(-300f,300f));
        rag.rigidbody.AddForce(Vector3.one);
        rag.SendMessage("CameraON");
    }

    // amoPrUpdater ---

    public void amoTxtUpdate()
    {
        // Shows loaded rounds, then reserve, for the active gun, such as "12 / 48".
        ammoTxt.text = mag[usingGun] + " / " + amo[usingGun];
    }

    // takeDmg ---

    public void ApplyDamage(float dmg)
    {
        // Once health is below 0, further hits are ignored, so Dead runs only once. A health of
        // exactly 0 still takes damage.
        if (currentHealth < 0)
        {
            return;
        }
        else
        {
            // Incoming damage is halved while stmCola runs. For example, 12 becomes 6.
            if(stmCola > 0)
                dmg = dmg * 0.5f;
            currentHealth -= dmg;
            hpRegen = 7.5f;
            audio.PlayOneShot(hitSfx, 0.9f);
        }

        if (currentHealth < 0)
            Dead();

        string curHealth = Mathf.RoundToInt(currentHealth).ToString();
        healthTxt.text = "+ " + curHealth;
        // Each hit flashes the vignette to 0.5 alpha, and Update fades it back.
        Color prev = scrVig.color;
        prev.a = 0.5f;
        scrVig.color = prev;
    }

    // GUI ====================

    public void OnGUI()
    {
        if (showMenu)
        {
            GUI.skin = guiSkin;

            // Menu box 0.8h tall and 1.52h wide, centred, with rows of unitH = 0.16h. For example,
            // h=720 gives a 1094×576 box and 115.2 px rows.
            Rect menu = new Rect((w - h * 0.8f * 1.9f) / 2, h * 0.1f, h * 0.8f * 1.9f, h * 0.8f);
            float unitH = menu.height / 5;

            GUI.Box(new Rect(-10,-10,w+20,h+20),"");
            GUI.skin.box.alignment = TextAnchor.UpperCenter;
            GUI.Box(new Rect(menu.x, menu.y, menu.width, unitH * 4 * 0.8f), "PauseMenu");

            GUI.skin.box.alignment = TextAnchor.MiddleCenter;
            GUI.Box(new Rect(menu.x, menu.y + unitH / 2, menu.width * 0.2f, unitH), "AimSensitivity");
            Rect sliderBg = new Rect(menu.x + menu.width * 0.2f, menu.y + unitH / 2, menu.width * 0.8f, unitH);
            GUI.Box(sliderBg, "");

            // Slider overflow is set to a third of the row height on the shared skin.
            GUI.skin.horizontalSlider.overflow.bottom = (int)(sliderBg.height / 3);
            GUI.skin.horizontalSliderThumb.overflow.bottom = (int)(sliderBg.height / 3);

            sliderBg.x += menu.width * 0.05f;
            sliderBg.y += sliderBg.height / 3 * 0.8f;
            sliderBg.width -= menu.width * 0.05f * 2;
            sliderBg.height = sliderBg.height / 3;
            
            // The slider reads and writes PlayerPrefs every frame it is drawn, so changes apply
            // and persist at once.
            PlayerPrefs.SetFloat("aimSensi", GUI.HorizontalSlider(sliderBg, PlayerPrefs.GetFloat("aimSensi"), 1, 100));
            sensitivity = PlayerPrefs.GetFloat("aimSensi");

            // ---
            float menuH = unitH * 4 * 0.8f - unitH * 2.5f;

            GUI.Box(new Rect(menu.x, menu.y + unitH + unitH/2, menu.width * 0.2f, menuH), "AimMode");
            
			float posX = menu.x+menu.width*0.2f;
            float posY = menu.y + unitH + unitH / 2;
            float width = menu.width * 0.8f;

			// Three mode buttons split the row evenly. The stored mode is shown in brackets, and
			// clicking updates both lookInputMode and the preference.
			for (int i=0; 3>i; i++) 
			{
				string name=null;

				if (i == 0)
                    name = "smooth";
				if (i == 1)
                    name = "quick";
                if (i == 2)
                    name = "virtual stick";

				if(i==PlayerPrefs.GetInt("aimMode"))
					name="[ "+name+" ]";

				if(GUI.Button(new Rect(posX+(width/3)*i, posY, width/3, menuH),name))
				{
					lookInputMode=i;

                    PlayerPrefs.SetInt("aimMode", i);
				}
			}

			GUI.Box(new Rect(menu.x, menu.y+unitH*4*0.8f+unitH, menu.width, unitH),"If control is unstable,\nPlease change aim mode.");

            GUI.Box(new Rect(menu.x, menu.y + unitH + unitH / 2 + menuH, menu.width * 0.2f, unitH), "SoundVolume");
            Rect sliderBg2 = new Rect(menu.x + menu.width * 0.2f, menu.y + unitH + unitH / 2 + menuH, menu.width * 0.8f, unitH);
            GUI.Box(sliderBg2, "");

            sliderBg2.x += menu.width * 0.05f;
            sliderBg2.y += sliderBg2.height / 3 * 0.8f;
            sliderBg2.width -= menu.width * 0.05f * 2;
            sliderBg2.height = sliderBg2.height / 3;

            // Volume is limited to 0.01..1 and applied to AudioListener straight away.
            PlayerPrefs.SetFloat("soundVol", GUI.HorizontalSlider(sliderBg2, PlayerPrefs.GetFloat("soundVol"), 0.01f, 1f));
            AudioListener.volume = PlayerPrefs.GetFloat("soundVol");

            if (GUI.Button(new Rect(menu.x + menu.width * 0.2f, menu.y + unitH * 4 * 0.8f, menu.width * 0.8f, unitH), "Resume"))
            {
                // Resume restores normal time and re-enables touch buttons and movement.
                showMenu = false;
                enableBtns = true;
                Time.timeScale = 1;
            }

            if (GUI.Button(new Rect(menu.x, menu.y + unitH * 4 * 0.8f, menu.width * 0.2f, unitH), "quit"))
            {
                // The time scale is restored before loading "LevelSelector_single"; otherwise the
                // near-zero scale set by the touch pause would remain.
                Time.timeScale = 1;
                Application.LoadLevel("LevelSelector_single");
            }
        }
    }
}
