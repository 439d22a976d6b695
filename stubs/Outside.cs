// Stand-ins for the module's outside parts.
using System;
using System.Threading;

namespace Ixvera.IFace.AO
{
    public interface IActiveLock : IDisposable
    {
    }
    public interface IActiveObject
    {
        IActiveLock Lock();
        Outer<T> CreateOuter<T>(T data);
    }
    public class ActiveObjectFactory : IActiveObject, IActiveLock
    {
        public static IActiveObject CreateActiveObject() => new ActiveObjectFactory();
        public IActiveLock Lock()
        {
            Monitor.Enter(this);
            return this;
        }
        public void Dispose() => Monitor.Exit(this);
        public Outer<T> CreateOuter<T>(T data) => new(data);
    }
    public class Outer<T>(T data)
    {
        public T Get(IActiveLock lck) => data;
    }
}

namespace Ixvera.IFace.Pri2
{
    public abstract class Module
    {
        public string State { get; private set; }
        public void Start() => Connect();
        public void Stop()
        {
            Disconnect();
            Terminate();
        }
        protected abstract void Connect();
        protected abstract void Disconnect();
        protected abstract void Terminate();
        protected void ConfirmConnect() => State = "Connected";
        protected void ConfirmDisconnect() => State = "Disconnected";
        protected void ConfirmTerminate() => State = "Terminated";
    }
}

namespace Ixvera.IFace.Ssm2i
{
    public enum ShutdownMode
    {
        Reboot
    }
    public interface IShutdownClient
    {
        void PrepareForShutdown(ShutdownMode mode);
    }
    public interface IShutdownServer
    {
        void ShutdownPrepared();
    }
    public interface IServerSession
    {
        IShutdownServer RegisterPrepareShutdown(IShutdownClient client);
        void ShutdownRequest(ShutdownMode mode);
        void UnregisterClient();
    }
    public interface ISsmManager
    {
        IServerSession RegisterClient(string name);
    }
    public class SsmManagerConnector : ISsmManager, IServerSession, IShutdownServer
    {
        public static ISsmManager Connect() => new SsmManagerConnector();
        string mName;
        IShutdownClient mClient;
        ShutdownMode mMode;
        public IServerSession RegisterClient(string name)
        {
            mName = name;
            return this;
        }
        public IShutdownServer RegisterPrepareShutdown(IShutdownClient client)
        {
            mClient = client;
            return this;
        }
        public void ShutdownRequest(ShutdownMode mode)
        {
            mMode = mode;
            mClient.PrepareForShutdown(mode);
        }
        public void ShutdownPrepared() => Console.WriteLine($"SSM: {mName} prepared, {mMode}");
        public void UnregisterClient() => Console.WriteLine($"SSM: {mName} unregistered");
    }
}

namespace Ixvera.Proglibs.Dus
{
    public static class Dus
    {
        public static void Trace2(string text) => Console.WriteLine(text);
    }
}
