/*
 * Keeps a character playing its idle animation and, every few seconds, crossfades it into an
 * attack while enabling its HumanStriker child with a fresh random damage. The attack lasts until
 * the animator reaches the attack state outside a transition; without a HumanStriker child it
 * never attacks.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class StaticHuman : MonoBehaviour
    {

        private Animator mainAnimator;
        private int cullingProtectionCounter = 0;
        private string animationName = GeneralDefines.ANIMATION_IDLE_NORMAL;
        private float transitionDuration = 0.1f;
        private float normalizedTime = 1;
        private bool doingAnAttack = false;
        /// <summary>
        /// Seconds until the next attack may start; Start overwrites this value.
        /// </summary>
        private float counterBetweenHits = 22;
        private ActorStrikerType HumanStriker = null;

        // Use this for initialization
        void Start()
        {
            mainAnimator = GetComponent<Animator>();

            if (SystemFunctions.GetTransformInChildsByName(transform, "HumanStriker"))
            {
                HumanStriker = SystemFunctions.GetTransformInChildsByName(transform, "HumanStriker").GetComponent<ActorStrikerType>();
            }

            if (HumanStriker)
            {
                HumanStriker.gameObject.SetActive(false);
            }

            // Int Range gives 2 or 3, so the first attack comes after 2.2 or 3.2 seconds.
            counterBetweenHits = UnityEngine.Random.Range(2, 4) + 0.2f;
        }

        // Update is called once per frame
        void Update()
        {
            animationName = GeneralDefines.ANIMATION_IDLE_NORMAL;

            bool canDoAnAttack = counterBetweenHits <= 0;

            if (!HumanStriker)
            {
                canDoAnAttack = false;
            }

            if (canDoAnAttack && !doingAnAttack)
            {
                doingAnAttack = true;
                animationName = GeneralDefines.ANIMATION_ATTACK_3;
                // The next wait is 2.2 to 8.2 seconds and the damage 100 to 399, both from int
                // Range.
                counterBetweenHits = UnityEngine.Random.Range(2, 9) + 0.2f;
                HumanStriker.damage = UnityEngine.Random.Range(100, 400);
            }

            // Keeps asking for the attack state until UpdateAnimations clears the flag.
            if (doingAnAttack)
            {
                animationName = GeneralDefines.ANIMATION_ATTACK_3;
            }

            counterBetweenHits -= Time.deltaTime;

            UpdateAnimations();
        }

        /// <summary>
        /// When the animator is not blending, being in the requested state ends the attack;
        /// otherwise it crossfades there over 0.1 seconds. The striker is on exactly while the
        /// attack flag is set, from the attack's start until its state is reached.
        /// </summary>
        void UpdateAnimations()
        {
            //Animation States
            AnimatorStateInfo humanAnimatorStateInfo = mainAnimator.GetCurrentAnimatorStateInfo(0);

            if (!mainAnimator.IsInTransition(0))
            {
                if (humanAnimatorStateInfo.IsName(animationName))
                {
                    doingAnAttack = false;
                }
                else
                {
                    mainAnimator.CrossFade(animationName, transitionDuration);
                }
            }

            if (HumanStriker)
            {
                HumanStriker.gameObject.SetActive(doingAnAttack);
            }
        }
    }
}
