/*
 * Shows a confirmation panel whose header, warning text and two callbacks come from an
 * ApplyPanelData passed on open. Apply, or Cancel by button or by Escape while open, closes the
 * panel, runs the matching callback and then drops both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UI.Extentions;

namespace UI
{

    public class ApplyPanel : UIPanel
    {
        [SerializeField] private TMP_Text _headerText;
        [SerializeField] private TMP_Text _warningText;
        [SerializeField] private Button _applyButton;
        [SerializeField] private Button _cancelButton;

        private System.Action _onApplyAction;
        private System.Action _onCancelAction;

        protected override void InternalInit()
        {
            // Sound listeners are added before the action listeners, so the click sound is
            // registered to play first.
            _applyButton.AddListener(UISystem.soundsController.PlayBtnSound);
            _cancelButton.AddListener(UISystem.soundsController.PlayBtnSound);
            _applyButton.AddListener(OnApplyClick);
            _cancelButton.AddListener(OnCancelClick);
        }

        protected override void InternalOpen(UIPanelData panelData)
        {
            // Fields change only when the data is an ApplyPanelData; otherwise the previous texts
            // and callbacks stay.
            if (CheckData(panelData, out ApplyPanelData applyPanelData))
            {
                _headerText.text = applyPanelData.HeaderText;
                _warningText.text = applyPanelData.WarningText;

                _onApplyAction = applyPanelData.OnApplyAction;
                _onCancelAction = applyPanelData.OnCancelAction;
            }
        }

        private void LateUpdate()
        {
            // Escape acts as Cancel but plays no button sound.
            if (IsOpen && Input.GetKeyDown(KeyCode.Escape))
            {
                OnCancelClick();
            }
        }

        private void OnApplyClick()
        {
            // The panel closes before the callback runs, and clearing afterwards stops a later
            // Escape or click from firing the old callback.
            Close();
            _onApplyAction?.Invoke();
            ClearCallbacks();
        }

        private void OnCancelClick()
        {
            Close();
            _onCancelAction?.Invoke();
            ClearCallbacks();
        }

        private void ClearCallbacks()
        {
            _onApplyAction = _onCancelAction = null;
        }
    }
}
