using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Tuning;

namespace XtuCLI.Model
{
    /// <summary>
    /// The service's tuning controls, and tuning one of them.
    /// </summary>
    public class TuningInfo
    {
        private readonly TuningLibrary tuning = TuningLibrary.Instance;

        public List<ClientTuningControl> GetAvailableControls()
        {
            return this.tuning.GetAvailableControls();
        }

        /// <summary>
        /// Null when no control has this id.
        /// </summary>
        public ClientTuningControl GetClientTuningControl(uint id)
        {
            return GetAvailableControls().FirstOrDefault(control => control.Id == id);
        }

        /// <summary>
        /// Proposes and applies one value. False when the service rejects it, or when it waits
        /// for a reboot, which systemReboot then tells.
        /// </summary>
        public bool Tune(uint id, decimal value, out bool systemReboot)
        {
            List<ClientTuningProposalResult> results;
            bool hasFailedValue;
            var proposal = new ClientTuningProposal() { Id = id, Value = value };
            this.tuning.ProposeChange(new List<ClientTuningProposal>() { proposal }, out results, out hasFailedValue);
            systemReboot = !hasFailedValue && results.Any(result => result.RebootRequired);
            if (hasFailedValue || systemReboot)
                return false;

            this.tuning.ApplyChanges(false);
            return true;
        }
    }
}
