/*
 * Full-screen weapon shop that nearly freezes the game while it is open. Start slows time,
 * disables the player's buttons and caches the screen size. OnGUI then draws a grid of weapon
 * buttons in the left wepRatio share of the width, and clicking one sets selecting. A right-hand
 * panel shows the selected gun's details, a back button and a buy button. The gun data lives in
 * parallel arrays that share one index. Buying charges cash, puts the gun id into the player's
 * current slot, refills ammo, tells the player to change gun, restores time and destroys the menu.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponBuyingMenu : MonoBehaviour
{

public  WeaponBuyingMenu()
{
    wepRatio = 0.7f;
    wepBoxX = 3;
    wepBoxY = 5;
}

private float w;

private float h;

public GUISkin guiSkin;

public int selecting = 0;

public int[] gunIdNum;

public string[] gunPrice;

public string[] gunName;

public Texture2D[] gunTex;

public string[] gunDmg;

public string[] gunRpm;

public string[] gunRec;

public string[] gunAmo;

public float wepRatio;

public int wepBoxX;

public int wepBoxY;

public virtual void Start()
{
    // Time is slowed almost to a stop, not set to zero; both exit paths set it back to 1.
    Time.timeScale = 1e-11f;
    GameManager.playerScr.enableBtns = false;
    // The screen size is read only here, and all OnGUI layout uses these cached values.
    w = Screen.width;
    h = Screen.height;
}

public virtual void OnGUI()
{
    GUI.skin = guiSkin;
    // Font scales with width, e.g. 1080 px wide gives 1080/27 = 40.
    GUI.skin.box.fontSize = GUI.skin.button.fontSize = (int)(w / 27);
    GUI.Box(new Rect(0, 0, w, h), string.Empty);
    GUI.Box(new Rect(0, 0, w, h), string.Empty);
    GUI.Box(new Rect(0, 0, w, h), string.Empty);
    // gunPrice's length sets the button count, so every other gun array needs at least that many
    // entries.
    int buyingNum = gunPrice.Length;
    float btnBoxSectionW = wepRatio * w;
    float wepBoxW = btnBoxSectionW / wepBoxX;
    float wepBoxH = h / wepBoxY;
    int nowMoney = GameManager.cash;
    for (int i = 0; i < buyingNum; i++)
    {
        // Red marks a gun that is already in either weapon slot or that costs more than the
        // current cash.
        if (LevelSelector_single.wepSlot[0] == gunIdNum[i] || LevelSelector_single.wepSlot[1] == gunIdNum[i] || int.Parse(gunPrice[i]) > nowMoney) 
        {
            GUI.skin.button.normal.textColor = Color.red;
        }
        else 
        {
            GUI.skin.button.normal.textColor = Color.white;
        }
        string wepName = gunName[i];
        // gunModBool is indexed by gun id, not by list position.
        if (LevelSelector_single.gunModBool[gunIdNum[i]]) 
        {
            wepName += " [MOD]";
        }
        // Buttons fill column by column: column = i / wepBoxY (integer division), row = i - column
        // * wepBoxY. With wepBoxY 5, i = 7 lands in column 1, row 2.
        if (GUI.Button(new Rect(wepBoxW * (i / wepBoxY), wepBoxH * i - wepBoxH * (i / wepBoxY) * wepBoxY, wepBoxW, wepBoxH), wepName + "\n" + gunPrice[i] + " $"))
        {
            selecting = i;
        }
    }
    GUI.skin.button.normal.textColor = Color.white;
    // The right panel uses ten rows of h/10: back, name, a two-row texture, five stat rows, then
    // buy.
    float btnBoxSectionBtnH = h / 10;
    GUI.skin.box.alignment = TextAnchor.MiddleCenter;
    GUI.skin.button.normal.textColor = Color.red;
    if (GUI.Button(new Rect(btnBoxSectionW, 0, w - btnBoxSectionW, btnBoxSectionBtnH), "back"))
    {
        Time.timeScale = 1f;
        GameManager.playerScr.enableBtns = true;
        GUI.skin.button.normal.textColor = Color.white;
        Destroy(gameObject);
    }
    GUI.skin.button.normal.textColor = Color.white;
    string wepName1 = gunName[selecting];
    if (LevelSelector_single.gunModBool[gunIdNum[selecting]]) 
    {
        wepName1 += " [MOD]";
    }
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 1, w - btnBoxSectionW, btnBoxSectionBtnH), wepName1);
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 2, w - btnBoxSectionW, btnBoxSectionBtnH * 2), gunTex[selecting]);
    GUI.skin.box.alignment = TextAnchor.MiddleLeft;
    // Modded guns show 1.25 times the listed damage, e.g. 40 becomes 50.
    float gunDmgUpToMod = float.Parse(gunDmg[selecting]);
    if (LevelSelector_single.gunModBool[gunIdNum[selecting]]) 
    {
        gunDmgUpToMod *= 1.25f;
    }
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 4, w - btnBoxSectionW, btnBoxSectionBtnH), "dmg : " + gunDmgUpToMod);
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 5, w - btnBoxSectionW, btnBoxSectionBtnH), "rpm : " + gunRpm[selecting]);
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 6, w - btnBoxSectionW, btnBoxSectionBtnH), "stb  : " + gunRec[selecting]);
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 7, w - btnBoxSectionW, btnBoxSectionBtnH), "mag : " + gunAmo[selecting]);
    GUI.Box(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 8, w - btnBoxSectionW, btnBoxSectionBtnH), "   $    : " + gunPrice[selecting]);
    string buyBtn = "buy";
    int wepPrice = int.Parse(gunPrice[selecting]);
    // The blocked label covers all three cases, including a gun already in a slot.
    if (LevelSelector_single.wepSlot[0] == gunIdNum[selecting] || LevelSelector_single.wepSlot[1] == gunIdNum[selecting] || wepPrice > nowMoney) 
    {
        buyBtn = "Not enough money";
        GUI.skin.button.normal.textColor = Color.red;
    }
    // The button is still drawn when blocked, but its click only acts while the label is "buy".
    if (GUI.Button(new Rect(btnBoxSectionW, btnBoxSectionBtnH * 9, w - btnBoxSectionW, btnBoxSectionBtnH), buyBtn) && buyBtn != "Not enough money")
    {
        GameManager.AddCash(-wepPrice, 1);
        LevelSelector_single.wepSlot[GameManager.playerScr.slot] = gunIdNum[selecting];
        int usingGun = GameManager.playerScr.usingGun;
        // usingGun is read before ChangeGun is sent, so the refill of 200 ammo and a full magazine
        // goes to that index.
        GameManager.playerScr.amo[usingGun] = 200;
        GameManager.playerScr.mag[usingGun] = GameManager.playerScr.magCap[usingGun];
        GameManager.playerTf.SendMessage("ChangeGun", 0);
        Time.timeScale = 1f;
        GameManager.playerScr.enableBtns = true;
        GUI.skin.button.normal.textColor = Color.white;
        Destroy(gameObject);
    }
    // The skin is shared, so the text colour is reset for the next GUI pass.
    GUI.skin.button.normal.textColor = Color.white;
}

}
