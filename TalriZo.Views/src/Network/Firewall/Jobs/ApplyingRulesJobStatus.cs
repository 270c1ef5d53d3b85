/*
 * Immutable snapshot of a rules job for progress reporting. Running builds a running status with
 * text and percent, and Empty builds the idle one sent when the job ends.
 */
namespace TalriZo.Views.Network.Firewall.Jobs {
    public class ApplyingRulesJobStatus {
        public bool IsRunning { get; }

        public string StatusText { get; }

        public int Progress { get; }

        public ApplyingRulesJobStatus(string statusText, int progress, bool isRunning) {
            StatusText = statusText;
            Progress = progress;
            IsRunning = isRunning;
        }

        public static ApplyingRulesJobStatus Empty() => new ApplyingRulesJobStatus("", 0, false);

        public static ApplyingRulesJobStatus Running(string statusText, int progress) => new ApplyingRulesJobStatus(statusText, progress, true);
    }
}
