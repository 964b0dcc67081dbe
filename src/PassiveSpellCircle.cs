/*
 * UI circle for the passive spell. Outside preview mode it owns one spawned SpellBehaviour
 * instance for the current passive spell, wired to the hero, manager and spawner. It narrows to a
 * square when no active spell is set. It follows GameData's spell change events from Start until
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassiveSpellCircle : MonoBehaviour {
	public bool PreviewMode;

	public HeroControls Hero;
	public GameManager Manager;
	public EnemySpawner Spawner;
	public Image SpellTypeImage;
	public Image CooldownImage;

	private SpellBehaviour currentSpellBehaviour;
	private float widthOnInit;

	private void Start () {
		// Saved before any resize, so the full width can be restored when an active spell returns.
		widthOnInit = ((RectTransform)transform).sizeDelta.x;
		// Clears any leftover active spell override when the scene starts.
		GameData.Instance.ActiveSpellOverride = null;
		SpellChanged (GameData.Instance.PassiveSpell);
		ActiveSpellChanged (GameData.Instance.ActiveSpell);
		GameData.Instance.OnPassiveSpellChanged += SpellChanged;
		GameData.Instance.OnActiveSpellChanged += ActiveSpellChanged;
	}

	public void SpellChanged (Spell spell) {
		// A null spell hides the circle; the subscription stays, so a later spell shows it again.
		if (spell == null) {
			gameObject.SetActive (false);
			return;
		}

		gameObject.SetActive (true);
		SpellTypeImage.sprite = spell.Icon;

		if (PreviewMode) {
			return;
		}

		if (currentSpellBehaviour != null) {
			// Turned off first because Destroy only takes effect at the end of the frame.
			currentSpellBehaviour.TurnOff ();
			Destroy (currentSpellBehaviour.gameObject);
		}

		currentSpellBehaviour = Instantiate (spell.Behaviour, transform);
		currentSpellBehaviour.Hero = Hero;
		currentSpellBehaviour.Manager = Manager;
		currentSpellBehaviour.Spawner = Spawner;
		currentSpellBehaviour.TurnOn ();
	}

	void ActiveSpellChanged (Spell spell) {
		var t = (RectTransform) transform;
		if (spell == null) {
			// Without an active spell the circle becomes a square of its height.
			t.sizeDelta = new Vector2 (t.sizeDelta.y, t.sizeDelta.y);
		}
		else {
			t.sizeDelta = new Vector2 (widthOnInit, t.sizeDelta.y);
		}
	}

	/// <summary>
	/// Turns the spell off and removes the whole circle; OnDestroy then drops the event
	/// subscriptions.
	/// </summary>
	public void DisableSpellForOneGame () {
		currentSpellBehaviour.TurnOff ();
		Destroy (gameObject);
	}

	void OnDestroy () {
		GameData.Instance.OnPassiveSpellChanged -= SpellChanged;
		GameData.Instance.OnActiveSpellChanged -= ActiveSpellChanged;
	}
}
