/*
 * Plays a death camera sequence. Time is frozen while the orthographic camera zooms from 11 to 5
 * onto the given point and rolls 35 degrees. It then returns to the default view, restores time
 * and raises OnCamZoomEnd.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class MainCameraMovements : MonoBehaviour
{

    private UnityEngine.Camera cam;
    private Transform myTp;
    Vector3 defaultPos = new Vector3(0f, 9.6f, -10f);
    float endZoom = 5f;
    float defaultZoom = 11f;

    public event UnityAction OnCamZoomEnd;

    void OnEnable()
    {
        if (cam == null)
            cam = GetComponent<Camera>();
        if (myTp == null)
            myTp = GetComponent<Transform>();
    }

    public void SetDefault()
    {
        // Resets position only and leaves rotation and zoom as they are.
        cam.transform.position = defaultPos;
    }

    public void OnPlayerDeadAction(Vector2 Pos)
    {
        StartCoroutine(DelayScaling(Pos));
    }


   IEnumerator DelayScaling(Vector2 Pos)
    {
        
        Vector3 endPos = new Vector3(Pos.x, Pos.y, -10f);
        Vector3 endRot = new Vector3(0f, 0f, 35f);

        // Because time is frozen here, the wait is realtime and every tween uses SetUpdate(true);
        // scaled waits and tweens would not advance.
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(1f);
        cam.DOOrthoSize(endZoom, 0.7f).SetUpdate(true);
        myTp.DOMove(endPos, 0.7f).SetUpdate(true);
        myTp.DORotate(endRot, 0.7f).SetUpdate(true).OnComplete(() =>
        {
            cam.DOOrthoSize(defaultZoom, 0.7f).SetDelay(1f).SetUpdate(true);
            myTp.DOMove(defaultPos, 0.7f).SetDelay(1f).SetUpdate(true);
            // The return tweens start 1 second after the zoom-in ends, and only this one's
            // completion restores time.
            myTp.DORotate(Vector3.zero, 0.7f).SetDelay(1f).SetUpdate(true).OnComplete(()=>
            {
                Time.timeScale = 1f;
                if (OnCamZoomEnd != null)
                    OnCamZoomEnd();
            });
           
        });
        
    }



}
