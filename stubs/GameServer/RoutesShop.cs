// Stand-in for the game server (shop routes): the faction battle shop (goods and officer ranks bought
// with medals) and the exclusive shop (trader goods bought with diamonds, a limited count a day).
// Seed: world.json "shop": goods [{ID, ItemID, Type, Num, Price}], officePrices (medals of rank 1001 up),
// traders [{ID, Type, Goods, num, price}], traderBuyMax; the player's traderBuyCount and traderResetCost.
// The faction battle shop's answers carry "msg" (empty when accepted), which its callers read.
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameWorld
{
	JsonObject Shop { get { return Data["shop"].AsObject(); } }

	JsonObject ShopFind(string list, string idKey, int id)
	{
		return Shop[list].AsArray().Select(n => n.AsObject()).FirstOrDefault(o => Int(o, idKey) == id);
	}

	/// <summary>Gives the goods to the player and answers them as a reward.</summary>
	JsonObject ShopReward(int type, int id, int num)
	{
		Give(type, id, num);
		return new JsonObject { ["type"] = new JsonArray(type), ["id"] = new JsonArray(id), ["num"] = new JsonArray(num) };
	}

	/// <summary>Pays count of the player's key; false if he holds less.</summary>
	bool ShopPay(string key, int count)
	{
		if (Int(Player, key) < count)
			return false;
		Player[key] = Int(Player, key) - count;
		return true;
	}

	/// <summary>data: the goods on sale, ItemID naming the goods, ID and Type the item given.</summary>
	[Route]
	JsonObject GetFactionBattleShopGoodsData(JsonObject msg)
	{
		return Ok("data", Shop["goods"]);
	}

	/// <summary>id: the goods' ItemID. medalNum left and the reward.</summary>
	[Route]
	JsonObject FactionBattleShopExchangeGoods(JsonObject msg)
	{
		JsonObject goods = ShopFind("goods", "ItemID", Int(msg, "id"));
		if (goods == null)
			return Fail("no such goods");
		if (!ShopPay("medal", Int(goods, "Price")))
			return Fail("not enough medals");
		return Ok("msg", "", "medalNum", Player["medal"], "reward", ShopReward(Int(goods, "Type"), Int(goods, "ID"), Int(goods, "Num")));
	}

	/// <summary>Buys the rank above the player's (1001 from none). medalNum left and officer.</summary>
	[Route]
	JsonObject FactionBattleShopExchangeOfficer(JsonObject msg)
	{
		int officer = Int(Player, "officer");
		int next = officer == 0 ? 1001 : officer + 1;
		JsonArray prices = Shop["officePrices"].AsArray();
		if (next - 1001 >= prices.Count)
			return Fail("highest rank already");
		if (!ShopPay("medal", prices[next - 1001].GetValue<int>()))
			return Fail("not enough medals");
		Player["officer"] = next;
		return Ok("msg", "", "medalNum", Player["medal"], "officer", next);
	}

	/// <summary>traderId: the trader goods' ID. diamond left, traderBuyCount and the reward.</summary>
	[Route]
	JsonObject ExclusiveShopBuy(JsonObject msg)
	{
		JsonObject trader = ShopFind("traders", "ID", Int(msg, "traderId"));
		if (trader == null)
			return Fail("no such goods");
		if (Int(Player, "traderBuyCount") >= Int(Shop, "traderBuyMax"))
			return Fail("no buy count left");
		if (!ShopPay("diamond", Int(trader, "price")))
			return Fail("not enough diamonds");
		Player["traderBuyCount"] = Int(Player, "traderBuyCount") + 1;
		return Ok("diamond", Player["diamond"], "traderBuyCount", Player["traderBuyCount"], "reward", ShopReward(Int(trader, "Type"), Int(trader, "Goods"), Int(trader, "num")));
	}

	/// <summary>Resets the buy count for traderResetCost diamonds. diamond left and traderBuyCount.</summary>
	[Route]
	JsonObject ExclusiveShopResetBuyCount(JsonObject msg)
	{
		if (!ShopPay("diamond", Int(Player, "traderResetCost")))
			return Fail("not enough diamonds");
		Player["traderBuyCount"] = 0;
		return Ok("diamond", Player["diamond"], "traderBuyCount", 0);
	}
}
