/*
 * Holds the player's persistent state as a singleton: selected car, purchased car indices, control
 * options, money, coins, the no-ads flag and timestamps for free coin grants, all backed by
 * PlayerPrefs. Awake loads everything, then polls every 600 seconds for a daily coin top-up. Coins
 * and money are written to PlayerPrefs as soon as they change; the other fields are written only
 * by Save. The change methods end with GameDataChanged, which invokes the gameDataChanged delegate
 * so listeners can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Serialize;

public class GameData : WelbeVel.Singleton<GameData>
{

	#region player data

	#region fields

	[Header("GamePlay")]
	public CarPlayer[] cars;
	public int currentCarNumber;
	public List<int> purchasedCars = new List<int>();
	public string highScorePrefix;

	[Header("Controls")]
	public int invertControls;
	public bool vibration;

	[Header("Account")]
	public int totalmoney;
	int _totalCoints = 5;

	public System.Action gameDataChanged;
	public bool noAds;
	long freeCoinsDate;
	long randomCoinDate;
	int rateMeCount;
	public bool gameGotRated;

	#endregion
	#endregion
	#region properties

	public int totalCoins
	{
		get
		{
			return _totalCoints;
		}

		set
		{
			// Clamps the in-memory balance at zero, so spending more coins than owned leaves 0
			// rather than a negative count.
			_totalCoints = Mathf.Max(value, 0);
			PlayerPrefs.SetInt("totalCoints", value);
			GameDataChanged();
		}
	}
	#endregion
	#region player data methods

	public void SetCar(int value)
	{
		currentCarNumber = value;
		GameDataChanged();
	}
	public void AddMoney(int value)
	{
		totalmoney += value;
		// The clamp runs after the add: 30 plus -50 gives -20, which becomes 0 before it is
		// stored.
		totalmoney = Mathf.Max(totalmoney, 0);
		PlayerPrefs.SetInt("totalmoney", totalmoney);
		GameDataChanged();
	}

	public void GameDataChanged()
	{
		if (gameDataChanged != null)
		{
			gameDataChanged();
		}
	}
	#endregion

	[Header("Names")]
	public string mainMenuSceneName = "MainMenu";
	public string gameSceneName = "ParkingGame";

	#region manager
	#region unity methods

	protected override void Awake()
	{
		base.Awake();
		Load();
		// Runs GetFreeCoints at once and then every 600 seconds. The method is invoked by its name
		// string, so renaming it breaks the call without a compile error.
		InvokeRepeating("GetFreeCoints", 0, 600);
		// LoadingScreen.instance must already be set when this Awake runs.
		LoadingScreen.instance.EnableAd = !noAds;
	}

	void GetFreeCoints()
	{
		// FILETIME counts 100 ns ticks, as TimeSpan does.
		if (freeCoinsDate + System.TimeSpan.TicksPerDay < System.DateTime.Now.ToFileTime())
		{
			// The timestamp is kept as a string because PlayerPrefs has no setter for long values.
			freeCoinsDate = System.DateTime.Now.ToFileTime();
			PlayerPrefs.SetString("freeCoinsDate", freeCoinsDate.ToString());
			// Below 5 the balance is raised to 5; from 5 to 79 it gains 5 (78 becomes 83); at 80
			// or more it is left unchanged, but the date above is still renewed.
			if (totalCoins < 5)
			{
				totalCoins = 5;
			}
			else if (totalCoins < 80)
			{
				totalCoins += 5;
			}
		}
	}

	public bool LastTimeFreeCoin()
	{
		// The bonus is offered an hour after the last one, and only below 80 coins.
		if (randomCoinDate + System.TimeSpan.TicksPerHour < System.DateTime.Now.ToFileTime() && totalCoins < 80)
		{
			return true;
		}
		return false;
	}

	public void AddFreeCoin()
	{
		// Recording the time makes LastTimeFreeCoin return false for the next hour.
		randomCoinDate = System.DateTime.Now.ToFileTime();
		PlayerPrefs.SetString("randomCoinDate", randomCoinDate.ToString());
		totalCoins++;
	}
	#endregion
	#region manager methods

	public void Load()
	{
		// The list is stored as XML text; a null result from deserialization is replaced with an
		// empty list.
		purchasedCars = SerializeToString.XmlDeserializeFromString<List<int>>(PlayerPrefs.GetString("PurchasedCars")) ?? new List<int>();
		currentCarNumber = PlayerPrefs.GetInt("currentCarNumber", 0);
		invertControls = PlayerPrefs.GetInt("invertControls", 0);
		totalmoney = PlayerPrefs.GetInt("totalmoney", 0);

		noAds = PlayerPrefs.GetInt("noAds", 0) == 1;

		// Assigning through the property clamps the value and writes it straight back; a first run
		// starts with 5.
		totalCoins = PlayerPrefs.GetInt("totalCoints", 5);
		// TryParse leaves 0 on a missing or bad string, so on a first run the daily check passes
		// right away.
		long.TryParse(PlayerPrefs.GetString("freeCoinsDate", string.Empty), out freeCoinsDate);
		long.TryParse(PlayerPrefs.GetString("randomCoinDate", string.Empty), out randomCoinDate);
		// The default string is "True", so vibration is on until the player turns it off.
		bool.TryParse(PlayerPrefs.GetString("vibration", bool.TrueString), out vibration);
		gameGotRated = PlayerPrefs.GetInt("gameGotRated", 0) == 1;
		GameDataChanged();
	}

	public void Save()
	{
		PlayerPrefs.SetString("PurchasedCars", SerializeToString.XmlSerializeToString(purchasedCars));
		PlayerPrefs.SetInt("currentCarNumber", currentCarNumber);
		PlayerPrefs.SetInt("invertControls", invertControls);
		PlayerPrefs.SetInt("totalmoney", totalmoney);
		PlayerPrefs.SetInt("noAds", System.Convert.ToInt32(noAds));
		PlayerPrefs.SetInt("totalCoints", totalCoins);
		PlayerPrefs.SetString("vibration", vibration.ToString());
		PlayerPrefs.SetInt("gameGotRated", System.Convert.ToInt32(gameGotRated));
		GameDataChanged();
	}

	/// <summary>
	/// Writes the same keys from the in-memory fields as Save does.
	/// </summary>
	public void RestoreGameDataFromCloud()
	{
		PlayerPrefs.SetString("PurchasedCars", SerializeToString.XmlSerializeToString(purchasedCars));
		PlayerPrefs.SetInt("currentCarNumber", currentCarNumber);
		PlayerPrefs.SetInt("invertControls", invertControls);
		PlayerPrefs.SetInt("totalmoney", totalmoney);
		PlayerPrefs.SetInt("noAds", System.Convert.ToInt32(noAds));
		PlayerPrefs.SetInt("totalCoints", totalCoins);
		PlayerPrefs.SetString("vibration", vibration.ToString());
		PlayerPrefs.SetInt("gameGotRated", System.Convert.ToInt32(gameGotRated));
		GameDataChanged();
	}
	#endregion
	#endregion


}
