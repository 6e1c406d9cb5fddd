/*
 * After OnSpawned, waits DespawnTime seconds of scaled time, then passes this transform to
 * StageManager.Instance.SetDespawnBall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDespawn : MonoBehaviour
{
    public float DespawnTime;

    void OnSpawned()
    {
        StartCoroutine(delayDespawn());
    }

	IEnumerator delayDespawn()
	{
        yield return new WaitForSeconds(DespawnTime);
        StageManager.Instance.SetDespawnBall(transform);
	}

}
