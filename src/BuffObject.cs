/*
 * Runs a falling buff pickup. Each frame it moves down at two units per second until its local y
 * drops to -1.8. It then starts a four-second timer that destroys it. A Player-tagged collider
 * touching it first plays the pickup sound and destroys it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class BuffObject : MonoBehaviour, IPoolObject
{
    public Buff Buff { get; set; }

    [SerializeField, SoundGroup]
    private string FlySound;
    [SoundGroup, SerializeField]
    private string PickUpSound;

    private bool live;

    private Coroutine _wait;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!(collision.CompareTag("Player")))
        {
            return;
        }
        MasterAudio.PlaySoundAndForget(PickUpSound);
        Destroy(gameObject);
    }

    IEnumerator Wait()
    {
        WaitForSeconds wait = new WaitForSeconds(4);
        yield return wait;
        // Guards the destroy in case the object is already gone when the delay ends.
        if (gameObject)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reacts only to the exact InProgress-to-Resume transition, cancelling the timer and removing
    /// the pickup.
    /// </summary>
    private void OnStateChange(GameState prev, GameState next)
    {
        if(prev != GameState.InProgress || next != GameState.Resume)
        {
            return;
        }
        StopAllCoroutines();
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        if (live)
        {
            MasterAudio.PlaySoundAndForget(FlySound);
        }
        if (transform.localPosition.y > -1.8f)
        {
            transform.position -= transform.up * Time.deltaTime * 2f;
        }
        else if(_wait == null) 
        { 
            // Keeping the handle means only one despawn timer is ever started.
            _wait = StartCoroutine(Wait());
            
        }
    }
}
