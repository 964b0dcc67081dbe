/*
 * Lazily created singleton that stores player progress and purchases in PlayerPrefs, keeps the
 * current run's distance in memory, and raises events when coins, level, distance or spells
 * change. Most properties read or write PlayerPrefs on every access, so there is no separate copy
 * to fall out of step. BestDistance is the exception: it is cached after its first read and
 * updated whenever Distance sets a new record. Spell properties store only the SpellType as an int
 * and look up the Spell object in ItemsAsset on each get.
 */
using UnityEngine;

public class GameData
{
    public event System.Action<int> OnCoinsChanged;
    public event System.Action<int> OnLevelChanged;
    public event System.Action<int> OnDistanceChanged;
    public event System.Action<Spell> OnActiveSpellChanged;
    public event System.Action<Spell> OnPassiveSpellChanged;

    private static GameData instance;

	public static GameData Instance
	{
		get
		{
			if (instance == null)
				instance = new GameData();
			return instance;
		}
	}

	private GameData()
	{
    }

	public int Coins
	{
		get
		{
			return PlayerPrefs.GetInt("Coins", 0);
        }
		set
		{
			PlayerPrefs.SetInt("Coins", value);
            if (OnCoinsChanged != null)
            {
                OnCoinsChanged(value);
            }
        }
	}
		
	public int Level
	{
		get
		{
			return PlayerPrefs.GetInt("Level", 0);
		}

		set
		{
			PlayerPrefs.SetInt("Level", value);
            OnLevelChanged?.Invoke(value);
        }
	}

    public int ExpirienceOrbs
    {
        get
        {
            return PlayerPrefs.GetInt("ExpirienceOrbs", 0);
        }

        set
        {
            PlayerPrefs.SetInt("ExpirienceOrbs", value);
        }
    }

    public int OrbsRequiredForLevelUp() {
        // Two orbs up to level 2, then one more every three levels, capped at 6. Level 7 gives 2 +
        // 7/3 = 4, and level 12 or higher gives 6.
        return Mathf.Clamp(2 + Level / 3, 2, 6);
    }

    public int CoinsForAchieveingLevel() {
        // The reward rises by 75 every two levels and stops rising from level 10. Level 6 gives
        // 150 + (4/2) * 75 = 300, and level 10 and above give 450. Levels 1 to 3 give 150, while
        // level 0 gives -2/2 = -1 and so 75.
        int dependantLevel = Level - 2;
        if (dependantLevel > 8)
        {
            dependantLevel = 8;    
        }
        return 150 + (dependantLevel / 2) * 75;
    }

    public float AverageCoinPerGame
    {
        get
        {
            // Defaults to 30 before any game has been averaged.
            return PlayerPrefs.GetFloat("AverageCoinPerGame", 30f);
        }

        set
        {
            PlayerPrefs.SetFloat("AverageCoinPerGame", value);
        }
    }

    public int ExtraLifes
    {
        get
        {
            return PlayerPrefs.GetInt("ExtraLifes", 0);
        }

        set
        {
            PlayerPrefs.SetInt("ExtraLifes", value);
        }
    }

    public int Surfings
    {
        get
        {
            return PlayerPrefs.GetInt("Surfings", 0);
        }

        set
        {
            PlayerPrefs.SetInt("Surfings", value);
        }
    }

    public int CoinDoublers
    {
        get
        {
            return PlayerPrefs.GetInt("CoinDoublers", 0);
        }

        set
        {
            PlayerPrefs.SetInt("CoinDoublers", value);
        }
    }

    public bool BoostPackBought
    {
        get
        {
            return PlayerPrefs.GetInt("BoostPackBought", 0) == 1;
        }

        set
        {
            PlayerPrefs.SetInt("BoostPackBought", value ? 1 : 0);
        }
    }

    private int distance;

    public int Distance
    {
        get
        {
            return distance;
        }

        set
        {
            // The event fires only when the value actually changes, but the field is stored either
            // way.
            if (OnDistanceChanged != null && distance != value)
            {
                distance = value;
                OnDistanceChanged(value);
            }
            else
            {
                distance = value;
            }
            // Each new record is written to prefs at once, so the saved best distance follows the
            // run as it happens.
            if (distance > BestDistance)
            {
                bestDistanceCached = distance;
                PlayerPrefs.SetInt("BestDistance", distance);
            }
        }
    }

    public int DistanceFromPastLevels { get; set; }

    /// <summary>
    /// -1 means not yet loaded. The first BestDistance read fills it from prefs, where a missing
    /// key reads as 0.
    /// </summary>
    private int bestDistanceCached = -1;
    public int BestDistance
    {
        get
        {
            if (bestDistanceCached < 0)
                bestDistanceCached = PlayerPrefs.GetInt("BestDistance");
            return bestDistanceCached;
        }
    }

    /// <summary>
    /// A temporary spell that, while set, takes the place of the saved active spell without
    /// overwriting it in prefs.
    /// </summary>
    private Spell activeSpellOverride;
    public Spell ActiveSpell
    {
        get
        {
            if (ActiveSpellOverride != null) return ActiveSpellOverride;
            var spellType = (SpellType)PlayerPrefs.GetInt("ActiveSpell", (int)SpellType.None);
            Spell spell;
            // A stored type that ItemsAsset does not list resolves to null.
            if (ItemsAsset.Instance.ActiveSpells.TryGetValue(spellType, out spell))
                return spell;
            else
                return null;
        }
        set
        {
            PlayerPrefs.SetInt("ActiveSpell", value == null ? (int)SpellType.None : (int)value.SpellType);
            OnActiveSpellChanged?.Invoke(value);
        }
    }

    public Spell ActiveSpellOverride
    {
        get
        {
            return activeSpellOverride;
        }
        set
        {
            activeSpellOverride = value;
            // Raises the event with the resolved ActiveSpell, so clearing the override reports the
            // saved spell again.
            OnActiveSpellChanged?.Invoke(ActiveSpell);
        }
    }

    public Spell PassiveSpell
    {
        get
        {
            var spellType = (SpellType)PlayerPrefs.GetInt("PassiveSpell", (int)SpellType.None);
            Spell spell;
            if (ItemsAsset.Instance.PassiveSpells.TryGetValue(spellType, out spell))
                return spell;
            else
                return null;
        }
        set
        {
            PlayerPrefs.SetInt("PassiveSpell", value == null ? (int)SpellType.None : (int)value.SpellType);
            OnPassiveSpellChanged?.Invoke(value);
        }
    }

    public bool IsSpellBought(SpellType spell)
    {
    	// Each spell type has its own prefs key, built from its int value.
    	return PlayerPrefs.GetInt("SplellBought" + (int)spell, 0) != 0;
    }

    public void SetSpellBought(SpellType spell)
    {
        PlayerPrefs.SetInt("SplellBought" + (int)spell, 1);
    }

    public int LastOpenedZone
    {
        get
        {
            // Defaults to 1 when no zone is stored.
            return  PlayerPrefs.GetInt("LastOpenedZone", 1);
        }
        set
        {
            PlayerPrefs.SetInt("LastOpenedZone", value);
        }
    }
}
