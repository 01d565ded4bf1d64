/*
 * Runs an enemy that attacks on a random countdown. Update picks the animation and arms the
 * striker with random damage. UpdateAnimations cross-fades to that animation, ends the attack once
 * its state plays, and shows the striker only while attacking. It also sets the fog from the
 * human's health.
 */
namespace MelsaVex.VRSystem
{
    using UnityEngine;

    public class NeganType: MonoBehaviour
    {
        string animationName = GeneralDefines.ANIMATION_IDLE_NORMAL;

        Animator mainAnimator;

        float transitionDuration = 0.1f;

        float normalizedTime = 1f;

        int cullingProtectionCounter = 0;

        /// <summary>
        /// Seconds until the next attack; Start replaces this with 2.2 or 3.2.
        /// </summary>
        float counterBetweenHits = 22f;

        bool doingAnAttack = false;
        ActorStrikerType HumanStriker;

        void Start ()
        {
            mainAnimator = GetComponent<Animator>();
            HumanStriker = SystemFunctions.GetTransformInChildsByName(transform, "HumanStriker").GetComponent<ActorStrikerType>();
            HumanStriker.gameObject.SetActive(false);
            counterBetweenHits = Random.Range(2, 4) + 0.2f;
        }

        void Update()
        {
            animationName = GeneralDefines.ANIMATION_IDLE_NORMAL;

            bool attackNow = counterBetweenHits <= 0f;

            if (attackNow && !doingAnAttack)
            {
                doingAnAttack = true;
                animationName = GeneralDefines.ANIMATION_ATTACK_3;
                // Random.Range with ints excludes the maximum, so the next delay is 2.2 to 8.2
                // seconds and the damage is 100 to 399.
                counterBetweenHits = Random.Range(2, 9) + 0.2f;
                HumanStriker.damage = Random.Range(100, 400);
            }

            if (doingAnAttack)
            {
                animationName = GeneralDefines.ANIMATION_ATTACK_3;
            }

            counterBetweenHits -= Time.deltaTime;
            UpdateAnimations();
        }

        void UpdateAnimations()
        {
            AnimatorStateInfo currentState = mainAnimator.GetCurrentAnimatorStateInfo(0);

            if (!mainAnimator.IsInTransition(0))
            {
                // Once the requested state is playing, the attack counts as finished; otherwise
                // the animator cross-fades to it.
                if (currentState.IsName(animationName))
                    doingAnAttack = false;
                else
                    mainAnimator.CrossFade(animationName, transitionDuration);
            }

            HumanStriker.gameObject.SetActive(doingAnAttack);

            if (HumanType.Singleton)
            {
                // Health 100 gives 0, so the fog has density 0.1 and is black; health 0 gives 1,
                // so the fog has density 0.7 and is fully red.
                float noHealthAccurancy = 1 - HumanType.Singleton.Health / 100f;
                RenderSettings.fogDensity = 0.1f + noHealthAccurancy * 0.6f;
                RenderSettings.fogColor = Color.Lerp(Color.black, Color.red, noHealthAccurancy);
            }
        }
    }
}
