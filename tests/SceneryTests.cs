/*
 * Checks the scenery inside chunks and around the run: adjusters that pick or move chunk content
 * when it appears, moving saws and elevators, parallax and the following camera, bursting bricks,
 * fountains, sounds, the rising +1 and the menu's hopping toy. Each test lays out chunks with
 * PlaceNext or Ahead, runs engine time, and finds parts of the placed chunks by child name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
    [Fact]
    public void ChunkContentAdaptsWhenTheChunkAppears()
    {
        Zone();
        var coins = PlaceNext("Coins");
        var wide = PlaceNext("Wide");
        var spikes = PlaceNext("Double Spikes");
        Engine.Step();
        // Exactly one of the two coin rows is left, no DestroyerWithChance remains, and the
        // by-zone group keeps a single child.
        Assert.Single(new[] { "Low Coins", "High Coins" }, n => Child<Transform>(coins, n) != null);
        Assert.Empty(coins.GetComponentsInChildren<DestroyerWithChance>());
        Assert.Equal(1, coins.GetComponentInChildren<AppearanceByZone>().transform.childCount);
        // 2·atan2(z, w) is the orb's angle about z in radians; in degrees it must be a multiple of
        // 90, e.g. z = w = 0.7071 gives 90.
        var orb = Child<Transform>(coins, "Orb").localRotation;
        Assert.Equal(0, System.Math.Round(2 * System.Math.Atan2(orb.z, orb.w) / System.Math.PI * 180) % 90);

        // One ladder stays active and the LadderAdjuster is gone; the spikes adjuster likewise
        // puts the spikes at -5 and the coins at -15, then is gone.
        Assert.Single(new[] { "Upper Ladder", "Lower Ladder" }, n => Child<Transform>(wide, n).gameObject.activeSelf);
        Assert.Null(wide.GetComponent<LadderAdjuster>());
        Assert.Equal(-5, Child<Transform>(spikes, "Spikes").localPosition.y);
        Assert.Equal(-15, Child<Transform>(spikes, "Coins").localPosition.y);
        Assert.Null(spikes.GetComponent<DoubleSpikesAdjuster>());
    }

    [Fact]
    public void SawsElevatorsParallaxAndTheCameraMoveWithTheRun()
    {
        Zone();
        var saw = PlaceNext("Saw");
        var wide = PlaceNext("Wide");
        for (int i = 0; i < 5; i++)
            PlaceNext("Plain");
        var blade = saw.GetComponentInChildren<SawAnimation>();
        var moving = blade.GetComponent<SawDoubleController>().Saw;
        float sawX = moving.localPosition.x;
        var trees = Find<ParallaxBuilder>().transform.Cast<Transform>().ToArray();
        var treesX = trees.Select(t => t.localPosition.x).ToArray();
        Engine.Run(0.5f);
        // Half a second turns the blade's sprite and moves the double saw.
        Assert.NotEqual(0, blade.transform.GetChild(0).localRotation.z);
        Assert.NotEqual(sawX, moving.localPosition.x);

        var platform = wide.GetComponentInChildren<ElevatorController>().Platfrom;
        // The elevator platform waits at 0 until the hero passes x 66, then sinks below -1.
        Assert.Equal(0, platform.localPosition.y);
        RunUntil(() => Hero.transform.position.x > 66);
        Assert.True(platform.localPosition.y < -1);

        var rig = Find<HeroFollower>().transform;
        Assert.Equal(Hero.transform.position.x, rig.position.x, 0);
        // The scroller moves at a fifth of the camera's x, wrapped every 60: a camera at 70 gives
        // 14, so the scroller sits at -14.
        Assert.Equal(-Mathf.Repeat(rig.position.x * 0.2f, 60), Find<ParallaxScroller>().transform.localPosition.x, 2);
        Engine.Run(3);
        Assert.NotEqual(treesX, trees.Select(t => t.localPosition.x));

        // Off the hero's floor, below y 0, an elevator goes up and down on its own for good.
        var sunk = Object.Instantiate(wide, new Vector3(0, -20), Quaternion.identity).GetComponentInChildren<ElevatorController>().Platfrom;
        Engine.Step();
        var y = sunk.localPosition.y;
        Engine.Run(0.5f);
        Assert.NotEqual(y, sunk.localPosition.y);
    }

    [Fact]
    public void BricksBurstAndFadeFountainsLiftAndFallsAndStepsSound()
    {
        Zone();
        PlaceNext("Bricks");
        PlaceNext("Double Spikes");
        PlaceNext("Plain");
        var wall = Find<BrickExploder>();
        var brick = wall.Rigidbodies[2];
        var offset = brick.transform.position - wall.transform.position;
        // Bricks keep their offset until the explode sound starts; a step later the first flies
        // left and the third right, they fade by 1.1 s, and wall and bricks are destroyed by 1.5
        // s.
        RunUntil(() => wall.ExplodeSound.time > 0, 6);
        Assert.Equal(offset, brick.transform.position - wall.transform.position);
        Engine.Step();
        Assert.True(wall.Rigidbodies[0].velocity.x < 0 && brick.velocity.x > 0);
        Engine.Run(1.1f);
        Assert.True(wall.Renderers[0].color.a < 1);
        Engine.Run(0.4f);
        Assert.True(wall == null && brick == null);

        // The fountain pushes the hero up faster than 3 somewhere between x 50 and 56.
        RunUntil(() => Hero.GetComponent<Rigidbody2D>().velocity.y > 3, 3);
        Assert.InRange(Hero.transform.position.x, 50, 56);

        var steps = Hero.GetComponentInChildren<HeroStepSound>();
        // Each step plays one one-shot on the hero's audio source.
        steps.MakeStep();
        steps.MakeStep();
        Assert.Equal(2, steps.GetComponent<AudioSource>().OneShots);

        RunUntil(() => Hero.transform.position.x > 58);
        GameStateController.Instance.KillHero();
        // Killing the hero past x 58 makes a CollisionSound play within 2 s.
        RunUntil(() => Object.FindObjectOfType<CollisionSound>().Sound.time > 0, 2);
    }

    [Fact]
    public void PlusOnesRiseAndGoAfterASecondAndATapMakesTheToyHop()
    {
        Zone();
        Ahead("Coins", 1);
        Engine.Run(0.2f);
        var plusOne = Find<CoinPlusOneAnimation>();
        // The +1 rises more than 0.5 in 0.3 s while fading, and is destroyed 1.1 s after the
        // pickup.
        var y = plusOne.transform.position.y;
        Engine.Run(0.3f);
        Assert.True(plusOne.transform.position.y > y + 0.5f);
        Assert.True(plusOne.GetComponentInChildren<SpriteRenderer>().color.a < 0.8f);
        Engine.Run(0.6f);
        Assert.True(plusOne == null);

        Menu();
        var toy = Find<JumpOnTap>().GetComponent<Rigidbody2D>();
        Engine.Run(1);
        // In the menu a touch at the screen corner makes the JumpOnTap toy hop upward.
        Engine.Touch(Vector2.zero);
        Engine.Step();
        Assert.True(toy.velocity.y > 0.5f);
    }
}
