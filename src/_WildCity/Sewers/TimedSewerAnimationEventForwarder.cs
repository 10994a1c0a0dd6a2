/*
 * Exposes two audio sources and raises ExitParticles and EnterParticles from its protected virtual
 * On methods.
 */
using System;
using UnityEngine;

public class TimedSewerAnimationEventForwarder : MonoBehaviour
{
    [SerializeField] private AudioSource _shakeSoundSource;
    [SerializeField] private AudioSource _appearSoundSource;

    public event Action ExitParticles;
    public event Action EnterParticles;

    public AudioSource ShakeSoundSource { get { return _shakeSoundSource; } }

    public AudioSource AppearSoundSource { get { return _appearSoundSource; } }

    protected virtual void OnExitParticles()
    {
        // Copies the delegate so an unsubscribe between the null check and the call cannot leave a
        // null handler.
        var handler = ExitParticles;
        if (handler != null) handler();
    }

    protected virtual void OnEnterParticles()
    {
        var handler = EnterParticles;
        if (handler != null) handler();
    }
}
