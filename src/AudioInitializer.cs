/*
 * Hands the three audio sources assigned in the Inspector to the shared audio manager during
 * Awake, so they are registered before any Start runs.
 */
using UnityEngine;

public class AudioInitializer : MonoBehaviour
{
    [SerializeField]
    private AudioSource SoundSource;

    [SerializeField]
    private AudioSource MusicSource1;

    [SerializeField]
    private AudioSource MusicSource2;

    private void Awake()
    {
        this.InitializeAudio();
    }

    private void InitializeAudio()
    {
        Managers.Audio.Initialize(this.SoundSource,this.MusicSource1,this.MusicSource2);
    }
}
