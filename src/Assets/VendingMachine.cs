/*
 * Sells one kind of item, chosen by type, while the player is inside this object's trigger.
 * Start's loop shows the buy button only when the machine lies within 45 degrees of the player's
 * facing, and labels it with a cost. Update charges for a touch that begins on the button. Cost is
 * costMulti per missing unit; when cash falls short, the player buys as many whole units as the
 * cash covers. Both paths read allowBuy, which the trigger callbacks set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VendingMachine : MonoBehaviour
{
	private bool allowBuy;
	public int type;
	/// <summary>
	/// Price per missing unit of ammo, health, grenades or timer.
	/// </summary>
	public int costMulti;
	public GUITexture buyBtn;
	public GUIText buyMes;
	public GameObject buyWepObj;
	private Transform tf;
	private Transform playerTf;
	private float w;
	private float h;
	public VendingMachine()
	{
		costMulti = 2;
	}
	public virtual IEnumerator Start()
	{
		tf = transform;
		playerTf = GameManager.playerTf;
		h = Screen.height;
		w = Screen.width;
		buyBtn.pixelInset = new Rect((w/2)-(w*0.04f*9/2),(h/4.5f)-(w*0.046f),w*0.04f*9,w*0.05f);
		buyMes.pixelOffset = new Vector2(w/2, h/4.5f);
		buyMes.fontSize =(int)( w  *0.04f);
		while (true)
		{
			if (allowBuy)
			{
				Vector3 pos = tf.position;
				// Angle between the player's forward and the direction to the machine; above 45
				// degrees the button is hidden.
				if (!(Vector3.Angle(pos - playerTf.position,playerTf.forward) > 45))
				{
					// The weapon machine hides its button while the player reloads, switches or
					// cannot fire.
					if (type == 2)
						if (GameManager.playerScr.isReloading || !(GameManager.playerScr.canFire) || GameManager.playerScr.isChanging)
							buyBtn.active = false;
						else
							buyBtn.active = true;
					else
							buyBtn.active = true;
					int cost = 0;
					string btnLbl = null;
					if (type == 0)
					{
						int weaponNum = GameManager.playerScr.usingGun ;
						// Example: costMulti 2, capacity 30 and 10 loaded give 40; with 25 cash it
						// drops to 2 * (25 / 2) = 24, the price of 12 rounds.
						cost = costMulti * (GameManager.playerScr.amoCap[weaponNum] - GameManager.playerScr.amo[weaponNum]);
						if (GameManager.cash < cost)
							cost = costMulti * (GameManager.cash / costMulti);
						if (cost <= 0)
							cost = 0;
						btnLbl = "buy ammo [ " + cost + " $ ]";
					}
					else
				if (type == 1)
					{
						cost = (int)(costMulti*(100 - GameManager.playerScr.currentHealth));
						if (GameManager.cash < cost )
							cost = costMulti * (GameManager.cash / costMulti);
						btnLbl = "buy medkit [ " + cost + " $ ]";
					}
					else
				if (type == 2)
					{
						btnLbl = "buy weapon";
					}
					else
				if (type == 3)
					{
						cost = costMulti * (4 - GrenadeThrow.count);
						if (GameManager.cash < cost)
							cost = costMulti * (GameManager.cash / costMulti);
						btnLbl = "buy grenade [ " + cost + " $ ]";
					}
					else
				if (type == 4)
					{
						// Prices topping the timer up to 180, the value Update sets on a full
						// purchase.
						cost = (int)(costMulti*(180 - GameManager.playerScr.scTimer));
						if (GameManager.cash < cost)
							cost = costMulti * (GameManager.cash / costMulti);
						btnLbl = "buy speed cola [ " + cost + " $ ]";
					}
					else
				if (type == 5)
					{
						cost = (int)(costMulti*(180 - GameManager.playerScr.stmCola));
						if (GameManager.cash < cost)
							cost = costMulti * (GameManager.cash / costMulti);
						btnLbl = "buy stim cola [ " + cost + " $ ]";
					}
					buyMes.text = btnLbl;
				}
				else
				{
					buyBtn.active = false;
				}
			}
			yield return null;
		}
	}
	public virtual void Update()
	{
		// Purchases are ignored whenever timeScale is not exactly 1, as during the slowed
		// end-of-round sequence.
		if (allowBuy && ((Time.timeScale == 1)&&buyBtn.active))
		{
			if (type == 2)
			if (GameManager.playerScr.isReloading || !(GameManager.playerScr.canFire) || GameManager.playerScr.isChanging)
			{
				buyBtn.active = false;
				return;
			}
			foreach (Touch t in  Input.touches)
			{
				// Only a touch that begins on the button buys, and each such touch in the frame is
				// handled separately.
				if (!(buyBtn.HitTest( t.position) && t.phase == TouchPhase.Began) ) continue;
				int price = 0;
				if (type == 0)
				{
					int weaponNum = GameManager.playerScr.usingGun ;
					price = costMulti * (GameManager.playerScr.amoCap[weaponNum] - GameManager.playerScr.amo[weaponNum]);
					// The comparison is strict, so cash equal to the price takes the partial
					// branch, which buys the same amount.
					if (GameManager.cash > price)
					{
						GameManager.playerScr.amo[weaponNum] = GameManager.playerScr.amoCap[weaponNum] ;
						GameManager.playerScr.amoTxtUpdate();
						GameManager.AddCash(-price,1);
					}
					else
					{
						// Continuing the example: 25 cash adds 12 rounds, and AddCash(-25 + 1)
						// leaves 1, the remainder below costMulti.
						GameManager.playerScr.amo[weaponNum] += GameManager.cash / costMulti ;
						GameManager.playerScr.amoTxtUpdate();
						// With less than costMulti in cash, nothing is charged.
						if ((GameManager.cash / costMulti)!= 0)
							GameManager.AddCash(-(GameManager.cash)+(GameManager.cash%costMulti),1);
					}
				}
				else
				if (type == 1)
				{
						price =(int)(costMulti * (100 - GameManager.playerScr.currentHealth));
					if (GameManager.cash > price)
					{
						GameManager.playerScr.currentHealth = 100;
						GameManager.playerScr.healthTxt.text = "+ 100";
						GameManager.AddCash(-price,1);
					}
					else
					{
						GameManager.playerScr.currentHealth += GameManager.cash / costMulti ;
						GameManager.playerScr.healthTxt.text = "+ " + GameManager.playerScr.currentHealth;
						if ((GameManager.cash / costMulti)!= 0)
							GameManager.AddCash(-(GameManager.cash)+(GameManager.cash%costMulti),1);
					}
				}
				else
				if (type == 2)
				{
					// Hides the button; only the Start loop shows it again, under the conditions
					// above. Nothing is charged here.
					buyBtn.active = false;
					Instantiate(buyWepObj);
				}
				else
				if (type == 3)
				{
					price = costMulti * (4 - GrenadeThrow.count);
					if (GameManager.cash > price)
					{
						GrenadeThrow.count = 4;
						GrenadeThrow.gText.text = "4";
						GameManager.AddCash(-price,1);
					}
					else
					{
						GrenadeThrow.count+= GameManager.cash / costMulti;
						GrenadeThrow.gText.text = GrenadeThrow.count.ToString();
						if ((GameManager.cash / costMulti)!= 0)
							GameManager.AddCash(-(GameManager.cash)+(GameManager.cash%costMulti),1);
					}
				}
				else
				if (type == 4)
				{
						price =(int)(costMulti * (180 - GameManager.playerScr.scTimer));
					if (GameManager.cash > price)
					{
						GameManager.playerScr.scTimer = 180;
						// Walk speed becomes 12 on any speed cola purchase, full or partial.
						GameManager.playerScr.wlkSpd = 12;
						GameManager.AddCash (-price,1);
					}
					else
					{
						GameManager.playerScr.scTimer+=GameManager.cash / costMulti;
						GameManager.playerScr.wlkSpd = 12;
						if ((GameManager.cash / costMulti)!=0)
							GameManager.AddCash(-(GameManager.cash)+(GameManager.cash%costMulti),1);
					}
				}
				else
				if (type == 5)
				{
						price =(int)(costMulti  * (180 - GameManager.playerScr.stmCola));
					if (GameManager.cash > price)
					{
						GameManager.playerScr.stmCola = 180;
						GameManager.AddCash (-price,1);
					}
					else
					{
						GameManager.playerScr.stmCola += GameManager.cash / costMulti ;
						if ((GameManager.cash / costMulti)!=0)
							GameManager.AddCash(-(GameManager.cash)+(GameManager.cash%costMulti),1);
					}
				}
			}
		}
	}
	public virtual void OnTriggerEnter(Collider other)
	{
		// Matches the player by object name, so a player object with a different name never
		// enables buying.
		if (other.name == "Player_run_res_single")
		{
			print("in");
			allowBuy = true;
		}
	}
	public virtual void OnTriggerExit(Collider other)
	{
		if (other.name == "Player_run_res_single")
		{
			allowBuy = false;
			// Also hides the button, because the Start loop stops updating it once allowBuy is
			// false.
			buyBtn.active = false;
		}
	}
}
