using System.ServiceModel;
namespace KactusDiscovery
{
    // Opens a WCF net.tcp channel of contract T to the application server at host and port.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            // The endpoint path is the contract name without its leading "I", so IKNmNcconWCF is
            // reached at /KNmNcconWCF.
            string name = typeof(T).Name.StartsWith("I") ? typeof(T).Name.Substring(1) : typeof(T).Name;
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + host + ":" + port + "/" + name));
            Channel = factory.CreateChannel();
        }
    }
}
