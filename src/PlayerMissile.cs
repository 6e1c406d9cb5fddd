/*
 * Flies a spawned missile straight up by a fixed step each physics tick; the step is worked out
 * once in Awake from that frame's delta time. The missile is handed to the stage manager's despawn
 * call when play stops or it passes y 25.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerMissile : MonoBehaviour
{
    private Transform myTransform;
    private Vector3 spd;

    void Awake()
    {
        spd = Vector3.up*Enums.PLAYER_MISSILE_SPEED*Time.deltaTime;
    }

    void OnSpawned()
    {
        if( myTransform == null )
        {
            myTransform = GetComponent<Transform>();
        }
    }

    void FixedUpdate()
    {
        if( GameManager.GameStarted )
        {
            myTransform.Translate(spd);
        }
        else 
        {
            StageManager.Instance.SetDespawnBall(myTransform);
        }

        if( myTransform.position.y > 25f )
        {
            StageManager.Instance.SetDespawnBall(myTransform);
        }
    }
}
