// Stand-in for the configuration section of Autofac.Configuration (not served by NuGet). Declared in a .config as
// <section name="autofac" type="Autofac.Configuration.SectionHandler, Autofac.Configuration"/> and read as
// <autofac><components><component type="..." service="..." name="..."/></components></autofac>.
using System.Configuration;

namespace Autofac.Configuration
{
    public class SectionHandler : ConfigurationSection
    {
        public const string DefaultSectionName = "autofac";

        [ConfigurationProperty("components", IsRequired = false)]
        public ComponentElementCollection Components
        {
            get { return (ComponentElementCollection)this["components"]; }
        }
    }

    [ConfigurationCollection(typeof(ComponentElement), AddItemName = "component", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class ComponentElementCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "component"; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ComponentElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            var component = (ComponentElement)element;
            return component.Type + "|" + component.Service + "|" + component.Name;
        }
    }

    /// <summary>One registration: the component type (assembly-qualified), the service it is exposed as and an optional name.</summary>
    public class ComponentElement : ConfigurationElement
    {
        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
        }

        [ConfigurationProperty("service", IsRequired = false)]
        public string Service
        {
            get { return (string)this["service"]; }
        }

        [ConfigurationProperty("name", IsRequired = false)]
        public string Name
        {
            get { return (string)this["name"]; }
        }
    }
}
