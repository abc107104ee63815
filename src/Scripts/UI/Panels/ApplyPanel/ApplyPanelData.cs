/*
 * Carries the texts and callbacks for ApplyPanel. Instances come from a pool, and cleaning nulls
 * only the two callbacks, so the texts stay until they are overwritten.
 */
using UnityEngine;

namespace UI
{

    public class ApplyPanelData : UIPanelData
    {
        public string HeaderText;
        public string WarningText;
        public System.Action OnApplyAction;
        public System.Action OnCancelAction;

        protected override void InternalClean()
        {
            OnApplyAction = null;
            OnCancelAction = null;
        }


        public static ApplyPanelData Get()
        {
            return Pool<ApplyPanelData>.Get();
        }
    }
}
