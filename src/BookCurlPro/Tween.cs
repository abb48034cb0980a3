/*
 * Runs one quadratic ease-out per GameObject. ValueTo reuses or adds the Tween component, resets
 * its state and enables it. Each frame Update then advances time and passes the eased value to the
 * update callback. When the duration is reached it sends the end value, disables itself and calls
 * finish.
 */
using System;
using UnityEngine;
namespace BookCurlPro
{
    public class Tween : MonoBehaviour
    {
        private Vector3 from;
        private Vector3 to;
        private float duration;
        private Action<Vector3> update;
        private Action finish;
        private float elapsedtime;
        private bool working;

        /// <summary>
        /// Starting a new tween on the same object replaces the running one's callbacks, so the
        /// earlier finish is not called; the returned vector is always zero.
        /// </summary>
        public static Vector3 ValueTo(GameObject obj, Vector3 from, Vector3 to, float duration, Action<Vector3> update = null, Action finish = null)
        {
            Tween tween = obj.GetComponent<Tween>();
            if (!tween)
                tween = obj.AddComponent<Tween>();

            tween.elapsedtime = 0.0f;
            tween.working = true;
            tween.enabled = true;
            tween.from = from;
            tween.to = to;
            tween.duration = duration;
            tween.update = update;
            tween.finish = finish;
            return Vector3.zero;
        }

        private static Vector3 QuadOut(Vector3 start, Vector3 end, float duration, float elapsedTime)
        {
            if (elapsedTime >= duration)
                return end;

            // Equals start plus (end minus start) times t(2 minus t), where t is elapsed over
            // duration; from 0 to 10 at t = 0.5 this gives 7.5.
            return ((elapsedTime / duration) * (elapsedTime / duration - 2f) * (-(end - start))) + start;
        }

        void Update()
        {
            if (working)
            {
                elapsedtime += Time.deltaTime;
                Vector3 val = QuadOut(from, to, duration, elapsedtime);
                if (update != null)
                {
                    update.Invoke(val);
                }

                if (elapsedtime >= duration)
                {
                    working = false;
                    enabled = false;
                    if (finish != null)
                    {
                        finish();
                    }
                }
            }
        }
    }
}
