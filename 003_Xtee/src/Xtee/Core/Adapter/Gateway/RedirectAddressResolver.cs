using log4net;
using Xtee.Core.Adapter.Gateway.Config;
using Xtee.Core.Adapter.Service.Config;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace Xtee.Core.Adapter.Gateway
{
    public class RedirectAddressResolver
    {
        private static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly Dictionary<string, string> cachedRedirectAddresses = new Dictionary<string, string>();

        private static readonly object cachedRedirectAddressesLock = new object();

        private readonly IRedirectionCollection conf;

        private delegate IPHostEntry GetHostEntryHandler(string ip);

        public RedirectAddressResolver(IRedirectionCollection conf)
        {
            this.conf = conf;
        }

        private static string GetHostName(string hostOrIp)
        {
            try
            {

                GetHostEntryHandler dlg = Dns.GetHostEntry;
                var result = dlg.BeginInvoke(hostOrIp, null, null);
                if (result.AsyncWaitHandle.WaitOne(100, false))
                {
                    return dlg.EndInvoke(result).HostName;
                }
                return hostOrIp;
            }
            catch (Exception)
            {
                return hostOrIp;
            }
        }

       
        public bool IsDestinationLoopBack(IXteeOperationInfo operationInfo, Uri requestUrl)
        {
            foreach (IXteeRedirectConfigElement element in this.conf)
            {
                if ((element.Producer == operationInfo.Producer) && (element.Name == operationInfo.Name) && (element.Version == operationInfo.Version))
                {
                    var destinationHostName = GetHostName(element.DestinationUri.Host);
                    var requestUriHostName = GetHostName(requestUrl.Host);

                    if (destinationHostName == requestUriHostName)
                    {
                        bool isSameEndpoint = (element.DestinationUri.Port == requestUrl.Port) && (element.DestinationUri.AbsolutePath == requestUrl.AbsolutePath);
                        if (isSameEndpoint)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public string ResolveAddress(IXteeOperationInfo operationInfo, string ipAddress, Uri requestUri)
        {
            RedirectAddressResolver.Validate(ipAddress, requestUri);

            lock (cachedRedirectAddressesLock)
            {
                var key = RedirectAddressResolver.GetCacheKeyName(operationInfo, ipAddress, requestUri);
                if (cachedRedirectAddresses.ContainsKey(key))
                {
                    return cachedRedirectAddresses[key];
                }

                //Checks for endless loop
                bool isLoopBack = this.IsDestinationLoopBack(operationInfo, requestUri);
                if (isLoopBack)
                {
                    throw new InvalidOperationException("Cannot redirect to itself![" + operationInfo + "] [" + requestUri + "] ");
                }

                var destinationAddress = this.GetIPSpecificDestination(operationInfo, ipAddress);
                if (destinationAddress != null)
                {
                    if (Log.IsInfoEnabled)
                    {
                        Log.Info("Resolved destination address : [" + destinationAddress + "] ");
                    }

                    lock (cachedRedirectAddressesLock)
                    {
                        cachedRedirectAddresses.Add(key, destinationAddress);
                    }

                    return destinationAddress;
                }

               
                destinationAddress = this.GetDestinationUrlByOperationInfo(operationInfo);
                if (destinationAddress == null)
                {
                    destinationAddress = this.GetDestinationByProducer(operationInfo);
                }
                if (Log.IsInfoEnabled && (destinationAddress != null) && (destinationAddress.Length > 0))
                {
                    Log.Info("Resolved destination address : [" + destinationAddress + "] ");
                }

                lock (cachedRedirectAddressesLock)
                {
                    cachedRedirectAddresses.Add(key, destinationAddress);
                }

                return destinationAddress;
            }
        }

        private static string GetCacheKeyName(IXteeOperationInfo operationInfo, string ipAddress, Uri requestUri)
        {
            return ipAddress + operationInfo + requestUri;
        }


        private static void Validate(string ipAddress, Uri requestUri)
        {
            if (requestUri == null)
            {
                throw new ArgumentNullException("requestUri");
            }
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }
        }

        private string GetDestinationByProducer(IXteeOperationInfo operationInfo)
        {
            foreach (IXteeRedirectConfigElement element in this.conf)
            {
                if (((element.Producer == operationInfo.Producer) && string.IsNullOrEmpty(element.Name)) && (string.IsNullOrEmpty(element.Version) && string.IsNullOrEmpty(element.Host)))
                {
                    return element.DestinationUrl;
                }
            }
            return null;
        }

        private string GetDestinationUrlByOperationInfo(IXteeOperationInfo operationInfo)
        {
            foreach (IXteeRedirectConfigElement element in this.conf)
            {
                if (((element.Producer == operationInfo.Producer) && (element.Name == operationInfo.Name)) && ((element.Version == operationInfo.Version) && string.IsNullOrEmpty(element.Host)))
                {
                    return element.DestinationUrl;
                }
            }
            return null;
        }

        private string GetIPSpecificDestination(IXteeOperationInfo operationInfo, string ipAddress)
        {


            if (ipAddress == null)
            {
                return null;
            }
            foreach (IXteeRedirectConfigElement element in this.conf)
            {
                if (
                    (element.Host == ipAddress) && 
                    (element.Producer == operationInfo.Producer) && 
                    (element.Name == operationInfo.Name) && 
                    (element.Version == operationInfo.Version))
                {
                    return element.DestinationUrl;
                }

                var requestHostName = GetHostName(ipAddress);
                var configHostName = GetHostName(element.Host);

                if ((configHostName == requestHostName) && (element.Producer == operationInfo.Producer) && (element.Name == operationInfo.Name) && (element.Version == operationInfo.Version))
                {
                    return element.DestinationUrl;
                }
            }
            return null;
        }
    }
}
