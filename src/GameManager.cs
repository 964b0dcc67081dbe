/*
 * Builds the level's track out of chunks laid end to end from nextChunkPosition. During play, once
 * the end of the track nears the screen, it offers up to three chunk choices in frames, and a tap
 * places the chosen one. During surfing it places the first available chunk automatically.
 * PlaceChunk is the one path that appends a chunk, clears the choices and logs analytics, whether
 * the chunk comes from a tap, a spell or surfing. Placement can animate with time frozen, and no
 * new choices are offered until it ends. Chunks are destroyed after they scroll fully off the left
 * edge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour {
    public Chunk[] AvailibleChunks;
	public List<Chunk> SpawnedChunks;
    public Chunk EndChunk;

	public Transform LeftFrame;
	public Transform LeftJoiner;
	public Transform CenterFrame;
	public Transform RightJoiner;
	public Transform RightFrame;

	public SpriteRenderer[] Runes;
	public SpriteRenderer[] BackSquares;
	public Sprite[] RuneVariants;

	public AudioSource PlaceChunkSound;

	public HeroControls Hero;

    public bool IntroMode;
    public bool PlaceAnimationDisabled;

	/// <summary>
	/// World width of one unit of a chunk's Width. Each placed chunk advances nextChunkPosition by
	/// chunkWidth * Width.
	/// </summary>
	private const float chunkWidth = 10f;

	/// <summary>
	/// World position where the next placed chunk goes. Only its x changes.
	/// </summary>
	private Vector2 nextChunkPosition = new Vector2(35f, 15f);
	private bool chunkChoicesShown = false, placeAnimationPlaying = false;
    /// <summary>
    /// Distance within the current level after which the end chunk may be offered. It is rerolled
    /// in Start and after each end chunk is shown.
    /// </summary>
    private int distanceToEndChunk = 175;
	
	void Start () {
        // The intro always animates placement. Elsewhere a saved setting can skip the animation.
        PlaceAnimationDisabled = !IntroMode && PlayerPrefs.GetInt("SkipPlaceAnimation", 0) > 0;
        distanceToEndChunk = Random.Range(130, 190);
        RepositionFrames ();
		HideChunkChoices ();
	}
	
	void Update () {
        if (!IntroMode)
        {
            if (GameStateController.Instance.CurrentState == GameStateController.GameState.Surfing)
            {
                // The trigger point is 5 units left of where the next chunk starts. Once that
                // point is on screen (viewport x below 1), a chunk is added.
                float newChunkScreenPositionX = nextChunkPosition.x - 5f;
                float newChunkViewportPositionX = Camera.main.WorldToViewportPoint(new Vector3(newChunkScreenPositionX, 0, 0)).x;

                if (newChunkViewportPositionX < 1f)
                {
                    // Surfing always places the first available chunk, with no choice and no
                    // sound.
                    PlaceChunk(Instantiate(AvailibleChunks[0]));
                }
                return;
            }
            else
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    // Touches over UI elements are ignored, so pressing a button does not also
                    // place a chunk; the UI knows a touch by its finger id, not its index.
                    if (Input.GetTouch(i).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                    {
                        OnTap(Camera.main.ScreenToViewportPoint(Input.GetTouch(i).position));
                    }
                }

                // Choices are shown once per placement, and not while a placement animation has
                // time frozen.
                if (!chunkChoicesShown && !placeAnimationPlaying)
                {
                    float newChunkScreenPositionX = nextChunkPosition.x - 5f;
                    float newChunkViewportPositionX = Camera.main.WorldToViewportPoint(new Vector3(newChunkScreenPositionX, 0, 0)).x;

                    if (newChunkViewportPositionX < 1f)
                    {
                        ShowChunkChoices();
                    }                    
                }
            }
		}

		if (SpawnedChunks.Count > 0) {
			// Right edge of the oldest chunk. Once it passes the left screen edge that chunk is
			// destroyed, and only one chunk is removed per frame.
			float deletionPointScreenPositionX = SpawnedChunks [0].transform.localPosition.x + chunkWidth * SpawnedChunks [0].Width;
			float deletionPointViewportPositionX = Camera.main.WorldToViewportPoint (new Vector3 (deletionPointScreenPositionX, 0, 0)).x;

			if (deletionPointViewportPositionX < 0f) {
				Destroy (SpawnedChunks [0].gameObject);
				SpawnedChunks.RemoveAt (0);
			}
		}
	}

	void OnTap (Vector3 mouse) {
		// Taps above 0.55 of the viewport height are not treated as choices.
		if (mouse.y > 0.55f)
			return;

		Chunk chunkToPlace;
		// The screen is split into thirds. A two-wide chunk sits in the left or centre frame and
		// spans the frame to its right, so a tap there falls back leftward and selects it.
		if (mouse.x < 0.333333f) {
			chunkToPlace = LeftFrame.GetComponentInChildren<Chunk> ();
		} else if (mouse.x < 0.666667f) {
			chunkToPlace = CenterFrame.GetComponentInChildren<Chunk> () ?? LeftFrame.GetComponentInChildren<Chunk> ();
		} else {
			chunkToPlace = RightFrame.GetComponentInChildren<Chunk> () ?? CenterFrame.GetComponentInChildren<Chunk> () ?? LeftFrame.GetComponentInChildren<Chunk> ();
		}

		if (chunkToPlace == null)
			return;
		
		PlaceChunk (chunkToPlace);
		PlaceChunkSound.Play ();
	}

	public bool PlaceChunkFromSpell(Chunk chunk)
    {
		// Spells can place a chunk only while choices are on screen. The false return tells the
		// caller nothing was placed.
		if (!chunkChoicesShown)
			return false;

		Chunk spellChunk = Instantiate (chunk);
		// Starts small at the top-right corner so the placement animation flies it into place. If
		// animation is off, PlaceChunk resets its position and scale.
		spellChunk.transform.localScale = Vector3.one * 0.2f;
		spellChunk.transform.localPosition = Camera.main.ViewportToWorldPoint (new Vector3 (0.95f, 0.95f));
		PlaceChunk (spellChunk);

		PlaceChunkSound.Play();
		return true;
	}

	public void PlaceChunk (Chunk chunk) {
        // With animation off, or while surfing, the chunk is detached and snapped into place at
        // full scale. Otherwise the coroutine moves it.
        if (PlaceAnimationDisabled || GameStateController.Instance.CurrentState == GameStateController.GameState.Surfing)
        {
            chunk.transform.SetParent(null, false);
            chunk.transform.position = nextChunkPosition;
            chunk.transform.localScale = Vector3.one;
        }
        else
        {
		    StartCoroutine (PlaceChunkCoroutine (chunk.transform, nextChunkPosition));
        }
        // Advances at once, before any animation finishes.
        nextChunkPosition.x += chunkWidth * chunk.Width;
		SpawnedChunks.Add (chunk);
		HideChunkChoices ();

        string chunkName = chunk.name;
        // Instantiated objects carry a (Clone) suffix. Stripping it logs the prefab name, as
        // chunkShown does.
        if (chunkName.EndsWith("(Clone)"))
        {
            chunkName = chunkName.Substring(0, chunkName.Length - "(Clone)".Length);
        }
        Analytics.CustomEvent("chunkPlaced", new Dictionary<string, object>
        {
            { "chunk", chunkName},
            { "distance", GameData.Instance.Distance}
        });
	}

	private IEnumerator PlaceChunkCoroutine (Transform chunkTransform, Vector3 targetPosition) {
        // Time is frozen, so the move runs on unscaled time over about 0.27 seconds. The game
        // resumes at timeScale 1 when it ends.
        Time.timeScale = 0;
        placeAnimationPlaying = true;
		// Detaches while keeping world position, so the flight starts where the chunk appeared.
		// This runs before the first yield, so the chunk has already left its frame when
		// PlaceChunk calls HideChunkChoices.
		chunkTransform.SetParent (null, true);

		Vector3 startPosition = chunkTransform.localPosition;
		for (float progress = 0f; progress < 1f; progress += Time.unscaledDeltaTime / 0.27f) {
			// Ease in and out: quadratic up to the midpoint and mirrored after it. Progress 0.25
			// gives t = 0.125, and 0.75 gives 0.875.
			float t = (progress < 0.5f ? progress * progress * 2f : 1 - 2 * (1 - progress) * (1 - progress));

			chunkTransform.localPosition = Vector3.LerpUnclamped (startPosition, targetPosition, t);
			chunkTransform.localScale = Vector3.LerpUnclamped (Vector3.one * 0.7f, Vector3.one, t);
			yield return null;
		}
		// The loop ends with progress at or past 1, so the final position and scale are set
		// exactly here.
		chunkTransform.localPosition = targetPosition;
		chunkTransform.localScale = Vector3.one;

        Time.timeScale = 1f;
        placeAnimationPlaying = false;
    }

    private void ShowChunkChoices () {
		// Horizontal shift that moves a two-wide chunk across its own frame and the next one,
		// while the matching joiner is shown.
		float frameXOffset = RightFrame.position.x - CenterFrame.position.x - RightFrame.lossyScale.x * 2 * 7.142857f;

		// Frames fill left to right, each limited to the room still free. A one-wide left chunk
		// leaves up to 2 for the centre, a two-wide chunk takes the next frame too, and a
		// three-wide left chunk fills the row alone.
		Chunk leftChunk = SpawnChunkChoice(LeftFrame, 3);
		if (leftChunk.Width == 1) {

			Chunk centerChunk = SpawnChunkChoice (CenterFrame, 2);
			if (centerChunk.Width == 1) {

				SpawnChunkChoice (RightFrame, 1);

			} else {

				RightJoiner.gameObject.SetActive (true);
				centerChunk.transform.Translate (frameXOffset, 0, 0);

			}

		} else if (leftChunk.Width == 2) {

			LeftJoiner.gameObject.SetActive (true);
			SpawnChunkChoice (RightFrame, 1);
			leftChunk.transform.Translate (frameXOffset, 0, 0);

		}

		foreach (SpriteRenderer square in BackSquares) {
			square.enabled = true;
		}

		chunkChoicesShown = true;
	}

	private void HideChunkChoices () {
		// Destroys any choice still parented to a frame. A chunk that was just placed has already
		// been detached, so it survives.
		Chunk chunkChoice = LeftFrame.GetComponentInChildren<Chunk> ();
		if (chunkChoice != null) {
			Destroy (chunkChoice.gameObject);
		}

		chunkChoice = CenterFrame.GetComponentInChildren<Chunk> ();
		if (chunkChoice != null) {
			Destroy (chunkChoice.gameObject);
		}

		chunkChoice = RightFrame.GetComponentInChildren<Chunk> ();
		if (chunkChoice != null) {
			Destroy (chunkChoice.gameObject);
		}

		LeftJoiner.gameObject.SetActive (false);
		RightJoiner.gameObject.SetActive (false);

		// Each time the choices are cleared, the runes get a new random sprite and random flips.
		foreach (SpriteRenderer rune in Runes) {
			rune.sprite = RuneVariants [Random.Range (0, RuneVariants.Length)];
			rune.flipX = Random.value > 0.5f;
			rune.flipY = Random.value > 0.5f;
		}

		foreach (SpriteRenderer square in BackSquares) {
			square.enabled = false;
		}

		chunkChoicesShown = false;
	}

    private Chunk SpawnChunkChoice(Transform frame, int maxWidth)
    {
        Chunk prefab;
        // The end chunk can replace a choice only past distanceToEndChunk within this level, only
        // when it fits the frame, and then with a 5% chance. Once it is shown, the threshold moves
        // 100 to 149 further on.
        if (GameData.Instance.Distance - GameData.Instance.DistanceFromPastLevels > distanceToEndChunk
            && EndChunk != null
            && maxWidth >= EndChunk.Width
            && Random.value < 0.05)
        {
            prefab = EndChunk;
            distanceToEndChunk = GameData.Instance.Distance - GameData.Instance.DistanceFromPastLevels + Random.Range(100, 150);
        }
        else
        {
            // Rerolls until a chunk fits, so at least one chunk no wider than maxWidth must have a
            // nonzero weight at this distance.
            do
            {
                prefab = GetRandomChunkPrefab();
            } while (prefab.Width > maxWidth);
        }

        Analytics.CustomEvent("chunkShown", new Dictionary<string, object>
        {
            { "chunk", prefab.name},
            { "distance", GameData.Instance.Distance}
        });

        var chunk = Instantiate(prefab, frame);
        chunk.transform.localPosition = Vector3.zero;
		return chunk;
	}

	private Chunk GetRandomChunkPrefab () {
		// Builds running totals of each chunk's weight at the current distance and picks the first
		// chunk whose total reaches a uniform roll. Weights 1 and 3 give totals 1 and 4, so the
		// second chunk is picked with chance 3/4.
		float[] probabilitySum = new float[AvailibleChunks.Length];
		for (int i = 0; i < probabilitySum.Length; i++) {
            probabilitySum[i] = AvailibleChunks[i].ProbabilityFromDistance.Evaluate(GameData.Instance.Distance);
            if (i > 0) {
                probabilitySum[i] += probabilitySum[i-1];
            }
        }

        float rand = Random.Range(0f, probabilitySum[probabilitySum.Length-1]);
        for (int i = 0; i < probabilitySum.Length; i++) {
            if (rand <= probabilitySum[i])
            {
                return AvailibleChunks[i];
            }
        }

        Debug.LogError("Random chunk selection failure");
        return null;
    }

	private void RepositionFrames () {
		Vector2 newPosition = new Vector2 ();

		newPosition.x = 0f;
		newPosition.y = -Camera.main.orthographicSize / 2f;
		CenterFrame.transform.localPosition = newPosition;

		// Side frames sit two thirds of the half-width from the centre, and the joiners sit
		// halfway between. For example, aspect 1.5 and size 10 give frames at x = ±10 and joiners
		// at ±5, all at y = -5.
		newPosition.x = (Camera.main.aspect * Camera.main.orthographicSize) * 2f / 3f;
		RightFrame.transform.localPosition = newPosition;

		newPosition.x = -newPosition.x;
		LeftFrame.transform.localPosition = newPosition;

		newPosition.x = newPosition.x / 2f;
		LeftJoiner.transform.localPosition = newPosition;

		newPosition.x = -newPosition.x;
		RightJoiner.transform.localPosition = newPosition;
	}

}
