/*
 * Starts loading the GAME scene asynchronously when this scene starts, yielding every frame until
 * loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
  IEnumerator Start()
  {
    AsyncOperation async = SceneManager.LoadSceneAsync("GAME");
    while(!async.isDone)
    {
        yield return null;
    }
  }
}
