// Stand-in for Autofac.Configuration's ConfigurationSettingsReader (not served by NuGet): an Autofac module that
// registers the components listed in the "autofac" section of the program's .config (see SectionHandler).
using System;
using System.Configuration;

namespace Autofac.Configuration
{
    public class ConfigurationSettingsReader : Module
    {
        private readonly SectionHandler _section;

        /// <exception cref="ArgumentException">The .config has no "autofac" section.</exception>
        public ConfigurationSettingsReader()
        {
            _section = ConfigurationManager.GetSection(SectionHandler.DefaultSectionName) as SectionHandler;
            if (_section == null)
                throw new ArgumentException(string.Format("The configuration section '{0}' was not found.", SectionHandler.DefaultSectionName));
        }

        protected override void Load(ContainerBuilder builder)
        {
            foreach (ComponentElement component in _section.Components)
            {
                var type = Type.GetType(component.Type, true);
                var service = string.IsNullOrEmpty(component.Service) ? type : Type.GetType(component.Service, true);
                var registration = builder.RegisterType(type);
                if (string.IsNullOrEmpty(component.Name))
                    registration.As(service);
                else
                    registration.Named(component.Name, service);
            }
        }
    }
}
