/*
 * Captures an object's rigidbody, collider material, transform, renderer colour and several shader
 * properties as one text string, and writes such a string back onto the object. GetStatus reads
 * the current values and joins them in a fixed order as "key":value pairs separated by semicolons.
 * SetStatus parses that format starting from the object's present values, so any key absent from
 * the input leaves its property unchanged, and it applies nothing until the whole string has
 * parsed. Start logs the status once. A Collider and a Renderer must also be present, since both
 * methods fetch them without checks.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace Com.BriroRex.Titan
{
    /// <summary>
    /// Unity adds a Rigidbody automatically when this component is added; nothing adds the Collider
    /// or Renderer that the methods also use.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class StatusModifier : MonoBehaviour
    {
        void Start()
        {
            // Writes the full status string to the console once, when the object starts.
            Debug.Log(GetStatus());
        }

        #region METHODS_PUBLIC

        /// <summary>
        /// Floats become text through string concatenation, which follows the current culture, so a
        /// system with a comma decimal separator writes 1.5 as 1,5; SetStatus undoes this. Bools
        /// are written as True or False. For mass 2 and bounciness 0.5 on a dot-decimal system, the
        /// output starts "mass":2;"bounciness":0.5; and there is no semicolon after the last pair.
        /// </summary>
        public virtual string GetStatus()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            Transform trans = GetComponent<Transform>();
            // Reading Renderer.material gives this renderer its own material instance, so later
            // reads and writes here touch only this object's copy.
            Color mat = GetComponent<Renderer>().material.color;
            Renderer rend = GetComponent<Renderer>();

            float mass = rb.mass;

            // Only the physic material's bounciness and dynamic friction are captured; static
            // friction is not part of the string.
            float bounciness = GetComponent<Collider>().material.bounciness;
            float friction = GetComponent<Collider>().material.dynamicFriction;

            float PosX = trans.position.x;
            float PosY = trans.position.y;
            float PosZ = trans.position.z;

            // These are the quaternion's x, y, z and w components, not Euler angles.
            float RotX = trans.rotation.x;
            float RotY = trans.rotation.y;
            float RotZ = trans.rotation.z;
            float RotW = trans.rotation.w;

            // Scale is the local scale, while position and rotation are world-space values.
            float ScaleX = trans.localScale.x;
            float ScaleY = trans.localScale.y;
            float ScaleZ = trans.localScale.z;

            float ColorR = mat.r;
            float ColorG = mat.g;
            float ColorB = mat.b;
            float ColorA = mat.a;

            // Linear and angular velocity are world-space vectors read from the Rigidbody.
            float SpeedX = rb.velocity.x;
            float SpeedY = rb.velocity.y;
            float SpeedZ = rb.velocity.z;

            float AngularSpeedX = rb.angularVelocity.x;
            float AngularSpeedY = rb.angularVelocity.y;
            float AngularSpeedZ = rb.angularVelocity.z;

            bool isKinematic = rb.isKinematic;
            float drag = rb.drag;
            float angularDrag = rb.angularDrag;
            bool useGravity = rb.useGravity;

            bool isTrigger = GetComponent<Collider>().isTrigger;
            // activeSelf is the object's own flag, not whether it is active in the hierarchy.
            bool isGameObjectActive = gameObject.activeSelf;
            bool isColliderActive = GetComponent<Collider>().enabled;

            // Shader values are read by property name. Emission is stored in two parts: whether
            // the _EMISSION keyword is on, and the emission colour.
            float MaterialMetallicIntensity = rend.material.GetFloat("_Metallic");
            float MaterialSmoothnessIntensity = rend.material.GetFloat("_Glossiness");
            bool isMaterialEmmissive = rend.material.IsKeywordEnabled("_EMISSION");
            float MaterialEmissionColorR = rend.material.GetColor("_EmissionColor").r;
            float MaterialEmissionColorG = rend.material.GetColor("_EmissionColor").g;
            float MaterialEmissionColorB = rend.material.GetColor("_EmissionColor").b;
            float MaterialEmissionColorA = rend.material.GetColor("_EmissionColor").a;
            float MaterialSurfaceType = rend.material.GetFloat("_Surface");




            // Keys carry literal double quotes and are followed by a colon. SetStatus matches keys
            // including those quotes, so the key text here and its case labels must stay
            // identical.
            return "\"mass\"" + ":" + mass + ";" +
            "\"bounciness\"" + ":" + bounciness + ";" +
            "\"friction\"" + ":" + friction + ";" +
            "\"PosX\"" + ":" + PosX + ";" +
            "\"PosY\"" + ":" + PosY + ";" +
            "\"PosZ\"" + ":" + PosZ + ";" +
            "\"RotX\"" + ":" + RotX + ";" +
            "\"RotY\"" + ":" + RotY + ";" +
            "\"RotZ\"" + ":" + RotZ + ";" +
            "\"RotW\"" + ":" + RotW + ";" +
            "\"ScaleX\"" + ":" + ScaleX + ";" +
            "\"ScaleY\"" + ":" + ScaleY + ";" +
            "\"ScaleZ\"" + ":" + ScaleZ + ";" +
            "\"ColorR\"" + ":" + ColorR + ";" +
            "\"ColorG\"" + ":" + ColorG + ";" +
            "\"ColorB\"" + ":" + ColorB + ";" +
            "\"ColorA\"" + ":" + ColorA + ";" +
            "\"SpeedX\"" + ":" + SpeedX + ";" +
            "\"SpeedY\"" + ":" + SpeedY + ";" +
            "\"SpeedZ\"" + ":" + SpeedZ + ";" +
            "\"AngularSpeedX\"" + ":" + AngularSpeedX + ";" +
            "\"AngularSpeedY\"" + ":" + AngularSpeedY + ";" +
            "\"AngularSpeedZ\"" + ":" + AngularSpeedZ + ";" +
            "\"isKinematic\"" + ":" + isKinematic + ";" +
            "\"drag\"" + ":" + drag + ";" +
            "\"angularDrag\"" + ":" + angularDrag + ";" +
            "\"useGravity\"" + ":" + useGravity + ";" +
            "\"isColliderTrigger\"" + ":" + isTrigger + ";" +
            "\"isGameObjectActive\"" + ":" + isGameObjectActive + ";" +
            "\"isColliderActive\"" + ":" + isColliderActive + ";" +
            "\"MaterialMetallicIntensity\"" + ":" + MaterialMetallicIntensity + ";" +
            "\"MaterialSmoothnessIntensity\"" + ":" + MaterialSmoothnessIntensity + ";" +
            "\"isMaterialEmmissive\"" + ":" + isMaterialEmmissive + ";" +
            "\"MaterialEmissionColorR\"" + ":" + MaterialEmissionColorR + ";" +
            "\"MaterialEmissionColorG\"" + ":" + MaterialEmissionColorG + ";" +
            "\"MaterialEmissionColorB\"" + ":" + MaterialEmissionColorB + ";" +
            "\"MaterialEmissionColorA\"" + ":" + MaterialEmissionColorA + ";" +
            "\"MaterialSurfaceType\"" + ":" + MaterialSurfaceType;

        }

        /// <summary>
        /// The parameter holds the semicolon format produced by GetStatus, not JSON. Pairs may come
        /// in any order and as any subset. Unrecognised keys are ignored, and when a key repeats,
        /// the last value wins.
        /// </summary>
        public virtual void SetStatus(string json)
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            Transform trans = GetComponent<Transform>();
            Color mat = GetComponent<Renderer>().material.color;
            Renderer rend = GetComponent<Renderer>();

            // These locals start from the object's current state, so properties missing from the
            // input are written back with their existing values.
            float mass = rb.mass;

            float bounciness = GetComponent<Collider>().material.bounciness;
            float friction = GetComponent<Collider>().material.dynamicFriction;

            float PosX = trans.position.x;
            float PosY = trans.position.y;
            float PosZ = trans.position.z;

            float RotX = trans.rotation.x;
            float RotY = trans.rotation.y;
            float RotZ = trans.rotation.z;
            float RotW = trans.rotation.w;

            float ScaleX = trans.localScale.x;
            float ScaleY = trans.localScale.y;
            float ScaleZ = trans.localScale.z;

            float ColorR = mat.r;
            float ColorG = mat.g;
            float ColorB = mat.b;
            float ColorA = mat.a;

            float SpeedX = rb.velocity.x;
            float SpeedY = rb.velocity.y;
            float SpeedZ = rb.velocity.z;

            float AngularSpeedX = rb.angularVelocity.x;
            float AngularSpeedY = rb.angularVelocity.y;
            float AngularSpeedZ = rb.angularVelocity.z;

            bool isKinematic = rb.isKinematic;
            float drag = rb.drag;
            float angularDrag = rb.angularDrag;
            bool useGravity = rb.useGravity;

            bool isTrigger = GetComponent<Collider>().isTrigger;
            bool isGameObjectActive = gameObject.activeSelf;
            bool isColliderActive = GetComponent<Collider>().enabled;

            float MaterialMetallicIntensity = rend.material.GetFloat("_Metallic");
            float MaterialSmoothnessIntensity = rend.material.GetFloat("_Glossiness");
            bool isMaterialEmmissive = rend.material.IsKeywordEnabled("_EMISSION");
            float MaterialEmissionColorR = rend.material.GetColor("_EmissionColor").r;
            float MaterialEmissionColorG = rend.material.GetColor("_EmissionColor").g;
            float MaterialEmissionColorB = rend.material.GetColor("_EmissionColor").b;
            float MaterialEmissionColorA = rend.material.GetColor("_EmissionColor").a;
            float MaterialSurfaceType = rend.material.GetFloat("_Surface");
            // Turns comma decimals into dots so that values written under a comma-decimal culture
            // parse with InvariantCulture; for example, 1,5 becomes 1.5. Every comma is replaced,
            // and no key contains one.
            json = json.Replace(',', '.');

            // An empty input yields one empty member that matches no key, so every property is
            // rewritten with its current value. A trailing semicolon likewise adds an empty member
            // that is ignored.
            foreach (var member in json.Split(';'))
            {
                // A member with no colon gives a one-element array. That only matters when its
                // text matches a key, because only then is keyValue[1] read, which throws
                // IndexOutOfRangeException.
                string[] keyValue = member.Split(':');
                switch (keyValue[0])
                {
                    case "\"mass\"":
                        // float.Parse throws on a malformed number. Nothing is assigned to the
                        // object until the loop completes, so a failed parse leaves the object as
                        // it was.
                        mass = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"bounciness\"":
                        bounciness = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"friction\"":
                        friction = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"PosX\"":
                        PosX = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"PosY\"":
                        PosY = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"PosZ\"":
                        PosZ = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"RotX\"":
                        RotX = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"RotY\"":
                        RotY = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"RotZ\"":
                        RotZ = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"RotW\"":
                        RotW = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ScaleX\"":
                        ScaleX = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ScaleY\"":
                        ScaleY = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ScaleZ\"":
                        ScaleZ = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ColorR\"":
                        ColorR = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ColorG\"":
                        ColorG = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ColorB\"":
                        ColorB = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"ColorA\"":
                        ColorA = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"SpeedX\"":
                        SpeedX = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"SpeedY\"":
                        SpeedY = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"SpeedZ\"":
                        SpeedZ = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"AngularSpeedX\"":
                        AngularSpeedX = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"AngularSpeedY\"":
                        AngularSpeedY = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"AngularSpeedZ\"":
                        AngularSpeedZ = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"isKinematic\"":
                        // bool.Parse accepts True and False in any letter case, which covers what
                        // concatenating a bool produces in GetStatus.
                        isKinematic = bool.Parse(keyValue[1]);
                        break;
                    case "\"drag\"":
                        drag = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"angularDrag\"":
                        angularDrag = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"useGravity\"":
                        useGravity = bool.Parse(keyValue[1]);
                        break;
                    case "\"isColliderTrigger\"":
                        isTrigger = bool.Parse(keyValue[1]);
                        break;
                    case "\"isGameObjectActive\"":
                        isGameObjectActive = bool.Parse(keyValue[1]);
                        break;
                    case "\"isColliderActive\"":
                        isColliderActive = bool.Parse(keyValue[1]);
                        break;
                    case "\"MaterialMetallicIntensity\"":
                        MaterialMetallicIntensity = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"MaterialSmoothnessIntensity\"":
                        MaterialSmoothnessIntensity = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"isMaterialEmmissive\"":
                        isMaterialEmmissive = bool.Parse(keyValue[1]);
                        break;
                    case "\"MaterialEmissionColorR\"":
                        MaterialEmissionColorR = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"MaterialEmissionColorG\"":
                        MaterialEmissionColorG = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"MaterialEmissionColorB\"":
                        MaterialEmissionColorB = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"MaterialEmissionColorA\"":
                        MaterialEmissionColorA = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "\"MaterialSurfaceType\"":
                        MaterialSurfaceType = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                }
            }

            // Every write happens only after parsing has finished, in this order.
            rb.mass = mass;
            GetComponent<Collider>().material.bounciness = bounciness;
            GetComponent<Collider>().material.dynamicFriction = friction;
            trans.position = new Vector3(PosX, PosY, PosZ);
            // The four components are used as given, so the result is a proper rotation only if
            // they came from one, as GetStatus's values do.
            trans.rotation = new Quaternion(RotX, RotY, RotZ, RotW);
            trans.localScale = new Vector3(ScaleX, ScaleY, ScaleZ);
            // The colour is rebuilt from its parsed channels and assigned through
            // Renderer.material.
            mat = new Color(ColorR, ColorG, ColorB, ColorA);
            GetComponent<Renderer>().material.color = mat;
            rb.velocity = new Vector3(SpeedX, SpeedY, SpeedZ);
            rb.angularVelocity = new Vector3(AngularSpeedX, AngularSpeedY, AngularSpeedZ);
            rb.isKinematic = isKinematic;
            rb.drag = drag;
            rb.angularDrag = angularDrag;
            rb.useGravity = useGravity;
            GetComponent<Collider>().isTrigger = isTrigger;
            // Deactivating here does not stop the method; the remaining collider and material
            // writes still apply to the inactive object.
            gameObject.SetActive(isGameObjectActive);
            GetComponent<Collider>().enabled = isColliderActive;
            rend.material.SetFloat("_Metallic", MaterialMetallicIntensity);
            rend.material.SetFloat("_Glossiness", MaterialSmoothnessIntensity);
            // The keyword is switched both ways, so a string with isMaterialEmmissive False turns
            // emission off on an object that had it on.
            if (isMaterialEmmissive)
            {
                GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            }
            else
            {
                GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
            }
            // The emission colour is written even when emission is off, so it is already set if
            // the keyword is enabled later.
            rend.material.SetColor("_EmissionColor", new Color(MaterialEmissionColorR, MaterialEmissionColorG, MaterialEmissionColorB, MaterialEmissionColorA));
            rend.material.SetFloat("_Surface", MaterialSurfaceType);

        }

        #endregion
    }

}
