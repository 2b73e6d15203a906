/*
 * Reports whether the device has a connected network by reading the active network info from the
 * ConnectivityManager it is given.
 */
using System;
using Android.Net;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;

namespace com.cynelin.co.app.AndroidServices
{
    public class NetworkManager : INetworkManager
    {
        private readonly ConnectivityManager _connectivityManager;

        public NetworkManager(ConnectivityManager connectivityManager)
        {
            _connectivityManager = connectivityManager;
        }

        private void _connectivityManager_DefaultNetworkActive(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns false when no network is active (null info), and otherwise returns that
        /// network's connected flag.
        /// </summary>
        public bool IsConnected()
        {
            var net = _connectivityManager.ActiveNetworkInfo;

            return net != null && net.IsConnected;
        }
    }
}
