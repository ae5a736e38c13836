/*
 * Spins a UI wheel onto a randomly chosen reward slot. StartSpin takes a duration and an item from
 * RewardSpinScript's SpinWheelSetup and computes a target angle of whole turns plus the item's
 * slot offset. A coroutine then eases the z rotation along an animation curve while a second curve
 * sets the sound pitch. At the end it snaps to the exact target, stores the item on
 * RewardSpinScript and hands control to RewardSpinUIHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

namespace VALRABEX.Plugins.RewardSpin
{
    public class SpinWheel : MonoBehaviour
    {
        /// <summary>
        /// Makes StartSpin ignore calls while a spin is running.
        /// </summary>
        private bool spinning = false;
        /// <summary>
        /// Degrees per slot; eight rewards give 45.
        /// </summary>
        private float anglePerItem;
        private int randomTime;
        private int itemNumber;

        [Header("Звук вращения")]
        public AudioSource soundWheel;

        [Header("Кривая анимации")]
        public bool useRandom = false;

        public AnimationCurve animationCurveSound;
        public AnimationCurve animationCurve;
        public List<AnimationCurve> animationCurves;

        [Header("Объект который вращаем")]
        private RectTransform transform;

        private static SpinWheel _instance;

        public static SpinWheel instance
        {
            get
            {
                if (!_instance)
                    _instance = FindObjectOfType<SpinWheel>();
                return _instance;
            }
        }

        private void Start()
        {
            transform = GetComponent<RectTransform>();
            SetupWheel();
        }

        void SetupWheel()
        {
            spinning = false;
            anglePerItem = 360f / RewardSpinScript.instance.spinWheelSetup.rewardsList.Length;
        }

        public void StartSpin()
        {
            if (!spinning)
            {
                // The int overload of Random.Range excludes the maximum, so durations run from
                // spinDurationMin to spinDurationMax minus one.
                randomTime = UnityEngine.Random.Range(RewardSpinScript.instance.spinWheelSetup.spinDurationMin, RewardSpinScript.instance.spinWheelSetup.spinDurationMax);
                itemNumber = RewardSpinScript.instance.spinWheelSetup.GetRandItem();

                // Example: speed 2, randomTime 3 and item 2 on 45° slots give 2*360*3 + 90 = 2250
                // degrees.
                float maxAngle = RewardSpinScript.instance.spinWheelSetup.speed * 360 * randomTime + itemNumber * anglePerItem;
                // The animation lasts five seconds per duration unit, which is 15 seconds in that
                // example.
                StartCoroutine(SpinTheWheel(5 * randomTime, maxAngle));
            }
        }
      
  
        IEnumerator SpinTheWheel(float time, float maxAngle)
        {
            Debug.Log("ROTATE 1");
            spinning = true;

            transform = GetComponent<RectTransform>();
            
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            // Turns the target into a distance from the current rotation, so the final absolute z
            // still equals the computed target.
            maxAngle -= startAngle;

            int animationCurveNumber = UnityEngine.Random.Range(0, animationCurves.Count);

            if (useRandom)
            {
                Debug.Log("Animation Curve №" + animationCurveNumber);
            }

            var animCurve = useRandom ? animationCurves[animationCurveNumber] : animationCurve;

            if (soundWheel)
            {
                soundWheel.loop = true;
                soundWheel.Play();
            }

            var tempEulerAngles = Vector3.zero;

            while (timer < time)
            {
                // The curve is sampled from 0 to 1 over the duration, and its value scales the
                // remaining distance.
                var angle = maxAngle * animCurve.Evaluate(timer / time);
                tempEulerAngles.z = angle + startAngle;
                transform.eulerAngles = tempEulerAngles;
                timer += Time.deltaTime;
                if (soundWheel)
                {
                    soundWheel.pitch = animationCurveSound.Evaluate(timer / time);
                }

                // Yielding 0 resumes the loop on the next frame.
                yield return 0;
            }
            // Snaps to the exact target, because the last frame's curve sample can fall short of
            // 1.
            tempEulerAngles.z = maxAngle + startAngle;
            transform.eulerAngles = tempEulerAngles;

            spinning = false;
            if (soundWheel)
            {
                soundWheel.Stop();
            }

            RewardPlayer();
        }

        void RewardPlayer()
        {
             
            // SpinCompleted reads itemNumber from RewardSpinScript, so it has to be stored before
            // that call.
            RewardSpinScript.instance.itemNumber = itemNumber;

            Debug.Log($"Вы выйграли приз №{itemNumber}: {RewardSpinScript.instance.rewardCount}");
            RewardSpinUIHandler.instance.SpinCompleted();
            RewardSpinUIHandler.instance.AddMoney(RewardSpinScript.instance.rewardCount);
        }
    }
}
