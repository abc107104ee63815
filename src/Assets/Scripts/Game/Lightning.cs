/*
 * Destroys its own GameObject appearanceTime seconds after it starts (0.35 by default), so each
 * spawned bolt shows only briefly.
 */
using System.Collections;
using UnityEngine;

public class Lightning : MonoBehaviour
{
    [SerializeField] private float appearanceTime = 0.35f;

    private void Start()
    {
        StartCoroutine(destroy());
    }

    private IEnumerator destroy()
    {
        yield return new WaitForSeconds(appearanceTime);
        Destroy(gameObject);
    }
}
