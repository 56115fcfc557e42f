/*
 * Checks helper scripts inside a started world: StatusModifier's semicolon-separated "key":value
 * record, the easing curves and stand power maths, the TextMeshPro digit and phone validators,
 * DropdownSample's button text, and AnalyticsManager's start-up. Components come from Make or
 * Body. Both add the component to an inactive object, set its fields, and only then activate it,
 * so wake-up code already sees those values.
 */
using System;
using System.Collections.Generic;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.Utils.Analytics;
using Com.BriroRex.Titan.Utils.Ease;
using TMPro;
using Unity.Services.Core;
using UnityEngine;
using Xunit;
using Environment = Com.BriroRex.Titan.Utils.Analytics.Environment;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>Status record, easing and stand maths, input validators, dropdown sample, analytics start.</summary>
    public class ToolTests
    {
        /// <summary>A component on a new object, its fields set before it wakes, as a scene sets them.</summary>
        private static T Make<T>(params (string pField, object pValue)[] pFields) where T : Component
        {
            // The object is created inactive so that the component's wake-up runs only at
            // SetActive(true), after Build.Set has written the fields.
            GameObject lObject = new GameObject(typeof(T).Name);
            lObject.SetActive(false);
            T lComponent = lObject.AddComponent<T>();
            foreach (var lField in pFields) Build.Set(lComponent, lField.pField, lField.pValue);
            lObject.SetActive(true);
            return lComponent;
        }

        #region Status record

        private static StatusModifier Body()
        {
            // The world is started first so that the object lives in a running program.
            World.Start();
            GameObject lObject = new GameObject("Body");
            lObject.SetActive(false);
            StatusModifier lStatus = lObject.AddComponent<StatusModifier>();
            lObject.AddComponent<BoxCollider>().material.bounciness = 0.25f;
            lObject.AddComponent<MeshRenderer>().material.color = new Color(1f, 0.5f, 0f, 1f);
            // The Rigidbody is fetched, not added, so this relies on adding StatusModifier having
            // put one on the object.
            lObject.GetComponent<Rigidbody>().mass = 2.5f;
            lObject.GetComponent<Rigidbody>().isKinematic = true;
            lObject.transform.position = new Vector3(1f, 2f, 3f);
            lObject.SetActive(true);
            return lStatus;
        }

        [Fact]
        public void GetStatusWritesTheObjectsPhysicsTransformColourAndMaterialAsARecord()
        {
            string lRecord = Body().GetStatus();

            // Values are written with a dot (2.5) because World.Start sets the invariant culture.
            // Friction 0.6 is not set here, so it comes from the collider's material as built.
            Assert.StartsWith("\"mass\":2.5;\"bounciness\":0.25;\"friction\":0.6;\"PosX\":1;\"PosY\":2;\"PosZ\":3;", lRecord);
            Assert.Contains(";\"ColorR\":1;\"ColorG\":0.5;\"ColorB\":0;\"ColorA\":1;", lRecord);
            Assert.Contains(";\"isKinematic\":True;", lRecord);
            Assert.Contains(";\"isColliderActive\":True;", lRecord);
            Assert.EndsWith(";\"MaterialSurfaceType\":0", lRecord);
            // Splitting on ';' gives 38 entries, one per key.
            Assert.Equal(38, lRecord.Split(';').Length);
        }

        [Fact]
        public void SetStatusAppliesTheKeysItNamesReadingDecimalCommas()
        {
            StatusModifier lStatus = Body();

            // Decimal commas are read as points, so "4,5" becomes 4.5. Keys the record leaves out
            // keep their values: PosX 1, PosZ 3, bounciness 0.25.
            lStatus.SetStatus("\"mass\":4,5;\"PosY\":7;\"isColliderActive\":False;\"ColorG\":0,25");

            Assert.Equal(4.5f, lStatus.GetComponent<Rigidbody>().mass);
            Assert.Equal(new Vector3(1f, 7f, 3f), lStatus.transform.position);
            Assert.False(lStatus.GetComponent<Collider>().enabled);
            Assert.Equal(new Color(1f, 0.25f, 0f, 1f), lStatus.GetComponent<Renderer>().material.color);
            Assert.Equal(0.25f, lStatus.GetComponent<Collider>().material.bounciness);

            // A record gives back the rotation it was taken with.
            lStatus.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            // Rotation round trip: taken at 90° about Y, reset, then restored from the record.
            string lRecord = lStatus.GetStatus();
            lStatus.transform.rotation = Quaternion.identity;
            lStatus.SetStatus(lRecord);
            Assert.Equal(Quaternion.Euler(0f, 90f, 0f), lStatus.transform.rotation);
        }

        [Fact]
        public void ABadValueThrowsAndChangesNothing()
        {
            StatusModifier lStatus = Body();

            // mass comes first with a valid value yet stays 2.5, so one unreadable value leaves
            // every field unchanged.
            Assert.Throws<FormatException>(() => lStatus.SetStatus("\"mass\":9;\"useGravity\":maybe"));

            Assert.Equal(2.5f, lStatus.GetComponent<Rigidbody>().mass);
        }

        #endregion

        #region Easing and stand maths

        [Fact]
        public void EveryCurveGoesFromZeroToOne()
        {
            foreach (Func<float, float> lCurve in new Func<float, float>[]
            {
                EasingTools.EaseInQuad, EasingTools.EaseInExpo, EasingTools.EaseInOutSine, EasingTools.EaseInSine, EasingTools.EaseInOutQuad,
                EasingTools.EaseInOutCubic, EasingTools.EaseInOutQuart, EasingTools.EaseInBack, EasingTools.EaseInOutBack, EasingTools.EaseInCubic,
                EasingTools.EaseInOutElastic, EasingTools.EaseOutBack, EasingTools.EaseOutCubic, EasingTools.EaseInQuint,
            })
            {
                // Compared to 4 decimal places, since float curves such as the exponential or
                // elastic ones need not land exactly on 0 and 1.
                Assert.Equal(0f, lCurve(0f), 4);
                Assert.Equal(1f, lCurve(1f), 4);
            }
            // In the first half, in-out quad is 2t², so 2 × 0.25² = 0.125.
            Assert.Equal(0.125f, EasingTools.EaseInOutQuad(0.25f), 4);
        }

        [Fact]
        public void BackCurvesOvershoot()
        {
            // Back curves leave the 0–1 range: above 1 near the end of the out curve, below 0 near
            // the start of the in curve, and both for in-out.
            Assert.True(EasingTools.EaseOutBack(0.7f) > 1f);
            Assert.True(EasingTools.EaseInBack(0.3f) < 0f);
            Assert.True(EasingTools.EaseInOutBack(0.1f) < 0f && EasingTools.EaseInOutBack(0.9f) > 1f);
        }

        [Fact]
        public void EluIsTheIdentityAboveZeroAndTendsToMinusOneBelow()
        {
            // Elu is x for x > 0 and eˣ − 1 otherwise: Elu(-1) = e⁻¹ − 1 ≈ -0.632, and Elu(-20) is
            // -1 to 4 places.
            Assert.Equal(2f, EasingTools.Elu(2f));
            Assert.Equal(-0.632f, EasingTools.Elu(-1f), 3);
            Assert.Equal(-1f, EasingTools.Elu(-20f), 4);
        }

        [Fact]
        public void StandEffectAddsAndMultipliesRoundingUp()
        {
            // AddPower sums, 5 + 2 = 7. MultiplyPower rounds up: 5 × 1.5 = 7.5 gives 8, while the
            // exact 4 × 2 = 8 stays 8.
            Assert.Equal(7, StandEffect.AddPower(5, 2));
            Assert.Equal(8, StandEffect.MultiplyPower(5, 1.5f));
            Assert.Equal(8, StandEffect.MultiplyPower(4, 2f));
        }

        #endregion

        #region Input validators

        /// <summary>Types pTyped into pText one character at a time, as an input field calls its validator.</summary>
        private static (string pText, int pPos) Type(TMP_InputValidator pValidator, string pTyped, string pText = "")
        {
            // The caret starts at the end of the given text, as when typing onto an existing
            // value.
            int lPos = pText.Length;
            foreach (char lChar in pTyped) pValidator.Validate(ref pText, ref lPos, lChar);
            return (pText, lPos);
        }

        [Fact]
        public void TheDigitValidatorKeepsDigitsOnly()
        {
            TMP_DigitValidator lValidator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
            string lText = "12";
            int lPos = 2;

            // A rejected character is returned as char 0. Typing "3x4-" after "12" keeps only 3
            // and 4, so the text becomes "1234" with the caret at 4.
            Assert.Equal((char)0, lValidator.Validate(ref lText, ref lPos, 'a'));
            Assert.Equal(("1234", 4), Type(lValidator, "3x4-", "12"));
        }

        [Fact]
        public void ThePhoneValidatorFormatsTenDigitsAndStopsAtFourteenCharacters()
        {
            TMP_PhoneNumberValidator lValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();

            // Ten digits come out as 14 characters with the brackets, space and dash added. A
            // fifteenth character is refused, and so is '-' typed after "(12".
            Assert.Equal(("(123) 456-7890", 14), Type(lValidator, "1234567890"));
            Assert.Equal(("(123) 456-7890", 14), Type(lValidator, "5", "(123) 456-7890"));
            string lText = "(12";
            int lPos = 3;
            Assert.Equal((char)0, lValidator.Validate(ref lText, ref lPos, '-'));
            Assert.Equal("(12", lText);
        }

        [Fact]
        public void ThePhoneValidatorAddsThePunctuationMissingAtEachLength()
        {
            TMP_PhoneNumberValidator lValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();

            // The validator adds whatever punctuation is missing for the current length: ") "
            // after "(123", a space after "(123)", and "-" after "(123) 456".
            Assert.Equal(("(5", 2), Type(lValidator, "5", "("));
            Assert.Equal(("(123) 4", 7), Type(lValidator, "4", "(123"));
            Assert.Equal(("(123) 4", 7), Type(lValidator, "4", "(123)"));
            Assert.Equal(("(123) 456-7", 11), Type(lValidator, "7", "(123) 456"));
        }

        #endregion

        #region Dropdown sample

        [Fact]
        public void TheDropdownButtonShowsTheSelectionOrAsksForOne()
        {
            World.Start();
            TMP_Dropdown lPlain = Make<TMP_Dropdown>(), lWithPlaceholder = Make<TMP_Dropdown>();
            TextMeshProUGUI lText = Make<TextMeshProUGUI>();
            DropdownSample lSample = Make<DropdownSample>(("text", lText), ("dropdownWithoutPlaceholder", lPlain), ("dropdownWithPlaceholder", lWithPlaceholder));

            // A value of -1 on the placeholder dropdown means nothing is chosen, which yields the
            // error text.
            lWithPlaceholder.value = -1;
            lSample.OnButtonClick();
            Assert.Equal("Error: Please make a selection", lText.text);

            lPlain.value = 2;
            lWithPlaceholder.value = 0;
            lSample.OnButtonClick();
            // The text is "Selected values:\n" followed by the plain dropdown's value, " - ", and
            // the placeholder dropdown's value.
            Assert.Equal("Selected values:\n2 - 0", lText.text);
        }

        #endregion

        #region Analytics start

        [Fact]
        public void AnalyticsStartTheServicesUnderTheirEnvironmentAndTheFirstManagerStays()
        {
            World.Start();
            // One frame lets the AnalyticsManager started with the world initialise Unity services
            // under "production".
            Game.Run(Game.FRAME);
            Assert.Equal(ServicesInitializationState.Initialized, UnityServices.State);
            Assert.Equal("production", UnityServices.EnvironmentName);
            AnalyticsManager lFirst = AnalyticsManager.Instance;
            Assert.True(lFirst);

            // Logs is called just before the second manager is made, so the list holds only what
            // follows. That manager asks for development, yet the environment and the Instance
            // both stay as they were.
            List<string> lLogs = World.Logs();
            Make<AnalyticsManager>(("environment", Environment.development));
            Game.Run(Game.FRAME);

            Assert.Equal("production", UnityServices.EnvironmentName);
            Assert.Same(lFirst, AnalyticsManager.Instance);
            Assert.Contains("Try to create another AnalyticsManager instance", lLogs);
        }

        #endregion
    }
}
