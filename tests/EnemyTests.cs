/*
 * Checks enemies, ghosts and bees in the woods through the GameTest helpers. Enemies come from the
 * EnemySpawner and move toward the hero, and killer trigger boxes made with Ahead destroy them and
 * count quest progress. The BeeSpawner flashes warnings before its bees fly across. Each test
 * loads the zone first and switches spawners on or off before stepping. It then reads positions,
 * counts and quest progress after set spans of simulated time.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Places the given number of "Plain" chunks one after another through PlaceNext, which turns
    /// the place animation off first.
    /// </summary>
    static void Ground(int chunks)
    {
        for (int i = 0; i < chunks; i++)
            PlaceNext("Plain");
    }

    [Fact]
    public void TheTentacleBringsEnemiesThatChaseKillTheHeroAndDieOnKillers()
    {
        Zone(true);
        // Zone(true) enables both spawners, so the bee spawner is turned off again and only
        // enemies appear.
        Find<BeeSpawner>().enabled = false;
        Quests(QuestType.KillMonster, QuestType.KillWithSpikes);
        var spawner = Find<EnemySpawner>();
        // Waits up to 5 simulated seconds for the first enemy, then stops the spawner so every
        // later enemy comes from an explicit SpawnEnemy call.
        RunUntil(() => spawner.SpawnedEnemies.Count > 0, 5);
        spawner.enabled = false;
        Assert.True(spawner.GetComponentInChildren<Animator>().GetBool("spawnGround"));
        var enemy = spawner.SpawnedEnemies[0];
        // One step after spawning, the enemy must be detached from any parent, enabled and
        // simulated by physics.
        Engine.Step();
        Assert.Null(enemy.transform.parent);
        Assert.True(enemy.enabled && enemy.GetComponent<Rigidbody2D>().simulated);
        float x = enemy.transform.position.x;
        Engine.Run(1);
        // One second of running must carry the enemy more than 4 units to the right, for example
        // from x 10 to past 14.
        Assert.True(enemy.transform.position.x > x + 4);

        // A 1 by 1 trigger on the Killers layer is built at the hero, moved onto the enemy, and
        // only then given a spikes Killer. 0.1 s later the enemy must be destroyed, which Unity's
        // == null reports, and both the monster quest and the spikes quest count one.
        var spikes = Ahead("Killers", 0);
        spikes.transform.position = enemy.transform.position;
        spikes.AddComponent<Killer>().Type = KillerType.Spikes;
        Engine.Run(0.1f);
        Assert.True(enemy == null);
        Assert.Equal(1, Progress(QuestType.KillMonster));
        Assert.Equal(1, Progress(QuestType.KillWithSpikes));

        // The new enemy is read at index 1, so the destroyed first enemy is expected to stay in
        // SpawnedEnemies. Placed 1.2 left of and 0.2 below the hero, it must end the game within
        // 0.1 s.
        spawner.SpawnEnemy(spawner.EnemiesPrefabs[0]);
        Engine.Step();
        spawner.SpawnedEnemies[1].transform.position = Hero.transform.position - new Vector3(1.2f, 0.2f);
        Engine.Run(0.1f);
        Assert.Equal(GameStateController.GameState.GameOver, State);
    }

    [Fact]
    public void EnemiesSpawnLessTheMoreAreAliveAndNotAtAllWithFourBefore250Meters()
    {
        Zone(true);
        Find<BeeSpawner>().enabled = false;
        Ground(8);
        var spawner = Find<EnemySpawner>();
        RunUntil(() => spawner.SpawnedEnemies.Count > 0, 5);
        // Tops the enemies up to four by hand. After 5 more seconds there must still be exactly
        // four, so no spawn may happen while four are alive.
        while (spawner.SpawnedEnemies.Count < 4)
            spawner.SpawnEnemy(spawner.EnemiesPrefabs[0]);
        Engine.Run(5);
        Assert.Equal(4, spawner.SpawnedEnemies.Count);
    }

    [Fact]
    public void GhostsFlyStraightAtTheHeroThroughTheGroundAndStopWhenTheGameIsOver()
    {
        Zone();
        Quests(QuestType.KillGhost);
        var spawner = Find<EnemySpawner>();
        // The prefab at index 2 is the one this test treats as the ghost.
        spawner.SpawnEnemy(spawner.EnemiesPrefabs[2]);
        Engine.Step();
        var ghost = spawner.SpawnedEnemies[0];
        // Starting 4 units left of and below the hero, the ghost must rise within 0.2 s rather
        // than stay under the ground, and it must keep an x scale of 1.
        ghost.transform.position = Hero.transform.position + new Vector3(-4, -4);
        Engine.Run(0.2f);
        Assert.True(ghost.transform.position.y > Hero.transform.position.y - 4);
        Assert.Equal(1, ghost.transform.localScale.x);
        // Once the game is over, the ghost's x must not change over half a second.
        RunUntil(() => State == GameStateController.GameState.GameOver, 6);
        var position = ghost.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(position.x, ghost.transform.position.x);

        // Moved 5 units above the hero, the ghost meets a Killer of default type placed at the
        // same offset, and the ghost quest counts the kill.
        ghost.transform.position = Hero.transform.position + new Vector3(0, 5);
        Ahead("Killers", 0, 5).AddComponent<Killer>();
        Engine.Run(0.1f);
        Assert.Equal(1, Progress(QuestType.KillGhost));
    }

    [Fact]
    public void BeeWarningsFlashOnTheSideThenBeesFlyAcross()
    {
        Zone();
        Ground(3);
        var bees = Find<BeeSpawner>();
        bees.enabled = true;
        // A curve with a single key evaluates to 1000 at every distance, so the spawn chance read
        // from it is the same wherever the hero is.
        bees.BeePrefab.ProbabilityFromDistance = new AnimationCurve(new Keyframe(0, 1000));
        Engine.Step();
        // One step later the warning panel must hold 1 to 4 icons, and the first icon's visibility
        // must flip within 0.3 s.
        int count = bees.BeeWarningPanel.childCount;
        Assert.InRange(count, 1, 4);
        var icon = bees.BeeWarningPanel.GetChild(0).gameObject;
        bool shown = icon.activeSelf;
        Engine.Run(0.3f);
        Assert.NotEqual(shown, icon.activeSelf);

        // Waits up to 4 simulated seconds for the swarm to spawn.
        RunUntil(() => bees.SpawnedBees.Count > 0, 4);
        // Bees flying right come from the left spawn point, the others from the right one.
        Assert.Contains(bees.SpawnedBees, b => b.transform.localScale.x > 0);
        Assert.All(bees.SpawnedBees, b => Assert.Equal((b.transform.localScale.x > 0 ? bees.LeftSpawnPoint : bees.RightSpawnPoint).position.x, b.transform.position.x));
        Engine.Step();
        // One step after spawning, the swarm size must match the number of warnings that were
        // shown. The warnings must be gone and the bee sound must have started.
        Assert.Equal(count, bees.SpawnedBees.Count);
        Assert.Equal(0, bees.BeeWarningPanel.childCount);
        Assert.True(bees.BeeSound.time > 0);
        var bee = bees.SpawnedBees[0];
        float x = bee.transform.position.x - Hero.transform.position.x;
        Engine.Run(0.5f);
        // With precision 0, both offsets are rounded to whole units before comparing. For example,
        // 2.1 and 2.4 both round to 2 and would fail, while 2.3 and 2.6 pass.
        Assert.NotEqual(x, bee.transform.position.x - Hero.transform.position.x, 0);
    }

    [Fact]
    public void MostSwarmsAreOneBeeAndNoneHasMoreThanFour()
    {
        Zone();
        var bees = Find<BeeSpawner>();
        // GetBeesCounts is private and is called by reflection, and its two values come back
        // written into the result array. A negative second value counts as 0. Over 1000 draws,
        // every swarm must total 1 to 4 bees, and 550 to 650 draws (55% to 65%) must be single
        // bees.
        var counts = typeof(BeeSpawner).GetMethod("GetBeesCounts", BindingFlags.NonPublic | BindingFlags.Instance);
        int single = 0;
        for (int i = 0; i < 1000; i++)
        {
            var result = new object[2];
            counts.Invoke(bees, result);
            int total = (int)result[0] + Math.Max(0, (int)result[1]);
            Assert.InRange(total, 1, 4);
            single += total == 1 ? 1 : 0;
        }
        Assert.InRange(single, 550, 650);
    }
}
