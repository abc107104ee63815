using UnityEngine;

namespace UI
{
    public class UISystem : MonoBehaviour
    {
        public static UISystem Instance { get; private set; }

        public SoundsController soundsController;
        [SerializeField] private UIPanel[] _panels;

        private void Awake()
        {
            Instance = this;
            foreach (var panel in _panels)
            {
                panel.Init(this);
            }
        }

        private void Start()
        {
            foreach (var panel in _panels)
            {
                panel.StartPanel();
            }
        }

        public void OpenPanel(PanelType panelType, UIPanelData data = null)
        {
            foreach (var panel in _panels)
            {
                if (panel.PanelType == panelType)
                {
                    panel.Open(data);
                    return;
                }
            }
            Debug.LogError("UISystem.OpenPanel error: no " + panelType + " in this scene");
        }
    }
}
