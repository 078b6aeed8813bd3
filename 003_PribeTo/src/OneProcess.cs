using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Threading;

namespace PribeTo
{
    public class OneProcess : IOneProcess
    {
        static Uri tcpUri = new Uri(string.Format("http://localhost:49150/PribeTo/{0}", Process.GetCurrentProcess().ProcessName));
        public void SetProcessArgs(string[] s)
        {
        }
        public bool IsConnect()
        {
            return true;
        }

        public static bool IsProcessRunning
        {
            get
            {
                EndpointAddress endpointAddress = new EndpointAddress(tcpUri);
                ChannelFactory<IOneProcess> channelService = new ChannelFactory<IOneProcess>(new BasicHttpBinding(), endpointAddress);
                IOneProcess ios1 = channelService.CreateChannel();
                try
                {
                    return ios1.IsConnect();
                }
                catch
                {
                    return false;
                }
                finally
                {
                    channelService.Abort();
                }
            }
        }

        public static OneProcess Open()
        {
            return null;
        }

    }
}
