// Sustituto del servidor de negocio (stand-in): el servidor real no se puede tener aqui.
// Publica por net.tcp el contrato IEmpleadoWCF en <servidor>/Kactus/KactusCoreServices/Empleado.svc
// para cada "host:puerto" recibido, y responde con el nombre recibido y la direccion a la que llego la llamada.
using System;
using System.ServiceModel;
using System.Threading;

namespace ServidorNegocio
{
    /// <summary>
    /// Contrato de servicio de ejemplo que consumen los proxies de KactusDiscovery
    /// </summary>
    [ServiceContract]
    public interface IEmpleadoWCF
    {
        [OperationContract]
        string Saludar(string nombre);
    }

    /// <summary>
    /// Implementacion del contrato: saluda desde la direccion a la que llego la llamada
    /// </summary>
    public class Empleado : IEmpleadoWCF
    {
        public string Saludar(string nombre)
        {
            return "Hola " + nombre + " desde " + OperationContext.Current.IncomingMessageHeaders.To.Authority;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Abre un ServiceHost net.tcp para Empleado en el servidor dado (host:puerto)
        /// </summary>
        public static ServiceHost AbrirServidor(string servidor)
        {
            var host = new ServiceHost(typeof(Empleado));
            host.AddServiceEndpoint(typeof(IEmpleadoWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + servidor + "/Kactus/KactusCoreServices/Empleado.svc");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            //Mono solo escucha en la primera direccion de un ServiceHost: se abre uno por direccion
            foreach (string servidor in args)
                Console.WriteLine("Escuchando en " + AbrirServidor(servidor).Description.Endpoints[0].Address);

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
