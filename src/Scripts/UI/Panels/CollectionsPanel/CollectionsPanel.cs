/*
 * Collections menu panel. The back button, or Escape while it is open, closes it and opens the
 * main menu panel with no data.
 */
using UI.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

    public class CollectionsPanel : UIPanel
    {
        [SerializeField] private Button _postersButton;
        [SerializeField] private Button _achievementsButton;
        [SerializeField] private Button _devGalleryButton;
        [SerializeField] private Button _backButton;

        protected override void InternalInit()
        {
            _backButton.AddListener(BackToMenu);
        }

        private void LateUpdate()
        {
            // The IsOpen check keeps Escape from acting while the panel is closed.
            if (IsOpen && Input.GetKeyDown(KeyCode.Escape))
            {
                BackToMenu();
            }
        }

        private void BackToMenu()
        {
            Close();
            UISystem.OpenPanel(PanelType.MainMenuPanel, null);
        }
    }
}
