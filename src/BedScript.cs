/*
 * On each enable, starts a coroutine that waits a random 10 to 30 seconds and then fires the
 * animator's "bugs" trigger once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BedScript : MonoBehaviour {

    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        StartCoroutine(BugsRise());
    }

    IEnumerator BugsRise()
    {
        float time = Random.Range(10f, 30f);
        yield return new WaitForSeconds(time);
        anim.SetTrigger("bugs");
    }
}
