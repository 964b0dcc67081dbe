/*
 * Handles shared enemy behaviour: it pauses and resumes whichever Ghost, Monster or Ninja movement
 * component is attached, removes the enemy once it drifts off screen, and kills the hero on touch
 * unless the hero is invincible. A Killers-layer trigger calls Die and credits quests by enemy
 * kind and killer type, plus Google Play achievements when that manager exists. Both spawners
 * weight spawns with ProbabilityFromDistance.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public GameObject SpawnAfterDeath;

    public int CoinsForKilling;

    public Transform KillPlayerCheck;
    private LayerMask killersFilter;
    private LayerMask playerFilter;

    /// <summary>
    /// The default keys are 0.2 at distance 0 and 0.5 at distance 500; spawners multiply the value
    /// by frame time.
    /// </summary>
    public AnimationCurve ProbabilityFromDistance = new AnimationCurve(
        new Keyframe(0, 0.2f), 
        new Keyframe(500, 0.5f));

    void Start()
    {
        killersFilter = LayerMask.GetMask("Killers");
        playerFilter = LayerMask.GetMask("Player");
    }

    void OnEnable()
    {
        OnEnabledChanged(true);
    }

    void OnDisable()
    {
        OnEnabledChanged(false);
    }

    /// <summary>
    /// This runs from OnEnable and OnDisable, so disabling or destroying the enemy also stops its
    /// movement component.
    /// </summary>
    void OnEnabledChanged(bool behaviourEnabled)
    {
        var ghostBehaviour = GetComponent<GhostControls>();
        if (ghostBehaviour != null)
        {
            ghostBehaviour.enabled = behaviourEnabled;
        }

        var monsterBehaviour = GetComponent<MonsterControls>();
        if (monsterBehaviour != null)
        {
            monsterBehaviour.enabled = behaviourEnabled;
        }

        var ninjaBehaviour = GetComponent<NinjaControls>();
        if (ninjaBehaviour != null)
        {
            ninjaBehaviour.enabled = behaviourEnabled;
        }
    }

    void FixedUpdate()
    {
        float viewportX = Camera.main.WorldToViewportPoint(transform.position).x;
        // The limit is 20% of the view width beyond either edge; Destroy is deferred, so the touch
        // check below still runs on this step.
        if (viewportX < -0.2f || viewportX > 1.2f)
        {
            Destroy(gameObject);
        }

        // Contact is tested with a 0.1-radius circle at KillPlayerCheck against the Player layer,
        // not with the enemy's own collider.
        var hitCollider = Physics2D.OverlapCircle(KillPlayerCheck.position, 0.1f, playerFilter);
        if (hitCollider != null)
        {
            if (GameStateController.Instance.Hero.InvincibleTimer <= 0)
            {
                GameStateController.Instance.KillHero();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (Utils.Check(killersFilter, other.gameObject.layer))
        {
            Die();

            // Every kill counts toward KillMonster, whatever the enemy kind, on top of the
            // killer-specific and kind-specific quests.
            QuestManager.Instance.IncreaseProgress(QuestType.KillMonster, 1);

            var killer = other.GetComponent<Killer>();
            if (killer != null)
            {
                IncreaseQuestProgress(killer.Type);
            }

            if(GetComponent<GhostControls>() != null)
            {
                QuestManager.Instance.IncreaseProgress(QuestType.KillGhost, 1);
            }
            else if (GetComponent<NinjaControls>() != null)
            {
                QuestManager.Instance.IncreaseProgress(QuestType.KillNinja, 1);
            }

            if (GooglePlayGamesManager.Instance != null)
            {
                // Monster is checked first, so an object with several movement components counts
                // only toward the first match.
                if (GetComponent<MonsterControls>() != null)
                {
                    GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Kill300Monsters, 1);
                }
                else if (GetComponent<GhostControls>() != null)
                {
                    GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Kill150Ghosts, 1);
                }
                else if (GetComponent<NinjaControls>() != null)
                {
                    GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Kill30Ninjas, 1);
                }
            }
        }
    }

    static void IncreaseQuestProgress(KillerType killerType)
    {
        switch (killerType)
        {
            case KillerType.Spikes:
                QuestManager.Instance.IncreaseProgress(QuestType.KillWithSpikes, 1);
                break;
            case KillerType.PlayerJumpingOnTop:
                QuestManager.Instance.IncreaseProgress(QuestType.KillWithJumpOnTop, 1);
                break;
            case KillerType.Hammer:
                QuestManager.Instance.IncreaseProgress(QuestType.KillWithHammer, 1);
                break;
            case KillerType.Saw:
                QuestManager.Instance.IncreaseProgress(QuestType.KillWithSaw, 1);
                break;
        }
    }

    public void Die()
    {
        // Destroy takes effect after this frame, so the lines below can still read this enemy's
        // position.
        Destroy(gameObject);

        if (SpawnAfterDeath != null)
        {
            Instantiate(SpawnAfterDeath, transform.position, Quaternion.identity);
        }

        // With the EnemyMoney passive, each kill pays CoinsForKilling, plays the hero's coin sound
        // and shows the +1 effect.
        if (GameData.Instance.PassiveSpell != null && GameData.Instance.PassiveSpell.SpellType == SpellType.EnemyMoney)
        {
            GameData.Instance.Coins += CoinsForKilling;

            var hero = GameStateController.Instance.Hero;
            hero.CoinCollectSound.Play();
            Instantiate(hero.CoinPlusOnePrefab, transform.position, Quaternion.identity);
        }
    }
}
