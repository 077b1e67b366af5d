using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the app server at net.tcp://{host}:{port}/. The contract
    /// requires sessions, which net.tcp gives.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            this.Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + host + ":" + port + "/")).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
