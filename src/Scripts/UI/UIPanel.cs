using System.Collections;
using UnityEngine;

namespace UI
{
    public abstract class UIPanel : MonoBehaviour
    {
        [SerializeField] private PanelType _panelType;

        public PanelType PanelType => _panelType;
        public bool IsOpen => gameObject.activeSelf;
        protected UISystem UISystem { get; private set; }
        protected FadingImage FadingImage => GameCore.FadingImage;

        public void Init(UISystem uiSystem)
        {
            UISystem = uiSystem;
            InternalInit();
        }

        public void StartPanel()
        {
            InternalStart();
        }

        public void Open(UIPanelData data = null)
        {
            gameObject.SetActive(true);
            InternalOpen(data);
        }

        public void Close()
        {
            InternalClose();
            gameObject.SetActive(false);
        }

        protected virtual void InternalInit()
        {
        }

        protected virtual void InternalStart()
        {
        }

        protected virtual void InternalOpen(UIPanelData panelData)
        {
        }

        protected virtual void InternalClose()
        {
        }

        protected bool CheckData<T>(UIPanelData data, out T panelData) where T : UIPanelData
        {
            panelData = data as T;
            if (panelData == null)
            {
                Debug.LogError(GetType().Name + ".CheckData error: " + typeof(T).Name + " expected");
            }
            return panelData != null;
        }

        protected void DoMove(RectTransform rect, Vector2 from, Vector2 to, float time, float step, System.Action callback)
        {
            StartCoroutine(Move(rect, from, to, time, step, callback));
        }

        private IEnumerator Move(RectTransform rect, Vector2 from, Vector2 to, float time, float step, System.Action callback)
        {
            for (float passed = 0; passed < time; passed += step)
            {
                rect.anchoredPosition = Vector2.Lerp(from, to, passed / time);
                yield return new WaitForSeconds(step);
            }
            rect.anchoredPosition = to;
            callback?.Invoke();
        }
    }
}
