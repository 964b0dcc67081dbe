/*
 * The "no spell" or "no perk" shop entry for the active or passive slot. Clicking it empties that
 * slot. While the slot is empty, the entry shows as selected and is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemNoSpellController : MonoBehaviour 
{
	public Text DescriptionText;
	public Text ButtonText;
	bool isActiveSpell;
	Button buttonComponent;

	void Awake () 
	{
		// Awake runs during Instantiate, so the button is found before SetSpellType is called
		// right afterwards.
		buttonComponent = GetComponent<Button>();
	}

	void Start ()
	{
		GameData.Instance.OnActiveSpellChanged += UpdateLook;
		GameData.Instance.OnPassiveSpellChanged += UpdateLook;
	}

	public void SetSpellType (bool isActiveSpell)
	{
		this.isActiveSpell = isActiveSpell;
		DescriptionText.text = Localizer.Get(isActiveSpell ? "No spell" : "No perk");
		
        UpdateLook (isActiveSpell ? GameData.Instance.ActiveSpell : GameData.Instance.PassiveSpell);
    }

    void UpdateLook (Spell spell)
	{
		// Both kinds' events come here, so the look follows this item's own kind.
		spell = isActiveSpell ? GameData.Instance.ActiveSpell : GameData.Instance.PassiveSpell;
		if (spell == null)
		{
			// The slot is already empty, so there is nothing to select.
			buttonComponent.interactable = false;
			ButtonText.text = Localizer.Get("selected");
		}
		else
		{
			buttonComponent.interactable = true;
			ButtonText.text = Localizer.Get("select");
		}
	}

	public void OnClick ()
	{
		if (isActiveSpell)
		{
			GameData.Instance.ActiveSpell = null;
		}
		else
		{
			GameData.Instance.PassiveSpell = null;
		}
	}

	void OnDestroy ()
	{
		GameData.Instance.OnActiveSpellChanged -= UpdateLook;
		GameData.Instance.OnPassiveSpellChanged -= UpdateLook;
	}
}
