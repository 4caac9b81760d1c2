/*
 * Drives every ParticleSystem and legacy Animation under this object, inactive ones included, as a
 * single effect. Play dispatches on playTpe: Once restarts everything without looping, Loop turns
 * looping on, and None does nothing. PlayLoopTime loops everything and then calls Stop after a
 * delay through Invoke.
 */
using UnityEngine;

public class ParticleAndAnimation : MonoBehaviour
{
    public bool playAtAweake = true;
    public PlayType playTpe = PlayType.Once;

    [ContextMenu("Play")]
    public void Play()
    {
        if (this.playTpe == PlayType.Once)
        {
            this.PlayOnce();
        }
        else if (this.playTpe == PlayType.Loop)
        {
            this.PlayLoop();
        }
    }

    [ContextMenu("Play Loop")]
    public void PlayLoop()
    {
        // Cancels any Stop still pending from PlayLoopTime, so it cannot cut this playback short.
        base.CancelInvoke("Stop");
        foreach (ParticleSystem system in base.GetComponentsInChildren<ParticleSystem>(true))
        {
            system.loop = true;
            system.Play();
        }
        foreach (Animation animation in base.GetComponentsInChildren<Animation>(true))
        {
            animation.wrapMode = WrapMode.Loop;
            animation.Play();
        }
    }

    [ContextMenu("Play Once")]
    public void PlayOnce()
    {
        base.CancelInvoke("Stop");
        foreach (ParticleSystem system in base.GetComponentsInChildren<ParticleSystem>(true))
        {
            system.loop = false;
            // Stopping first, with children included, makes an effect that is already mid-play
            // restart from its beginning.
            system.Stop(true);
            system.Play();
        }
        foreach (Animation animation in base.GetComponentsInChildren<Animation>(true))
        {
            animation.wrapMode = WrapMode.Once;
            animation.Stop();
            animation.Play();
        }
    }

    [ContextMenu("Play Loop Time")]
    public void PlayLoopTime(float time)
    {
        base.CancelInvoke("Stop");
        this.PlayLoop();
        base.Invoke("Stop", time);
    }

    [ContextMenu("Stop")]
    public void Stop()
    {
        foreach (ParticleSystem system in base.GetComponentsInChildren<ParticleSystem>(true))
        {
            system.loop = false;
            system.Stop(true);
        }
        foreach (Animation animation in base.GetComponentsInChildren<Animation>(true))
        {
            animation.wrapMode = WrapMode.Once;
            animation.Stop();
        }
    }

    public enum PlayType
    {
        None,
        Once,
        Loop
    }
}
