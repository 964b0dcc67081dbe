/*
 * Spawns groups of bees from the screen edges in a three-state cycle. While Idle, Update rolls a
 * per-frame chance from the bee prefab's distance curve. A hit picks bee counts per side and
 * starts a coroutine that flashes warning icons, then spawns one bee per icon at that icon's
 * height and switches to BeesFlying. Update returns to Idle once every spawned bee is destroyed,
 * and does nothing outside the Playing state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BeeSpawner : MonoBehaviour
{
    private enum State
    {
        Idle,
        WarningsFlashing,
        BeesFlying
    }

    private State state;

    public Enemy BeePrefab;
    public Transform LeftSpawnPoint;
    public Transform RightSpawnPoint;

    public RectTransform BeeWarningPanel;
    public RectTransform BeeWarningIcon;

    public AudioSource BeeSound;
    public readonly List<Enemy> SpawnedBees = new List<Enemy>();

    void Update()
    {
        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return;
        }

        switch(state)
        {
            case State.WarningsFlashing:
                break;
            case State.BeesFlying:
                // Destroyed bees compare equal to null, so Idle resumes on the frame after the
                // list empties.
                if (SpawnedBees.Count == 0)
                {
                    state = State.Idle;
                }
                else
                {
                    SpawnedBees.RemoveAll(bee => bee == null);
                }
                break;
            case State.Idle:
                var probability = BeePrefab.ProbabilityFromDistance.Evaluate(GameData.Instance.Distance);
                // Scaling by deltaTime turns the curve value into roughly a rate per second: 0.5
                // gives about 0.008 per frame at 60 fps.
                if (Random.value < probability * Time.deltaTime)
                {
                    state = State.WarningsFlashing;

                    int countLeft, countRight;
                    GetBeesCounts(out countLeft, out countRight);

                    StartCoroutine(FlashWarningAndSpawnCoroutine(countLeft, countRight));
                }
                break;
        }
    }

    void GetBeesCounts(out int countLeft, out int countRight)
    {
        var random = Random.value;
        // The split is 60% one bee, 30% two or three bees on one side (Range's int upper bound is
        // exclusive), and 10% both sides; the stereo pan follows the side.
        if (random < 0.6f)
        {
            if (Random.value > 0.5f)
            {
                countLeft = 1;
                countRight = 0;
                BeeSound.panStereo = -0.5f;
            }
            else
            {
                countLeft = 0;
                countRight = 1;
                BeeSound.panStereo = 0.5f;
            }
        }
        else if (random < 0.9f)
        {
            if (Random.value > 0.5f)
            {
                countLeft = Random.Range(2, 4);
                countRight = 0;
                BeeSound.panStereo = -0.5f;
            }
            else
            {
                countLeft = 0;
                countRight = Random.Range(2, 4);
                BeeSound.panStereo = 0.5f;
            }
        }
        else
        {
            // The total is the second draw, 2 to 4, and countRight can go negative; e.g. a left
            // count of 3 and a draw of 2 give right -1, so two bees spawn, both on the left.
            countLeft = Random.Range(2, 4);
            countRight = Random.Range(2, 5) - countLeft;
            BeeSound.panStereo = 0;
        }
    }

    IEnumerator FlashWarningAndSpawnCoroutine(int countLeft, int countRight)
    {
        var icons = new RectTransform[countLeft + countRight];
        for (int i = 0; i < countLeft + countRight; i++)
        {
            // The height is a whole value from 2 to 29, placed at height/30 of the panel; the
            // spawn loop multiplies it back, so that value becomes the bee's world y.
            int spawnheight = Random.Range(2, 28);

            icons[i] = Instantiate(BeeWarningIcon, BeeWarningPanel.transform);
            icons[i].anchoredPosition = new Vector2(icons[i].anchoredPosition.x, spawnheight / 30.0f * BeeWarningPanel.rect.height);

            if(i >= countLeft)
            {
                icons[i].anchorMax = new Vector2(1, 0);
                icons[i].anchorMin = new Vector2(1, 0);
                icons[i].anchoredPosition = new Vector2(-icons[i].anchoredPosition.x, icons[i].anchoredPosition.y);
                icons[i].localScale = new Vector3(-1, 1, 1);
            }
        }

        // Twenty toggles leave each icon as visible as it started; the gaps shrink from 0.29 s to
        // 0.005 s, about 2.95 s of scaled time in all.
        for(int i = 0; i < 20; i++)
        {
            foreach(var icon in icons)
            {
                icon.gameObject.SetActive(!icon.gameObject.activeSelf);
            }

            yield return new WaitForSeconds(0.29f - 0.015f * i);
        }

        state = State.BeesFlying;

        BeeSound.Play();

        for (int i = 0; i < countLeft + countRight; i++)
        {
            var spawnPoint = i < countLeft ? LeftSpawnPoint : RightSpawnPoint;
            var bee = Instantiate(BeePrefab, spawnPoint);
            bee.transform.position = new Vector3(spawnPoint.position.x, icons[i].anchoredPosition.y * 30 / BeeWarningPanel.rect.height);

            if (i >= countLeft)
            {
                bee.transform.localScale = new Vector3(-1, 1, 1);
            }

            SpawnedBees.Add(bee);
            Destroy(icons[i].gameObject);
        }
    }
}
