/*
 * Defines the reboot contract with its shutdown-notice event, and a process-wide registry that
 * holds at most one implementation, reached through the single static instance.
 */
namespace Ixvera.Ctlrsvc.Swup
{
    public delegate void OnPrepareForShutdownEvent();

    public interface ISwupSsm
    {
        event OnPrepareForShutdownEvent OnPrepareForShutDownEventHandler;

        void SystemReboot();
    }

    public class Connector
    {
        public static Connector GetInstance()
        {
            return mInstance;
        }

        public void SetISwupSsm(ISwupSsm swupSsm)
        {
            mSwupSsm = swupSsm;
        }

        public void ClearISwupSsm()
        {
            mSwupSsm = null;
        }

        /// <summary>
        /// Gives null before any SetISwupSsm call and after ClearISwupSsm; each later Set replaces
        /// the earlier one.
        /// </summary>
        public ISwupSsm GetISwupSsm()
        {
            return mSwupSsm;
        }

        private static readonly Connector mInstance = new();
        private ISwupSsm mSwupSsm;
    }
}
