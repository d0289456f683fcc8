/*
 * Plays a listed clip by index, optionally looping, on its object's AudioSource through a static
 * call; that call reads what Start stores, so Start must run first.
 */
using UnityEngine;

namespace Ixrito.Core
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip[] Sounds;

        private static SoundManager _instance;
        private AudioSource _audioSource;

        private void Start()
        {
            _instance = this;
            _audioSource = GetComponent<AudioSource>();
        }

        public static void PlaySound(int sound, bool loop)
        {
            _instance._audioSource.clip = _instance.Sounds[sound];
            _instance._audioSource.loop = loop;
            _instance._audioSource.Play();
        }
    }
}
