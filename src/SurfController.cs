/*
 * Once the game first reaches Playing, spends one stored surf if any, turns on the hero's surfing
 * animation and tells the state controller; each physics step then pins the hero's horizontal
 * speed until this level's distance reaches SurfDistance. The levelStarted flag limits this check
 * to one per component lifetime.
 */
using UnityEngine;

/// <summary>
/// Uses a bought surf when a level starts: the hero is carried over the first meters of the level
/// while GameManager lays the chunks.
/// </summary>
public class SurfController : MonoBehaviour
{
    public const int SurfDistance = 75;

    public HeroControls Hero;
    public float Speed = 12f;

    private bool levelStarted;
    private bool surfing;
    private Rigidbody2D heroRigidbody;

    private void Start()
    {
        heroRigidbody = Hero.GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        var state = GameStateController.Instance;
        if (!levelStarted && state.CurrentState == GameStateController.GameState.Playing)
        {
            levelStarted = true;
            if (GameData.Instance.Surfings > 0)
            {
                GameData.Instance.Surfings--;
                surfing = true;
                Hero.GetComponentInChildren<Animator>().SetBool("surfing", true);
                state.StartSurfing();
            }
        }

        // Distance minus DistanceFromPastLevels is this level's distance alone: 230 - 160 = 70
        // keeps surfing, while 235 - 160 = 75 ends it.
        if (surfing && GameData.Instance.Distance - GameData.Instance.DistanceFromPastLevels >= SurfDistance)
        {
            surfing = false;
            Hero.GetComponentInChildren<Animator>().SetBool("surfing", false);
            state.StopSurfing();
        }
    }

    private void FixedUpdate()
    {
        if (surfing)
        {
            // Only x is forced; y stays, so gravity still acts.
            heroRigidbody.velocity = new Vector2(Speed, heroRigidbody.velocity.y);
        }
    }
}
