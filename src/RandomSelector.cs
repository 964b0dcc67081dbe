/*
 * Keeps one of the listed objects, chosen at random with weights read from each element's curve at
 * the current distance. It destroys the rest, then removes itself.
 */
using UnityEngine;

public class RandomSelector : MonoBehaviour
{

    [System.Serializable]
    public class SelectFromElement
    {
        public GameObject Object;
        /// <summary>
        /// The default weight is a flat 0.5 from distance 0 to 500.
        /// </summary>
        public AnimationCurve ProbabilityFromDistance = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(500, 0.5f));
    }
    
    public SelectFromElement[] SelectFrom;

	void Start () 
    {
        float[] probabilities = new float[SelectFrom.Length];
        for (int i = 0; i < probabilities.Length; i++)
        {
            probabilities[i] = SelectFrom[i].ProbabilityFromDistance.Evaluate(GameData.Instance.Distance);

            if (i > 0) probabilities[i] += probabilities[i - 1];
        }
        float randomValue = Random.Range (0, probabilities[probabilities.Length - 1]);
        for (int i = 0; i < probabilities.Length; i++)
        {
            if (randomValue <= probabilities[i])
            {
                // Index i survives only when the roll falls after the previous total and at or
                // below its own. Weights 0.5, 0.5, 1 give totals 0.5, 1, 2, so a roll of 1.3 keeps
                // index 2 and destroys indexes 0 and 1.
                if (i == 0 || randomValue > probabilities[i - 1])
                {
                    continue;
                }
            }
            Destroy(SelectFrom[i].Object);
        }

        // Destroys only this component, and the chosen object stays.
        Destroy(this);
	}
}
