/*
 * Drives a chainsaw striker from the "ChainShawButton" input. While the button is held, it shakes
 * the transform fast, enables striking, eases the human camera's field of view toward 26 and
 * raises its audio. When released, it restarts the shaker, disables striking and eases the view
 * back to 45. A hit restarts a one-second counter that keeps the SpecialBlood emitter on until it
 * drops to zero.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
public class ChainsawType : ActorStrikerType
{
    TransformShaker movementTransformShaker;
    EllipsoidParticleEmitter SpecialBlood;
    float emitSpecialBloodCounter = 0;
    float cameraFOVTarget = 45;

    protected override void StartExpanded()
    {
        movementTransformShaker = gameObject.GetComponent<TransformShaker>();
        SpecialBlood = SystemFunctions.GetTransformInChildsByName(transform, "SpecialBlood").GetComponent<EllipsoidParticleEmitter>();
    }

    protected override void ThingsToDoExpanded(Collider col)
    {
        // Each hit resets the counter to one second rather than adding to it.
        emitSpecialBloodCounter = 1;
    }

    protected override void UpdateExpanded()
    {
        if (HumanType.Singleton)
        {
            if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("ChainShawButton"))
            {
                movementTransformShaker.shakeSpeed = 90000;
                movementTransformShaker.shakeRange = 0.01f;
                StrikerEnabled = true;
                // Lerp with factor 10*deltaTime eases exponentially: at 60 fps about 17% of the
                // remaining gap closes each frame.
                cameraFOVTarget = Mathf.Lerp(cameraFOVTarget, 26, 10 * Time.deltaTime);                
                GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 1, 10 * Time.deltaTime);

            }
            else
            {
                movementTransformShaker.Restart();
                StrikerEnabled = false;
                cameraFOVTarget = Mathf.Lerp(cameraFOVTarget, 45, 10 * Time.deltaTime);
                GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0, 10 * Time.deltaTime);
            }
            HumanType.Singleton.cameraFOV = Mathf.RoundToInt(cameraFOVTarget);
        }
        // This runs even without a human, and the counter keeps falling below zero with no floor.
        SpecialBlood.emit = (emitSpecialBloodCounter > 0);
        emitSpecialBloodCounter -= Time.deltaTime;
    }
    
}
}
