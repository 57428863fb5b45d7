/*
 * Dialog for buying faction-battle buff units with YuanBao. Refresh wires the AdjustNumberControl
 * on first use and starts the count at 1 if one unit is affordable, else 0. It then shows the
 * current buff and the added buff as percentages, at 0.1 per unit, plus the YuanBao left after the
 * purchase. Changes reported by the control reach AmountChangeHandler, which clamps them to what
 * the player can pay and to the faction buff cap before updating the labels.
 */
using UnityEngine;
using SimpleJson;


public class FBBuffBuyDialog : FixedDialog
{
	public int useCount = 1;

	public System.Action Event_OnClick;
	
	public AdjustNumberControl adjustNumberControl;
	public UILabel speedUpItemLabel;
    public UILabel numberLabel;
	
	bool isInited = false;
	AttackCityArmyItem currentAttackCityArmyItem;
	int currentBuff;
	
	public void Refresh(int buff)
	{
		if (!isInited)
		{
			InitAdjustNumberControl();
			isInited = true;
		}
		
		if (Player.YuanBao >= Constant.factionBuffPrice)
		{
			useCount = 1;
		}
		else
		{
			useCount = 0;
		}
		numberLabel.text = useCount.ToString();
		currentBuff = buff;

        // Buff values are scaled by 0.1 for display, e.g. buff 50 and useCount 2 show "5% + 0.2%".
        this.contentLabel.text = string.Format("{0}: [00bb00]{1}%[-] + [00bb00]{2}%[-]", TextManager.GetText("fb_buy_buff_prompt"), currentBuff * 0.1f, useCount * 0.1f);
				
        speedUpItemLabel.text = (Player.YuanBao - Constant.factionBuffPrice * useCount).ToString();
	}
	
	void InitAdjustNumberControl()
	{
		adjustNumberControl.inputList.Clear();
		adjustNumberControl.outputList.Clear();
		
		// These assignments drop any handlers already on the control, so the += below leaves
		// AmountChangeHandler as the only listener.
		adjustNumberControl.Event_Alert = (AlertMsg msg, object obj)=>{};
		adjustNumberControl.Event_Transformed = (int amount) => {};
		
		// inputlist
		
		AdjustUnit inputDiamond = new AdjustUnit();
		inputDiamond.unitObject = Player.YuanBao;
		inputDiamond.getCurrentAmount = (object obj) => 
		{
			return Player.YuanBao;
		};
		
		inputDiamond.getLowerLimit = (object obj) => 
		{
			return 0;
		};
		inputDiamond.rate = 1;
		adjustNumberControl.inputList.Add(inputDiamond);
		
		// outputlist
		AdjustUnit outputBuffItem = new AdjustUnit();
		// unitObject captures the value at setup time, while getCurrentAmount reads the live
		// useCount.
		outputBuffItem.unitObject = useCount;
		outputBuffItem.getCurrentAmount = (object obj) => 
		{
			return useCount;
		};
		outputBuffItem.getUpperLimit = (object obj) => 
		{
            return Constant.factionBuffTotal - UISystem.Instance.factionBattleUI.MyFactionBuff;
		};
		outputBuffItem.getLowerLimit = (object obj) => 
		{
			return 0;
		};
		adjustNumberControl.outputList.Add(outputBuffItem);
		
		adjustNumberControl.Event_Transformed += AmountChangeHandler;
	}
	
	void AmountChangeHandler(int amount)
	{
		// Unaffordable steps above 1 are cut down to what the remaining YuanBao can pay. For
		// example, YuanBao 250, price 100, useCount 1 and amount 3 give 250 - 400 < 0, so amount
		// becomes (250 - 100) / 100 = 1. An unaffordable step of 1 is ignored.
		if (Player.YuanBao - (useCount + amount) * Constant.factionBuffPrice < 0)
		{
			if (amount > 1)
			{
				amount = (Player.YuanBao -  useCount * Constant.factionBuffPrice) / Constant.factionBuffPrice;
			}
			else
			{
				return;
			}
		}
		
		// Cap check: with MyFactionBuff 8, total 10 and useCount 1, adding 1 gives sum 1 and 9 <
		// 10, so the count becomes 2. Adding 1 more gives sum 2 and 10 >= 10, which is rejected,
		// so at most total minus current buff units can be chosen.
		int sum = useCount + amount - 1;
		bool bLimit = UISystem.Instance.factionBattleUI.MyFactionBuff  + sum >= Constant.factionBuffTotal;
		
		if (!bLimit)
		{
			useCount += amount;
			numberLabel.text = useCount.ToString();
			speedUpItemLabel.text = (Player.YuanBao - useCount * Constant.factionBuffPrice).ToString();		
            this.contentLabel.text = string.Format("{0}: [00bb00]{1}%[-] + [00bb00]{2}%[-]", TextManager.GetText("fb_buy_buff_prompt"), currentBuff * 0.1f, useCount * 0.1f);
		}
	}

    public override void YesButtonOnClick()
    {
        base.YesButtonOnClick();
    }
 	
	/// <summary>
	/// Plays the click sound, then raises Event_OnClick if anyone subscribed.
	/// </summary>
	public void OnClick()
	{
		SoundSystem.Instance.PlayUISFX(sfxClipName.sfx_button_press);
		if (Event_OnClick != null)
		{
			Event_OnClick();
		}
	}
}
