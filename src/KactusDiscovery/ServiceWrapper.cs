using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the app server at net.tcp://{valueA}:{valueB}/, where
    /// valueA is the server's host name and valueB its port. The contract requires sessions, which
    /// net.tcp gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            this.Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/")).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
