/*
 * Keeps score, level, best score, tutorial and no-ads state in static fields that the whole game
 * shares. Awake loads best score and both flags from ObscuredPrefs, and the static methods write
 * them back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
public class DataManager : MonoBehaviour
{
    public static ObscuredInt Score, CurrentLevel, BestScore;
    public static bool DidTutorial;
    public static bool NOADS;
    void Awake()
    {
        BestScore = ObscuredPrefs.HasKey("BestScore") ? ObscuredPrefs.GetInt("BestScore") : 0;
        // Only the key's presence is checked, so any stored value, even false, counts as the
        // tutorial being done.
        DidTutorial = ObscuredPrefs.HasKey("DidTutorial")? true:false;
        NOADS = ObscuredPrefs.HasKey("NOADS")? true:false;
    }

    /// <summary>
    /// Sets and saves the flag, then tells the UI and the ad manager to react.
    /// </summary>
    public static void OnPurchasedNoADS()
    {
        NOADS = true;
        ObscuredPrefs.SetBool("NOADS",true);

        UIManager.Instance.NoadsCallback();

        ADManager.Instance.SetHide();
    }
    public static void SaveBestScore ()
    {
       // Saves whatever BestScore currently holds, so callers must update BestScore before calling
       // this.
       ObscuredPrefs.SetInt("BestScore", BestScore);
    }
    public static void SaveTutorial()
    {
       DidTutorial = true;
       ObscuredPrefs.SetBool("DidTutorial", DidTutorial);
    }
}
