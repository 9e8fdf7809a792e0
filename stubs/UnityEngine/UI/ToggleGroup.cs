// Stand-in for UnityEngine.UI.ToggleGroup: keeps at most one of its toggles on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles_ = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles_.Contains(toggle)) toggles_.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            toggles_.Remove(toggle);
        }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered with the group, but
        /// this stub skips that check and turns the other toggles off anyway.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var other in toggles_.ToArray()) {
                if (other != toggle) other.Set(false, sendCallback);
            }
        }

        public bool AnyTogglesOn()
        {
            return toggles_.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles_.Where(t => t.isOn);
        }

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var toggle in toggles_.ToArray()) toggle.isOn = false;
            allowSwitchOff = oldAllowSwitchOff;
        }
    }
}
