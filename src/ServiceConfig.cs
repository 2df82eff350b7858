/*
 * Reads a server value and a protocol name from a current-user registry key and turns them into a
 * WCF endpoint address with a matching binding. GetServiceConfig calls ObtenerDireccion first, and
 * the Binding and Endpoint properties stay null until GetServiceConfig has run. The TCP protocol
 * gets an unsecured NetTcpBinding, and every other value gets a WSHttpBinding.
 */
using System.ServiceModel;
using System;
using Microsoft.Win32;
using System.ServiceModel.Channels;

namespace KactusDiscovery
{
    public class ServiceConfig
    {
        private Binding binding;

        /// <summary>
        /// Obtiene el binding de conexión configurado.
        /// </summary>
        public Binding Binding
        {
            get { return binding; }
        }

        private EndpointAddress endpoint;

        /// <summary>
        /// Obtiene la direccion endpoint de conexión configurada.
        /// </summary>
        public EndpointAddress Endpoint
        {
            get { return endpoint; }
        }


        private string protocolo;

        public string Protocolo
        {
            get { return protocolo; }
        }

        private string servidor;

        public string Servidor
        {
            get { return servidor; }
        }

        public void ObtenerDireccion()
        {
            RegistryKey claveRegistro = Registry.CurrentUser.OpenSubKey("CoSymUndoAsq", false);
            servidor = (string)claveRegistro.GetValue("CusVerB");
            // This local holds the raw registry value and hides the field, which receives the URI
            // scheme: HTTP becomes http, HTTPS becomes https and TCP becomes net.tcp. Any other
            // value leaves the field unchanged.
            string protocolo = (string)claveRegistro.GetValue("protocolo");
            claveRegistro.Close();

            if (protocolo == "HTTP")
                this.protocolo = "http";
            else if (protocolo == "HTTPS")
                this.protocolo = "https";
            else if (protocolo == "TCP")
                this.protocolo = "net.tcp";
        }

        public void GetServiceConfig()
        {
            ObtenerDireccion();
            endpoint = new EndpointAddress(protocolo + "://" + servidor);

            if (protocolo == "net.tcp")
            {
                NetTcpBinding bind = new NetTcpBinding(SecurityMode.None);

                bind.MaxReceivedMessageSize = int.MaxValue;
                // int.MaxValue milliseconds is 2,147,483,647 ms, about 24.8 days, while the other
                // timeouts use TimeSpan.MaxValue.
                bind.SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
                bind.ReaderQuotas.MaxArrayLength = int.MaxValue;
                bind.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                bind.ReceiveTimeout = TimeSpan.MaxValue;
                bind.OpenTimeout = TimeSpan.MaxValue;
                bind.CloseTimeout = TimeSpan.MaxValue;
                bind.MaxBufferSize = int.MaxValue;
                bind.MaxBufferPoolSize = int.MaxValue;

                this.binding = bind;
            }
            else
            {
                // Only the https scheme gets transport security, and the true argument turns on
                // reliable sessions. This branch also handles a protocol that is unset or matched
                // nothing.
                WSHttpBinding bind = new WSHttpBinding(protocolo == "https" ? SecurityMode.Transport : SecurityMode.None, true);

                bind.MaxReceivedMessageSize = int.MaxValue;
                bind.SendTimeout = TimeSpan.MaxValue;
                bind.MaxBufferPoolSize = int.MaxValue;
                bind.ReaderQuotas.MaxArrayLength = int.MaxValue;
                bind.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                bind.ReceiveTimeout = TimeSpan.MaxValue;
                bind.OpenTimeout = TimeSpan.MaxValue;
                bind.CloseTimeout = TimeSpan.MaxValue;

                this.binding = bind;
            }
        }
    }
}
