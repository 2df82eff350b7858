/*
 * Writes a protocol and a server under a current-user registry key, has ServiceConfig read them,
 * and checks the protocol name, binding type and endpoint it gives for TCP, HTTP and HTTPS. The
 * TCP binding is also used for a real call to a locally opened business server. Each check calls
 * Leer again, because every call deletes the key it wrote.
 */
using System.ServiceModel;
using Microsoft.Win32;
using ServidorNegocio;
using Xunit;

namespace KactusDiscovery.Tests
{
    public class PruebasServiceConfig
    {
        /// <summary>
        /// The key is deleted in finally, so it is removed even when GetServiceConfig throws. The
        /// returned object keeps the values it read before the deletion.
        /// </summary>
        static ServiceConfig Leer(string protocolo)
        {
            // CreateSubKey opens the key if it already exists, so values left by an earlier run
            // are overwritten instead of failing.
            using (RegistryKey clave = Registry.CurrentUser.CreateSubKey("CoSymUndoAsq"))
            {
                clave.SetValue("CusVerB", "localhost:8090");
                clave.SetValue("protocolo", protocolo);
            }
            try
            {
                var config = new ServiceConfig();
                config.GetServiceConfig();
                return config;
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree("CoSymUndoAsq");
            }
        }

        [Fact]
        public void LeeProtocoloServidorBindingYEndpointDelRegistro()
        {
            ServiceConfig tcp = Leer("TCP");
            Assert.Equal("net.tcp", tcp.Protocolo);
            Assert.Equal("localhost:8090", tcp.Servidor);
            Assert.IsType<NetTcpBinding>(tcp.Binding);
            // The endpoint holds only the scheme and server with a trailing slash and no service
            // path. That is why the channel below spells out the full Empleado.svc address.
            Assert.Equal("net.tcp://localhost:8090/", tcp.Endpoint.Uri.ToString());
            // Port 18094 is not the registry's 8090 nor a port the other tests open, so this call
            // reaches a host opened only for it.
            using (ServidorNegocio.Program.AbrirServidor("localhost:18094"))
            {
                var fabrica = new ChannelFactory<IEmpleadoWCF>(tcp.Binding, "net.tcp://localhost:18094/Kactus/KactusCoreServices/Empleado.svc");
                Assert.Equal("Hola registro desde localhost:18094", fabrica.CreateChannel().Saludar("registro"));
                fabrica.Close();
            }

            ServiceConfig http = Leer("HTTP");
            Assert.Equal("http", http.Protocolo);
            Assert.IsType<WSHttpBinding>(http.Binding);
            // For HTTP the binding is also expected to have reliable sessions turned on.
            Assert.True(((WSHttpBinding)http.Binding).ReliableSession.Enabled);
            Assert.Equal("http://localhost:8090/", http.Endpoint.Uri.ToString());

            ServiceConfig https = Leer("HTTPS");
            Assert.Equal("https://localhost:8090/", https.Endpoint.Uri.ToString());
            // For HTTPS only the agreement between the binding scheme and the endpoint scheme is
            // checked, not the binding type.
            Assert.Equal(https.Endpoint.Uri.Scheme, https.Binding.Scheme);
        }
    }
}
