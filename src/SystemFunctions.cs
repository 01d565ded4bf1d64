/*
 * Static helpers for transforms, materials and physics in the scene hierarchy. Most of them walk a
 * hierarchy recursively, either down from a transform through all its descendants or up through
 * its parents, and act on each object's Renderer, Rigidbody or Collider. A static list records
 * every material whose shader ChangeShaderForAllInside replaces. UpdateCurvedShader later sends a
 * curve vector to each material in that list that still exists, so a material is affected only if
 * the shader swap ran on it first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
    public class SystemFunctions
    {
        //Defines
		static List<Material> curvedShaderMaterialList = new List<Material>();
		
		//Methods
		void OnDestroy()
		{
			curvedShaderMaterialList.Clear();
		}

        /// <summary>
        /// Builds a lowercase key in which '&amp;' becomes "and" and spaces, colons, exclamation
        /// marks and commas are dropped. For example, "Cops &amp; Robbers: Go!" becomes
        /// "copsandrobbersgo". An empty input gives an empty string.
        /// </summary>
        public static string GetForBundleString(string original)
        {
            string ret = string.Empty;

            for (int i = 0; i < original.Length; i++)
            {
                if (original[i].ToString() == "&")
                {
                    ret = ret + "and";
                }
                else if (original[i].ToString() != " ")
                {
                    if (original[i].ToString() != ":")
                    {
                        if (original[i].ToString() != "!")
                        {
                            if (original[i].ToString() != ",")
                            {
                                // ToLower uses the current culture, so some letters can lower
                                // differently depending on the device locale.
                                ret = ret + original[i].ToString().ToLower();
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public static void SetTransformLocalPosition(Transform transform, Vector3 pos)
        {
            // Unity's Vector3 inequality ignores very small differences, so a move smaller than
            // that tolerance is not applied.
            if (transform.localPosition != pos)
            {
                transform.localPosition = pos;
            }
        }

        public static void SetTransformPosition(Transform transform, Vector3 pos)
        {
            if (transform.position != pos)
            {
                transform.position = pos;
            }
        }

        /// <summary>
        /// Depth-first search that checks the given transform itself before its children. It
        /// returns the first transform whose name matches exactly, or null when there is none.
        /// </summary>
        public static Transform GetTransformInChildsByName(Transform mainTransform,
            string name)
        {
            Transform ret = null;

            if (mainTransform.name == name)
            {
                ret = mainTransform;
            }
            else
            {
                foreach (Transform child in mainTransform)
                {
                    // The loop stops at the first child subtree that yields a match, so earlier
                    // siblings win over later ones.
                    ret = GetTransformInChildsByName(child, name);
                    if (ret != null)
                    {
                        break;
                    }
                }
            }

            return ret;
        }
		
		
        public static void UpdateCurvedShader(Vector4 platformCurveAmount)
        {
			// Destroyed materials compare as false in Unity, so they are removed before SetVector
			// is called on the rest.
			curvedShaderMaterialList.RemoveAll(m => !m);
			for(int i=0;i<curvedShaderMaterialList.Count;i++)
			{
	            curvedShaderMaterialList[i].SetVector("_QOffset", platformCurveAmount);
			}
        }

        //This function must be called at instance creation:
        public static void ChangeShaderForAllInside(Transform t, Shader s)
        {
            if (t.GetComponent<Renderer>())
            {
                // Reading Renderer.materials gives this renderer its own material instances, so
                // the shader swap does not change shared material assets.
                Material[] material = t.GetComponent<Renderer>().materials;
                foreach (Material m in material)
                {
                    m.shader = s;
					
					curvedShaderMaterialList.Add(m);
                }
            }

            foreach (Transform child in t)
            {
                ChangeShaderForAllInside(child, s);
            }
        }

        public static void DisableCastShadowsForAllInside(Transform t)
        {
            if (t.GetComponent<Renderer>())
            {
                t.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            foreach (Transform child in t)
            {
                DisableCastShadowsForAllInside(child);
            }
        }

        /// <summary>
        /// Checks the transform itself first, then each parent up to the root, and returns the
        /// nearest TrafficCarType or null. The GetParent helpers below use the same upward search
        /// for their own component types.
        /// </summary>
        public static TrafficCarType GetParentTrafficCarType(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                TrafficCarType ret = current.gameObject.GetComponent<TrafficCarType>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static DrivableType GetParentDrivableType(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                DrivableType ret = current.gameObject.GetComponent<DrivableType>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static VehicleParent GetParentVehicleParent(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                VehicleParent ret = current.gameObject.GetComponent<VehicleParent>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static MovableObject GetParentMovableObject(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                MovableObject ret = current.gameObject.GetComponent<MovableObject>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static ExplosionableType GetParentExplosionableType(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                ExplosionableType ret = current.gameObject.GetComponent<ExplosionableType>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static ActorTypeExpanded GetParentActorTypeExpanded(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                ActorTypeExpanded ret = current.gameObject.GetComponent<ActorTypeExpanded>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        public static HumanType GetParentHumanType(Transform t)
        {
            Transform current = t;
            while (current != null)
            {
                HumanType ret = current.gameObject.GetComponent<HumanType>();
                if (ret)
                {
                    return ret;
                }
                current = current.parent;
            }

            return null;
        }

        /// <summary>
        /// GameObject.Find returns only an active object with this name, found anywhere in the
        /// scene, so an inactive object with the same name leads to a second object being created.
        /// </summary>
        public static GameObject GenerateNewRootGameObject(string name)
        {
            GameObject ret = GameObject.Find(name);
            if (!ret)
            {
                ret = new GameObject(name);
            }

            return ret;
        }

        /// <summary>
        /// Makes every Rigidbody from src downward kinematic and disables every Collider, so the
        /// hierarchy stops reacting to physics. A null src does nothing, and
        /// ActivateAllChildsRigidBody reverses both settings.
        /// </summary>
        public static void DesactivateAllChildsRigidBody(Transform src)
        {
            if (src)
            {
                if (src.GetComponent<Rigidbody>())
                {
                    src.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (src.GetComponent<Collider>())
                {
                    src.GetComponent<Collider>().enabled = false;
                }

                foreach (Transform child in src)
                {
                    DesactivateAllChildsRigidBody(child);
                }
            }
        }

        public static void ActivateAllChildsRigidBody(Transform src)
        {
            if (src)
            {
                if (src.GetComponent<Rigidbody>())
                {
                    src.GetComponent<Rigidbody>().isKinematic = false;
                }
                if (src.GetComponent<Collider>())
                {
                    src.GetComponent<Collider>().enabled = true;
                }

                foreach (Transform child in src)
                {
                    ActivateAllChildsRigidBody(child);
                }
            }
        }

        /// <summary>
        /// Gives every non-kinematic body within radius r of point o the same blast velocity. It
        /// recurses into children whether or not the current object was affected.
        /// </summary>
        public static void SetVelocityToAllChilds(Transform src, Vector3 o, Vector3 p, float speed, float r)
        {
            if (
                src.GetComponent<Rigidbody>() &&
                !src.GetComponent<Rigidbody>().isKinematic
            )
            {
                Vector3 direction = src.transform.position - o;
                if (direction.magnitude < r)
                {
                    // The direction runs from o toward p, not toward each body, so all affected
                    // bodies get the same velocity. If p equals o, the normalized vector is zero
                    // and the bodies are stopped.
                    Vector3 particlePosition = p - o;
                    Vector3 velocity = speed * particlePosition.normalized;
                    // Only upward speed is capped: with o at the origin, p at (0,10,0) and speed
                    // 10, the velocity (0,10,0) becomes (0,4,0), while a downward y is kept.
                    if (velocity.y > 4.0f)
                    {
                        velocity.y = 4.0f;
                    }
                    src.GetComponent<Rigidbody>().velocity = velocity;
                }
            }

            foreach (Transform child in src)
            {
                SetVelocityToAllChilds(child, o, p, speed, r);
            }
        }

    }
}
