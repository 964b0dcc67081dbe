/*
 * Spawns enemies through a tentacle animation. On each Playing frame, once the tentacle animator's
 * current state has finished and no transition is running, Update prunes destroyed enemies and,
 * outside IntroMode, may roll a random spawn. SpawnEnemy hands the new enemy to the tentacle
 * detacher and fires a ground, middle or upper trigger chosen from the hero's floor.
 */
using System.Collections.Generic;

using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public Enemy[] EnemiesPrefabs;
    public bool IntroMode;

    private Animator tentacleAnimator;
    private TentacleEnemyDetacher tentacleEnemyDetacher;

    public readonly List<Enemy> SpawnedEnemies = new List<Enemy>();

    void Start()
    {
        tentacleAnimator = GetComponentInChildren<Animator>();
        tentacleEnemyDetacher = tentacleAnimator.GetComponent<TentacleEnemyDetacher>();
    }

    void Update()
    {
        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return;
        }

        if (tentacleAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 || tentacleAnimator.IsInTransition(0))
        {
            return;
        }

        SpawnedEnemies.RemoveAll(e => e == null);

        if (!IntroMode)
        {
            SpawnRandomEnemy();
        }
    }

    void SpawnRandomEnemy()
    {
        var cumulativeProbabilities = new float[EnemiesPrefabs.Length];
        for(int i = 0; i < cumulativeProbabilities.Length; i++)
        {
            // Each weight is curve value × frame time × crowding factor; e.g. at distance 0 with
            // no enemies alive, curve values 0.2 and 0.3 at 0.02 s give 0.004 and 0.006,
            // cumulative 0.004 and 0.01.
            cumulativeProbabilities[i] = EnemiesPrefabs[i].ProbabilityFromDistance.Evaluate(GameData.Instance.Distance) * Time.deltaTime * GetAlreadySpawnedCountMultiplier();

            if (i > 0)
            {
                cumulativeProbabilities[i] += cumulativeProbabilities[i - 1];
            }
        }

        // The draw spans at least 0 to 1, so a total under 1 is the chance of any spawn this frame
        // (1% in the example), and a draw past the last sum spawns nothing.
        var random = Random.Range(0, Mathf.Max(1, cumulativeProbabilities[cumulativeProbabilities.Length - 1]));
        for (int i = 0; i < cumulativeProbabilities.Length; i++)
        {
            if (random <= cumulativeProbabilities[i])
            {
                SpawnEnemy(EnemiesPrefabs[i]);
                break;
            }
        }
    }

    public void SpawnEnemy(Enemy enemy)
    {
        var instantiated = Instantiate(enemy);
        tentacleEnemyDetacher.AttachEnemy(instantiated);

        var floor = GameStateController.Instance.GetHeroFloorIndex();
        // The two rolls give: from floor 2, up 80%, middle 16% and ground 4%; from floor 1, ground
        // 36% and middle 64%.
        if (Random.value < 0.2)
        {
            if (floor == 1 || floor == 2)
            {
                floor--;
            }
        }
        if (Random.value < 0.2)
        {
            if (floor == 1)
            {
                floor--;
            }
        }

        switch(floor)
        {
            case 0:
                tentacleAnimator.SetTrigger("spawnGround");
                break;
            case 1:
                tentacleAnimator.SetTrigger("spawnMiddle");
                break;
            case 2:
                tentacleAnimator.SetTrigger("spawnUp");
                break;
        }

        SpawnedEnemies.Add(instantiated);
    }

    float GetAlreadySpawnedCountMultiplier()
    {
        float distance = GameData.Instance.Distance;

        // Fewer living enemies give a larger factor; at distance 500 it is 2, 0.7, about 0.39,
        // then 0.25. With three alive at distance 0 it is 0, and with four or more it stays 0 up
        // to distance 250.
        switch (SpawnedEnemies.Count)
        {
            case 0:
                return 1 + distance / 500;
            case 1:
                return 0.2f + distance / 1000;
            case 2:
                return 0.06f + distance / 1500;
            case 3:
                return 0 + distance / 2000;
            default:
                return distance > 250 ? distance / 2000 : 0;
        }
    }
}
