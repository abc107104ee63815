/*
 * Scrolls the credits on its own while the panel is open, and returns to the main menu on the back
 * button or Escape.
 */
using UI.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

    public class CreditsPanel : UIPanel
    {
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private Button _backButton;
        [SerializeField] private float _velocity = .02f;

        private bool _movingCredits;

        protected override void InternalInit()
        {
            _backButton.AddListener(UISystem.soundsController.PlayBtnSound);
            _backButton.AddListener(BackToMenu);
            _movingCredits = false;
        }

        protected override void InternalOpen(UIPanelData panelData)
        {
            // Each open restarts the scroll from value 1.
            _scrollbar.value = 1;
            _movingCredits = true;
        }

        protected override void InternalClose()
        {
            _movingCredits = false;
        }

        private void Update()
        {
            if (_movingCredits)
            {
                // The value drops by _velocity per second of scaled time. At the default 0.02 it
                // goes from 1 to 0 in 50 seconds, and the Scrollbar then keeps it clamped at 0.
                _scrollbar.value -= _velocity * Time.deltaTime;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackToMenu();
            }
        }

        public void BackToMenu()
        {
            Close();
            UISystem.OpenPanel(PanelType.MainMenuPanel, null);
        }
    }
}
