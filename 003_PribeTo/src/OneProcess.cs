/*
 * Tells whether another instance of the program answers on a WCF endpoint at a fixed localhost
 * HTTP address. IsProcessRunning builds a client channel to that address and calls IsConnect. A
 * reply means a listener answered, and any exception counts as not running. The class also
 * implements the same contract, where IsConnect always returns true.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Threading;

namespace PribeTo
{
    public class OneProcess : IOneProcess
    {
        /// <summary>
        /// The port is fixed, and the current process name ends the path, so each executable name
        /// gets its own address.
        /// </summary>
        static Uri serviceUri = new Uri(string.Format("http://localhost:49150/PribeTo/{0}", Process.GetCurrentProcess().ProcessName));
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
                EndpointAddress endpointAddress = new EndpointAddress(serviceUri);
                ChannelFactory<IOneProcess> channelFactory = new ChannelFactory<IOneProcess>(new BasicHttpBinding(), endpointAddress);
                IOneProcess channel = channelFactory.CreateChannel();
                try
                {
                    return channel.IsConnect();
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Abort tears down the factory and its channel without a graceful close,
                    // whether the call succeeded or threw.
                    channelFactory.Abort();
                }
            }
        }

        public static OneProcess Open()
        {
            return null;
        }

    }
}
