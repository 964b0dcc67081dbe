/*
 * Runs one shop row for a spell. SetSpell shows its icon and description, works out from
 * ItemsAsset whether it belongs to the active or passive slot, and sets the button; UpdateLook
 * sets it again whenever GameData reports a change in either slot. OnClick buys an unbought spell
 * when coins and level allow, then puts it in its slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSpellController : MonoBehaviour 
{
	public Image Icon;
	public Text DescriptionText;
	public Text ButtonText;
	Spell spell;
	bool isActiveSpell;
	Button buttonComponent;

	void Awake () 
	{
		buttonComponent = GetComponent<Button>();
	}

	void Start ()
	{
		GameData.Instance.OnActiveSpellChanged += UpdateLook;
		GameData.Instance.OnPassiveSpellChanged += UpdateLook;
	}

	public void SetSpell (Spell spell)
	{
		this.spell = spell;
		isActiveSpell = ItemsAsset.Instance.ActiveSpells.ContainsValue(spell);
		Icon.sprite = spell.Icon;
		DescriptionText.text = Localizer.Get(spell.Description);

		// UpdateLook ignores its argument, so null is enough.
		UpdateLook (null);
	}

	/// <summary>
	/// Until bought the button shows the price; then it selects, or reads "selected".
	/// </summary>
	void UpdateLook (Spell changedSpell)
	{
		if (!GameData.Instance.IsSpellBought(spell.SpellType))
		{
			buttonComponent.interactable = CanBuy();
			ButtonText.text = spell.Price.ToString();
		}
		else if ((isActiveSpell ? GameData.Instance.ActiveSpell : GameData.Instance.PassiveSpell) == spell)
		{
			buttonComponent.interactable = false;
			ButtonText.text = Localizer.Get("selected");
		}
		else
		{
			buttonComponent.interactable = true;
			ButtonText.text = Localizer.Get("select");
		}
	}

	bool CanBuy ()
	{
		// Both must hold: a level 3 player with 200 coins still cannot buy a 150 coin spell whose
		// minimum level is 5.
		return GameData.Instance.Coins >= spell.Price && GameData.Instance.Level >= spell.MinimumLevel;
	}

	public void OnClick ()
	{
		if (!GameData.Instance.IsSpellBought(spell.SpellType))
		{
			if (!CanBuy())
			{
				return;
			}
			GameData.Instance.Coins -= spell.Price;
			GameData.Instance.SetSpellBought(spell.SpellType);
		}

		if (isActiveSpell)
		{
			GameData.Instance.ActiveSpell = spell;
		}
		else
		{
			GameData.Instance.PassiveSpell = spell;
		}
	}

	void OnDestroy ()
	{
		GameData.Instance.OnActiveSpellChanged -= UpdateLook;
		GameData.Instance.OnPassiveSpellChanged -= UpdateLook;
	}
}
