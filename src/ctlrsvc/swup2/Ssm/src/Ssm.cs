/*
 * Registers itself with the connector on construction, then on Connect joins the system state
 * manager as client "Swup2" and signs up for prepare-shutdown callbacks. When the manager calls
 * PrepareForShutdown, subscribers to the event run under the active object's lock, and the
 * shutdown server is then told preparation is finished. Subscriptions live in an EventData reached
 * only through mOuter with a lock held. SystemReboot and PrepareForShutdown use fields that are
 * set in Connect, so Connect must come first.
 */
using Ixvera.Ctlrsvc.Swup;
using Ixvera.IFace.AO;
using Ixvera.IFace.Pri2;
using Ixvera.IFace.Ssm2i;
using Ixvera.Proglibs.Dus;

internal struct Defines
{
    public const string ModuleName = "SWUP2";
}

namespace Ixvera.Ctlrsvc.Swup
{
    public class SwupSsm : Module, ISwupSsm, IShutdownClient
    {
        /// <summary>
        /// Both accessors take the active object lock, so the subscriber list is only changed while
        /// locked.
        /// </summary>
        public event OnPrepareForShutdownEvent OnPrepareForShutDownEventHandler
        {
            add
            {
                using (IActiveLock lck = mActiveObject.Lock())
                {
                    mOuter.Get(lck).mOnPrepareForShutDownEventHandler += value;
                }
            }
            remove
            {
                using (IActiveLock lck = mActiveObject.Lock())
                {
                    mOuter.Get(lck).mOnPrepareForShutDownEventHandler -= value;
                }
            }
        }

        public SwupSsm()
        {
            Dus.Trace2("Constructor SwupSsm");

            mActiveObject = ActiveObjectFactory.CreateActiveObject();
            mOuter = mActiveObject.CreateOuter(new EventData());

            /* Register the function so that the SWUP can reference this object. */
            Connector.GetInstance().SetISwupSsm(this);
        }

        protected override void Connect()
        {
            Dus.Trace2("Connect Ssm");

            /* Build the connect sequence */
            mSsmServer = SsmManagerConnector.Connect();
            mSsmServerSession = mSsmServer.RegisterClient("Swup2");
            // The returned shutdown server is kept so that PrepareForShutdown can confirm back to
            // it.
            mShutdownServer = mSsmServerSession.RegisterPrepareShutdown(this);

            ConfirmConnect();
        }

        protected override void Disconnect()
        {
            // Disconnect clears the manager and session references but leaves mShutdownServer set.
            mSsmServerSession.UnregisterClient();
            mSsmServerSession = null;
            mSsmServer = null;

            ConfirmDisconnect();
        }

        protected override void Terminate()
        {
            Connector.GetInstance().ClearISwupSsm();

            /* Confirm termination */
            ConfirmTerminate();
        }

        public void SystemReboot()
        {
            mSsmServerSession.ShutdownRequest(ShutdownMode.Reboot);
        }

        public void PrepareForShutdown(
            ShutdownMode mode)
        {
            Dus.Trace2("Prepare for shutdown...");

            using (IActiveLock lck = mActiveObject.Lock())
            {
                // Handlers run synchronously while the lock is held, so the confirmation below is
                // sent only after every subscriber returns.
                mOuter.Get(lck).Fire();
            }

            Dus.Trace2("Shutdown completed");

            mShutdownServer.ShutdownPrepared();
        }

        public void Dispose()
        { }

        private readonly IActiveObject mActiveObject;
        private ISsmManager mSsmServer;
        private IServerSession mSsmServerSession;
        private IShutdownServer mShutdownServer;

        #region Events

        private class EventData
        {
            internal event OnPrepareForShutdownEvent mOnPrepareForShutDownEventHandler;

            internal void Fire()
            {
                // Reading the delegate once into a local means the null check and the call see the
                // same value; with no subscribers Fire does nothing.
                OnPrepareForShutdownEvent handler = mOnPrepareForShutDownEventHandler;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        /// <summary>
        /// EventData is reachable only through Get with an active lock.
        /// </summary>
        private readonly Outer<EventData> mOuter;

        #endregion
    }
}
