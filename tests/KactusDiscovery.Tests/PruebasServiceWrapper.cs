/*
 * Exercises ServiceWrapper three ways: with a protocol and host:port given by the caller, with an
 * empty argument so the server comes from the App.config, and through Dispose. Each test that
 * calls a service opens its own host with AbrirServidor inside a using, so the host closes when
 * the test ends.
 */
using System;
using System.ServiceModel;
using ServidorNegocio;
using Xunit;

namespace KactusDiscovery.Tests
{
    /// <summary>
    /// Contrato que ningun programa del App.config nombra
    /// </summary>
    public interface INominaWCF { }

    public class PruebasServiceWrapper
    {
        [Fact]
        public void ServidorDadoPorElClienteLlamaAlServicioYOtroProtocoloLanzaLaDireccion()
        {
            using (ServidorNegocio.Program.AbrirServidor("localhost:18092"))
            using (var proxy = new ServiceWrapper<IEmpleadoWCF>("TCP", "localhost:18092"))
            {
                Assert.Equal("net.tcp://localhost:18092/Kactus/KactusCoreServices/Empleado.svc", proxy.Endpoint.Uri.ToString());
                Assert.Equal("Hola web desde localhost:18092", proxy.Channel.Saludar("web"));
            }

            // For "HTTP" the constructor is expected to throw a plain Exception whose message is
            // the address it built. The protocol stays uppercase as given, and "/ws" is appended.
            var error = Assert.Throws<Exception>(() => new ServiceWrapper<IEmpleadoWCF>("HTTP", "localhost:8090"));
            Assert.Equal("HTTP://localhost:8090/Kactus/KactusCoreServices/Empleado.svc/ws", error.Message);
        }

        [Fact]
        public void ServidorTomadoDelConfigPorProgramaOPorSistema()
        {
            // The host must be on 8091, the server the App.config is expected to give the Empleado
            // program.
            using (ServidorNegocio.Program.AbrirServidor("localhost:8091"))
            using (var proxy = new ServiceWrapper<IEmpleadoWCF>(""))
                Assert.Equal("Hola appserver desde localhost:8091", proxy.Channel.Saludar("appserver"));

            // No program names INominaWCF, so the expected address falls back to the system server
            // localhost:8090. The file Nomina.svc follows the contract name, as Empleado.svc does
            // for IEmpleadoWCF. No host is opened because only the address is checked.
            using (var proxy = new ServiceWrapper<INominaWCF>(""))
                Assert.Equal("net.tcp://localhost:8090/Kactus/KactusCoreServices/Nomina.svc", proxy.Endpoint.Uri.ToString());
        }

        [Fact]
        public void DisposeCierraElCanalYLuegoChannelLanza()
        {
            using (ServidorNegocio.Program.AbrirServidor("localhost:18093"))
            {
                var proxy = new ServiceWrapper<IEmpleadoWCF>("TCP", "localhost:18093");
                // The channel is kept before Dispose so its state can still be read afterward. The
                // two calls show that one channel serves repeated operations.
                var canal = (IClientChannel)proxy.Channel;
                ((IEmpleadoWCF)canal).Saludar("web");
                proxy.Channel.Saludar("otra vez");

                proxy.Dispose();

                Assert.Equal(CommunicationState.Closed, canal.State);
                // After Dispose, reading Channel itself is expected to throw, not to return the
                // closed channel.
                Assert.Throws<ObjectDisposedException>(() => proxy.Channel);
            }
        }
    }
}
