/*
 * Maps a custom configuration section onto typed objects. The section holds a keyed collection of
 * sistema elements, and each sistema has an id, a business server and its own keyed collection of
 * programa elements, which carry their own business server. The configuration system builds
 * entries through each collection's CreateNewElement and files them under the key returned by
 * GetElementKey. That is how the string indexers and ContainsKey find elements by id or by program
 * name. Add and Remove clear LockItem before changing a collection.
 */
using System;
using System.Configuration;

namespace KactusDiscovery.ConfigSection
{
    /// <summary>
    /// Clase que carga la Collecion de los Proxys
    /// </summary>
    internal class ProxyConfigSection : ConfigurationSection
    {
        /// <summary>
        /// Snistemas de la coleccion
        /// </summary>
        [ConfigurationProperty("Sistemas", IsDefaultCollection = true)]
        public SistemaCollection Sistemas
        {
            // Because this property is the default collection, its sistema elements are read
            // directly inside the section element. The cast holds because the configuration system
            // creates the value as the declared SistemaCollection type.
            get { return (SistemaCollection)base["Sistemas"]; }
        }
    }

    /// <summary>
    /// Clase que representa el elemento programa, este elemento esta relacionado con el archivo KactusDiscovery.exe.Config
    /// </summary>
    public sealed class ProgramElement : ConfigurationElement
    {
        /// <summary>
        /// Programa
        /// </summary>
        [ConfigurationProperty("programa", IsKey = true, IsRequired = true)]
        public string Programa
        {
            // This value is the key ProgramCollection uses, so lookups by name through its string
            // indexer and ContainsKey compare against it.
            get { return (string)this["programa"]; }
            set { this["programa"] = value; }
        }

        /// <summary>
        /// busniss
        /// </summary>
        [ConfigurationProperty("businessServer", IsRequired = true)]
        public string BusinessSever
        {
            get { return (string)this["businessServer"]; }
            set { this["businessServer"] = value; }
        }
    }

    /// <summary>
    /// Clase que representa el elemento servidor , este elemento esta relacionado con el archivo KactusDiscovery.exe.Config
    /// </summary>
    public sealed class SistemaElement : ConfigurationElement
    {
        /// <summary>
        /// Id del servidor
        /// </summary>
        [ConfigurationProperty("id", IsKey = true, IsRequired = true)]
        public string Id
        {
            get { return (string)this["id"]; }
            set { this["id"] = value; }
        }

        /// <summary>
        /// Required attribute holding the server value for the whole system. ProgramElement uses
        /// the same attribute name, so a system and each of its programs are written the same way.
        /// </summary>
        [ConfigurationProperty("businessServer", IsRequired = true)]
        public string BusinessServer
        {
            get { return (string)this["businessServer"]; }
            set { this["businessServer"] = value; }
        }

        /// <summary>
        /// Colecccion de programas Relacionados a este Servidor
        /// </summary>
        [ConfigurationProperty("Programas", IsKey = true, IsRequired = true)]
        public ProgramCollection Programas
        {
            get { return (ProgramCollection)this["Programas"]; }
            set { this["Programas"] = value; }
        }
    }

    /// <summary>
    /// Clase que repsenta la colleccion de Sistemas este elemento esta relacionado con el archivo KactusDiscovery.exe.Config
    /// </summary>
    public sealed class SistemaCollection : ConfigurationElementCollection
    {
        public void Add(SistemaElement element)
        {
            // When LockItem is true the collection rejects changes, so it is cleared before
            // BaseAdd runs.
            LockItem = false;
            BaseAdd(element);
        }

        public void Remove(object key)
        {
            LockItem = false;
            BaseRemove(key);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SistemaElement();
        }

        protected override Object GetElementKey(ConfigurationElement element)
        {
            // Id is the key, so BaseGet(string), BaseRemove and BaseGetAllKeys in ContainsKey all
            // work with these id strings.
            return ((SistemaElement)element).Id;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap means entries are written as plain sistema elements, without add, remove or
            // clear directives.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override String ElementName
        {
            get { return "sistema"; }
        }

        protected override bool IsElementName(string elementName)
        {
            // Only elements named exactly sistema, compared case-sensitively, are taken as
            // collection items.
            return (elementName == ElementName);
        }

        public SistemaElement this[int index]
        {
            get
            {
                return (SistemaElement)BaseGet(index);
            }
            set
            {
                // The old entry is removed and the new one inserted at the same index, so it is
                // replaced in place and the other entries keep their positions.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        new public SistemaElement this[string id]
        {
            get
            {
                // Looks up by id key, and a missing id yields null.
                return (SistemaElement)BaseGet(id);
            }
        }

        public Boolean ContainsKey(string key)
        {
            // Scans all keys one by one with case-sensitive string equality. An empty collection
            // returns false, and with the keys { KACTUS } a request for kactus also returns false.
            bool result = false;
            object[] keys = this.BaseGetAllKeys();
            foreach (object obj in keys)
                if ((string)obj == key)
                {
                    result = true;
                    break;
                }
            return result;
        }
    }

    /// <summary>
    /// Clase que repsenta la colleccion de programas este elemento esta relacionado con el archivo KactusDiscovery.exe.Config
    /// </summary>
    public sealed class ProgramCollection : ConfigurationElementCollection
    {
        public void Add(ProgramElement element)
        {
            // As in SistemaCollection, LockItem is cleared so that BaseAdd can change the
            // collection.
            LockItem = false;
            BaseAdd(element);
        }

        public void Remove(object key)
        {
            LockItem = false;
            BaseRemove(key);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ProgramElement();
        }

        protected override Object GetElementKey(ConfigurationElement element)
        {
            // Programa is the key, so the string indexer and ContainsKey match against program
            // names.
            return ((ProgramElement)element).Programa;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override String ElementName
        {
            // Child entries of a Programas element are written as programa elements.
            get { return "programa"; }
        }

        public ProgramElement this[int index]
        {
            get
            {
                return (ProgramElement)BaseGet(index);
            }
            set
            {
                // Replaces the entry in place, as in SistemaCollection, so the other programs keep
                // their indexes.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        new public ProgramElement this[string id]
        {
            get
            {
                return (ProgramElement)BaseGet(id);
            }
        }

        public Boolean ContainsKey(string key)
        {
            bool result = false;
            // Same case-sensitive scan over all keys as SistemaCollection.ContainsKey.
            object[] keys = this.BaseGetAllKeys();
            foreach (object obj in keys)
                if ((string)obj == key)
                {
                    result = true;
                    break;
                }
            return result;
        }
    }
}
