using System;
using KactusDiscovery;
using ServidorNegocio;

namespace Ejemplo
{
    class Program
    {
        /// <summary>
        /// Ejemplo de uso: args[0] es el servidor (host:puerto) que da el cliente
        /// </summary>
        static void Main(string[] args)
        {
            //Servidor dado por quien llama (aplicacion web)
            using (var proxy = new ServiceWrapper<IEmpleadoWCF>("TCP", args[0]))
                Console.WriteLine(proxy.Channel.Saludar("cliente"));

            //Servidor tomado del archivo .config (appserver)
            using (var proxy = new ServiceWrapper<IEmpleadoWCF>(""))
                Console.WriteLine(proxy.Channel.Saludar("appserver"));

            //Configuracion de conexion tomada del registro
            var config = new ServiceConfig();
            config.GetServiceConfig();
            Console.WriteLine(config.Protocolo + " " + config.Servidor + " " + config.Binding.GetType().Name + " " + config.Endpoint.Uri);
        }
    }
}
