/*
 * Drops a meteor from a random point and detonates it. OnEnable resets the explosion flag and
 * places the meteor at x in [-4.3, 5.5] and y in [3.7, 8.5]. Update moves it down until it is 3
 * units below its start, then starts the explosion animation and sound once. Explosion adds a
 * trigger box as the hit area, and the animator's state-exit event deactivates the object.
 * OnDisable destroys that box, so a pooled meteor starts again without a collider.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Class MeteorScript.
/// Implements IPoolObject
/// </summary>
public class MeteorScript : MonoBehaviour, IPoolObject
{
    public int dmg;
    private float yPosStart, xPos;
    private Animator animator;
    private SpriteRenderer rend;
    /// <summary>
    /// This flag keeps the explosion trigger and sound from repeating on later frames.
    /// </summary>
    private bool exploded;
    private void OnLevelWasLoaded(int level)
    {
        if (level == 1) gameObject.SetActive(false);
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        animator.GetBehaviour<StateMachineEvent>().OnStateExited += (Animator a, AnimatorStateInfo si, int li) =>
        {
            gameObject.SetActive(false);
        };
    }

    private void OnEnable()
    {
        exploded = false;
        yPosStart = Random.Range(3.7f, 8.5f);
        xPos = Random.Range(-4.3f, 5.5f);
        transform.localPosition = new Vector3(xPos, yPosStart, 0);
        rend.sortingOrder = Mathf.RoundToInt(-transform.position.y / 4 * 100);
    }

    private void Update()
    {
        //fall down at a fixed speed until 3 units below the start, then trigger the explosion
        if (transform.position.y > yPosStart - 3)
        {
            // The meteor moves 0.15 units per frame, so a 3-unit drop takes about 20 frames.
            transform.position -= transform.up * 0.15f;
        }
        else if (!exploded)
        {
            exploded = true;
            animator.SetTrigger("explosion");
            MasterAudio.PlaySoundAndForget("wizard.ultimate.hits");
        }
    }

    private void Explosion()
    {
        // The added trigger box is 2.3 by 1.2 units and sits 0.2 below the centre.
        var coll = gameObject.AddComponent<BoxCollider2D>();
        coll.offset = new Vector2(0, -0.2f);
        coll.size = new Vector2(2.3f, 1.2f);
        coll.isTrigger = true;
    }

    private void OnDisable()
    {
        Destroy(GetComponent<BoxCollider2D>());
    }
}
