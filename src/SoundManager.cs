/*
 * Plays sound effects through the AudioSource on the same GameObject and controls a separate
 * ticking source, with a static Instance that other scripts call. Awake must run before any call,
 * since it sets Instance and caches the effect source. SetMute stores the mute state in a static
 * flag and applies it to both sources.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    private AudioSource sfxSource;
    
    public AudioSource tictokSource;
    public AudioClip ShootPlayerMissileClip;
    public AudioClip DropClip;
    public AudioClip HitDropItemClip;
    public AudioClip HitnonDropClip;
    public AudioClip Skill_Grow;
    public AudioClip Skill_Laser;
    public AudioClip UI_Button;
    public AudioClip UI_StartButton;
    public AudioClip PlayerDeadFirst;
    public AudioClip PlayerDeadSecond;
    public AudioClip OnPlayerLevelUpClip;
    public AudioClip EndRing;
    public static bool isMuted;

    void Awake()
    {
        Instance = this;
        sfxSource = GetComponent<AudioSource>();
        // Each Awake clears the static mute flag, but it leaves the sources' own mute settings as
        // they are.
        isMuted = false;
    }
    public void SetMute(bool tru)
    {
        isMuted = tru;
        sfxSource.mute = isMuted;
        tictokSource.mute = isMuted;
    }
    public void SetTickTock(bool tru)
    {
        // While no game is running, the tick sound is stopped whatever tru asks for.
        if(!GameManager.GameStarted)
        {
            tictokSource.Stop();
            return ;
        }
        if(tru)
        {
            // The isPlaying check keeps repeated calls from restarting the tick clip from its
            // beginning.
            if(!tictokSource.isPlaying)
                tictokSource.Play();
        }
        else
            tictokSource.Stop();
    }
    public void ShootPlayerMissile()
    {
        PlaySFX(ShootPlayerMissileClip);
    }
    public void OnDropBall()
    {
        PlaySFX(DropClip);
    }
    public void HitItemBall()
    {
        PlaySFX(HitDropItemClip);
    }
    public void HitNondropBall()
    {
        PlaySFX(HitnonDropClip);
    }
    public void SkillGrow()
    {
        PlaySFX(Skill_Grow);
    }
    public void SkillLaser()
    {
        PlaySFX(Skill_Laser);
    }
    public void OnButtonClicked()
    {
        PlaySFX(UI_Button);
    }
    public void OnStartButtonClicked()
    {
        PlaySFX(UI_StartButton);
    }
    public void OnGameFinishedRinging()
    {
        PlaySFX(EndRing);
    }
    void PlaySFX(AudioClip clip)
    {
        // PlayOneShot lets effects overlap on the single source instead of cutting each other off.
        sfxSource.PlayOneShot(clip);
    }
    public void OnPlayerDead()
    {
        PlaySFX(PlayerDeadFirst);
    }
    public void OnPlayerDeadSecond()
    {
        PlaySFX(PlayerDeadSecond);
    }
    public void OnLevelUp()
    {
        PlaySFX(OnPlayerLevelUpClip);
    }
}
