/*
 * Runs the button for the equipped active spell: it follows GameData's active spell, shows its
 * icon, and keeps one instantiated SpellBehaviour wired to the hero, manager and spawner.
 * Continuous spells stay on while the button is held and fill a charge that Update caps at the
 * spell's Cooldown. Other spells fire on click and then wait until Update drains the cooldown to
 * zero. CooldownImage shows cooldown divided by Cooldown.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ActiveSpellButton : MonoBehaviour
{
    public bool PreviewMode;
    public HeroControls Hero;
    public GameManager Manager;
    public EnemySpawner Spawner;

    public Image SpellTypeImage;
    public Image CooldownImage;

    private bool spellTurnedOn = false;
    private SpellBehaviour currentSpellBehaviour = null;
    private Spell spell;

    /// <summary>
    /// Both spell kinds share this value: one-shot spells wait for it to reach zero, and continuous
    /// ones fill it while on and let it drain while off.
    /// </summary>
    float cooldown = 2;

    void Start()
    {
        SpellChanged(GameData.Instance.ActiveSpell);
        GameData.Instance.OnActiveSpellChanged += SpellChanged;

        // This runs after SpellChanged has set 0.5, so the first one-shot use waits for Update to
        // count down from 7.5 seconds.
        cooldown = 0.5f + 7;
    }

    public void SpellChanged(Spell spell)
    {
        this.spell = spell;

        if (spell == null) // no active spell equipped - show nothing
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        SpellTypeImage.sprite = spell.Icon;

        // Preview buttons only show the icon; they get no behaviour instance and no cooldown
        // reset.
        if(PreviewMode)
        {
            return;
        }

        cooldown = 0.5f;

        if (currentSpellBehaviour != null) // if another spell was turned on, turn it off
        {
            if(spellTurnedOn)
            {
                currentSpellBehaviour.TurnOff();
                spellTurnedOn = false;
            }
            Destroy(currentSpellBehaviour.gameObject);
        }

        // Each button holds one behaviour instance, parented to it; the previous one is destroyed
        // above, so instances do not pile up.
        currentSpellBehaviour = Instantiate(spell.Behaviour, transform);

        currentSpellBehaviour.Hero = Hero;
        currentSpellBehaviour.Manager = Manager;
        currentSpellBehaviour.Spawner = Spawner;
    }

    public void OnPress()
    {
        if(spell.Continious == false)
        {
            return;
        }

        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return;
        }

        // On this hold-to-use path the cooldown is not checked; Update turns the spell off once
        // the charge fills.
        TurnSpellOn();

        Analytics.CustomEvent("spellUsed", new Dictionary<string, object>
        {
            { "spell", GameData.Instance.ActiveSpell.SpellType.ToString() },
        });
    }

    public void OnRelease()
    {
        if(spell.Continious == false)
        {
            return;
        }

        if(spellTurnedOn == false)
        {
            return;
        }

        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return;
        }

        TurnSpellOff();
    }

    public void OnClick()
    {
        if (spell.Continious == true)
        {
            return;
        }

        if (cooldown > 0)
        {
            return;
        }

        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return;
        }

        // TurnOn reports whether the spell actually fired, and only then is the cooldown restarted
        // and the use logged.
        var turnedOn = currentSpellBehaviour.TurnOn();
        if(turnedOn)
        {
            cooldown = GameData.Instance.ActiveSpell.Cooldown;

            Analytics.CustomEvent("spellUsed", new Dictionary<string, object>
            {
                { "spell", GameData.Instance.ActiveSpell.SpellType.ToString() },
            });
        }
    }

    void OnDestroy()
    {
        GameData.Instance.OnActiveSpellChanged -= SpellChanged;
    }

    void TurnSpellOn()
    {
        currentSpellBehaviour.TurnOn();
        spellTurnedOn = true;
    }

    void TurnSpellOff()
    {
        currentSpellBehaviour.TurnOff();
        spellTurnedOn = false;
    }

    private void Update()
    {
        if(spellTurnedOn)
        {
            // The charge rises at Cooldown/1.5 per second, so from zero a full bar takes 1.5 s
            // whatever the Cooldown; e.g. a Cooldown of 6 grows by 4 per second.
            cooldown += Time.deltaTime * spell.Cooldown / 1.5f;
            CooldownImage.fillAmount = cooldown / spell.Cooldown;

            if (cooldown >= spell.Cooldown)
            {
                TurnSpellOff();
                cooldown = spell.Cooldown;
            }
        }
        else if(cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            CooldownImage.fillAmount = cooldown / spell.Cooldown;
        }
    }
}
