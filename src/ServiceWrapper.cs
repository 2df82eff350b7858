using System.ServiceModel;
using System;
using System.ServiceModel.Channels;
using KactusDiscovery.ConfigSection;
using System.Linq;
using System.Configuration;

namespace KactusDiscovery
{
    /// <summary>
    /// Clase que genera un proxy para la comuinacion WCF
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ServiceWrapper<T> : IDisposable where T : class
    {
        ChannelFactory<T> factory;
        T channel;
        string direccion;

        readonly Binding binding;
        readonly EndpointAddress endpoint;

        /// <summary>
        /// Propiedad que nos da acceso al objeto binding
        /// </summary>
        public Binding Binding { get { return binding; } }
        /// <summary>
        /// Propiedad que nos da acceso al objeto EndpointAddress
        /// </summary>
        public EndpointAddress Endpoint { get { return endpoint; } }

        /// <summary>
        /// Método para Configurar le direccion WCF del servidor a partir del archivo KactusDiscovery.exe.Config
        /// </summary>
        /// <param name="Appserver">Appserver</param>
        /// <param name="isClient">Esto se utiliza cuando se esta llamando desde la aplicacion web y se debe pasar la direccion directamente</param>
        /// <returns></returns>
        public string ObtenerDireccion(string Appserver, bool isClient)
        {
            string clase;

            Type tipoIService = typeof(T);

            if (isClient)
            {
                // The first character of the interface name is dropped and every "WCF" is removed.
                // For example, IEmpleadoWCF becomes Empleado, giving
                // "srv/Kactus/KactusCoreServices/Empleado.svc".
                clase = tipoIService.Name.Substring(1);

                if (clase.Contains("WCF")) //Consideracion especial excepcional
                    clase = clase.Replace("WCF", "");
                
                return Appserver + @"/Kactus/KactusCoreServices/" + clase + ".svc";
            }
            else
            {
                //Buscar la dirección por medio de la consulta a los sistemas de kactus
                Appserver = BuscarServidor();
                
                clase = tipoIService.Name.Substring(1);
                
                if (clase.Contains("WCF")) //Consideracion especial excepcional
                    clase = clase.Replace("WCF", "");
                
                return Appserver + @"/Kactus/KactusCoreServices/" + clase + ".svc";
            }
        }

        /// <summary>
        /// Funcion que retorna el sistema que se este ejecutando, tomando como base el archivo app.Config que se encuentra en la raiz de la aplicacion
        /// </summary>
        private string BuscarServidor()
        {
            // If the section is absent, GetSection returns null and the next access throws.
            // First() throws when no system has Id exactly "KACTUS".
            ProxyConfigSection configuracion = (ProxyConfigSection)ConfigurationManager.GetSection("ProxyConfigSection");
            string server = null;

            //Buscar el sistema requerido
            SistemaElement item = configuracion.Sistemas.Cast<SistemaElement>().Where(x => x.Id == "KACTUS").First();

            //Si existe el sistema
            if (item != null)
            {
                // The system's server is the default. The first program, in file order, whose name
                // appears in the service type name (case-insensitive) overrides it.
                server = item.BusinessServer;

                //Buscar el programa
                var programa = item.Programas.Cast<ProgramElement>().Where(x => typeof(T).Name.ToUpper().Contains(x.Programa.ToUpper()));

                //Si se hayo el programa
                if (programa.Count() > 0)
                {
                    server = programa.First().BusinessSever;
                }
            }

            return server;
        }

        readonly object lockObject = new object();

        /// <summary>
        /// Constructor de la clase para fines del appserver
        /// </summary>
        public ServiceWrapper(string proxy)
        {
            
            //Configurar Binding y EndpointAddress, no requiere parámetros
            var direccion = ObtenerDireccion("", false);
            // This constructor always uses net.tcp. Its locals hide the fields, so only the two
            // assignments at the end set state, and the direccion field stays null.
            var pProtocolo = "net.tcp";

            direccion = pProtocolo + "://" + direccion;
            
            var endpoint = new EndpointAddress(direccion);

            var binding = new NetTcpBinding(SecurityMode.None);

            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.OpenTimeout = TimeSpan.MaxValue;
            binding.CloseTimeout = TimeSpan.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;

            this.binding = binding;
            this.endpoint = endpoint;
        }

        /// <summary>
        /// Constructor de la clase para fines Server/Client
        /// </summary>
        public ServiceWrapper(string pProtocolo, string pAppserver)
        {
            //Configurar Binding y EndpointAddress, no requiere parámetros
            direccion = ObtenerDireccion(pAppserver, true);

            // Only TCP builds a binding. Any other protocol throws, with the would-be address plus
            // "/ws" as the message.
            if (pProtocolo.Equals("TCP", StringComparison.OrdinalIgnoreCase))
            {
                direccion = "net.tcp://" + direccion;
            
                var endpoint = new EndpointAddress(direccion);

                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);

                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReceiveTimeout = TimeSpan.MaxValue;
                binding.OpenTimeout = TimeSpan.MaxValue;
                binding.CloseTimeout = TimeSpan.MaxValue;
                binding.MaxBufferSize = int.MaxValue;
                binding.MaxBufferPoolSize = int.MaxValue;

                this.binding = binding;
                this.endpoint = endpoint;
            }
            else
            {
                direccion = pProtocolo + "://" + direccion + "/ws";

                throw new Exception(direccion);
            }
        }

        /// <summary>
        /// Propiedad para definir el canal de comunicación hacia una clase del Kactus Business. Es de sólo lectura.
        /// </summary>
        public T Channel
        {
            get
            {
                // The factory and channel are created on first access and the same channel is
                // returned afterwards.
                if (disposed)
                {
                    throw new ObjectDisposedException("Resource ServiceWrapper<" + typeof(T) + "> has been disposed");
                }
                if (channel == null)
                {
                    factory = new ChannelFactory<T>(binding, endpoint);
                    channel = factory.CreateChannel();
                }
                return channel;
            }
        }

        #region Implementación del patrón de disposición

        /// <summary>
        /// Implementación del patrón de disposición
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Variable utilizada en el patrón de disposición
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// Método que es invocado para la disposición de recursos
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Dispose(false) releases nothing and does not mark the
            // object disposed.
            if (!disposed)
            {
                if (disposing)
                {
                    lock (lockObject)
                    {
                        // The channel is closed before its factory. If either Close throws, the
                        // fields are not cleared and disposed stays false, so Dispose can run
                        // again.
                        if (channel != null)
                        {
                            ((IClientChannel)channel).Close();
                        }
                        if (factory != null)
                        {
                            factory.Close();
                        }
                    }
                    channel = null;
                    factory = null;
                    disposed = true;
                }
            }
        }

        #endregion

    }
}
