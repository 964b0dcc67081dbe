using UnityEngine;

/// <summary>
/// Holds a new enemy in the tentacle's hand while the spawn animation plays, then lets it go.
/// </summary>
public class TentacleEnemyDetacher : MonoBehaviour
{
    public Transform Hand;

    private Animator animator;
    private Enemy heldEnemy;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void AttachEnemy(Enemy enemy)
    {
        heldEnemy = enemy;
        enemy.enabled = false;
        enemy.GetComponent<Rigidbody2D>().simulated = false;
        enemy.transform.SetParent(Hand, false);
        enemy.transform.localPosition = Vector3.zero;
    }

    private void Update()
    {
        // The same test EnemySpawner makes before the next spawn.
        if (heldEnemy == null || animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 || animator.IsInTransition(0))
        {
            return;
        }

        heldEnemy.transform.SetParent(null, true);
        heldEnemy.enabled = true;
        heldEnemy.GetComponent<Rigidbody2D>().simulated = true;
        heldEnemy = null;
    }
}
