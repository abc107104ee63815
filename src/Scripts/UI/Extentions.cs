using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Extentions
{
    public static class UIExtentions
    {
        public static void AddListener(this Button button, UnityAction action)
        {
            button.onClick.AddListener(action);
        }

        public static void RemoveListener(this Button button, UnityAction action)
        {
            button.onClick.RemoveListener(action);
        }

        public static Coroutine DoWaiting(this MonoBehaviour behaviour, float seconds, Action callback)
        {
            return behaviour.StartCoroutine(Waiting(seconds, callback));
        }

        private static IEnumerator Waiting(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            callback?.Invoke();
        }
    }
}
