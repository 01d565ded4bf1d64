/*
 * Keeps a living human's AudioSource sounding: whenever the clip is not playing, it is restarted
 * after a random delay.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class ZombieSoundHandler : MonoBehaviour
    {

        //Define
        HumanType humanType;
        AudioSource mainSound;

        //Methods
        void Start()
        {
            humanType = GetComponent<HumanType>();
            mainSound = GetComponent<AudioSource>();
        }

        void Update()
        {
            if (humanType.Alive)
            {
                if (!mainSound.isPlaying)
                {
                    // The integer Random.Range excludes its maximum, so the delay is 1, 2 or 3
                    // seconds.
                    mainSound.PlayDelayed(Random.Range(1, 4));
                }
            }
        }
    }
}
