namespace telsaTia.Rave.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using Autofac;
    using Autofac.Builder;
    using Autofac.Configuration;
    using Configuration;
    using Contract.Configuration;
    using Contract.StorageAdapter;
    using Manager;
    using Properties;
    using Schema;
    using StorageAdapter;
    using Strategy;
    using NVelocity.App;
    using NVelocity.Exception;
    using Commons.Collections;

    /// <summary>
    /// The IoC Module that encapsulates the registration of Services used by the engine.
    /// </summary>
    public class IocModule : Module
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <param name="builder">Builder that builds objects to register.</param>
        /// <remarks>
        /// <para>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </para>
        /// </remarks>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.Register<Func<string, IConfigurationApplicatorStrategy>>(c => this.GetByKeyWithFallback<IConfigurationApplicatorStrategy>(WellKnownStrategies.Default, c.Resolve<IComponentContext>()));
            builder.Register<Func<string, IConfigurationConstructorStrategy>>(c => this.GetByKeyWithFallback<IConfigurationConstructorStrategy>(WellKnownStrategies.Default, c.Resolve<IComponentContext>()));
            builder.Register<Func<string, IConfigurationValidatorStrategy>>(c => this.GetByKeyWithFallback<IConfigurationValidatorStrategy>(WellKnownStrategies.Default, c.Resolve<IComponentContext>()));
            builder.Register<Func<string, IStorageAdapter>>(c => this.GetByKey<IStorageAdapter>(c.Resolve<IComponentContext>()));
            builder.Register<Func<string, VelocityEngine>>(c => GetVelocityEngineFactory(c.Resolve<IComponentContext>()));
            builder.Register<Func<Contract.Configuration.Configuration, ApplicatorContext>>(c => GetApplicatorContextFactory(c.Resolve<IComponentContext>()));

            builder.RegisterType<ConfigurationManager>();
            builder.RegisterType<CsvManager>();
            builder.RegisterType<JobManager>();
            builder.RegisterType<ApplicatorContext>();

            // register schemas
            RegisterValidationSchema<WellKnownSchemas>(builder, "NtfsConfiguration.xsd", WellKnownSchemas.RaveNtfsConfiguration);
            RegisterValidationSchema<Contract.Schema.WellKnownSchemas>(builder, "Configuration.xsd", "http://www.telsatia.com/schemas/rave/v1");

            RegisterByKey<NtfsStorageAdapter, IStorageAdapter>(builder, "NtfsFileSystem");

            RegisterByKey<DefaultConfigurationApplicatorStrategy, IConfigurationApplicatorStrategy>(builder, "Default");
            RegisterByKey<DefaultConfigurationConstructorStrategy, IConfigurationConstructorStrategy>(builder, "Default");
            RegisterByKey<DefaultConfigurationValidatorStrategy, IConfigurationValidatorStrategy>(builder, "Default").SingleInstance();

            // load external dll registrations
            TryLoadExternalRegistrations(builder);
        }

        private void TryLoadExternalRegistrations(ContainerBuilder builder)
        {
            try
            {
                var module = new ConfigurationSettingsReader();
                builder.RegisterModule(module);
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Registers a validation schema.
        /// </summary>
        /// <typeparam name="T">Reference type</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="namespace">The namespace.</param>
        public virtual void RegisterValidationSchema<T>(ContainerBuilder builder, string resourceName, string @namespace)
        {
            builder.Register(c => WellKnownSchemas.GetSchemaResource<T>(resourceName)).As<System.Xml.Schema.XmlSchema>().Named(@namespace, typeof(System.Xml.Schema.XmlSchema));
        }

        /// <summary>
        /// Registers a type by <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="T">The instance type</typeparam>
        /// <typeparam name="TI">The interface type</typeparam>
        /// <param name="builder">The builder.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        /// An <see cref="IRegistrationBuilder{T, ConcreteReflectionActivatorData, SingleRegistrationStyle}"/> instance.
        /// </returns>
        public virtual IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterByKey<T, TI>(ContainerBuilder builder, string key) where T : class, TI
        {
            return builder.RegisterType<T>().Named(key, typeof(TI));
        }

        /// <summary>
        /// Gets the by key delegate.
        /// </summary>
        /// <typeparam name="T">Interface reference type.</typeparam>
        /// <param name="context">The context to ues.</param>
        /// <returns>
        /// The lookup Func
        /// </returns>
        protected virtual Func<string, T> GetByKey<T>(IComponentContext context)
        {
            return (key) =>
            {
                object service;
                if (!context.TryResolveNamed(key, typeof(T), out service))
                {
                    throw new NotSupportedException(string.Format(ExceptionMessages.IocServiceNotFound, typeof(T).Name, key));
                }

                return (T)service;
            };
        }

        /// <summary>
        /// Gets the by key delegate.
        /// </summary>
        /// <typeparam name="T">Interface reference type.</typeparam>
        /// <param name="fallbackKey">The fallback key.</param>
        /// <param name="context">The context to ues.</param>
        /// <returns>
        /// The lookup Func
        /// </returns>
        protected virtual Func<string, T> GetByKeyWithFallback<T>(string fallbackKey, IComponentContext context)
        {
            return (key) =>
            {
                object service;
                if (!context.TryResolveNamed(key, typeof(T), out service))
                {
                    if (!context.TryResolveNamed(fallbackKey, typeof(T), out service))
                    {
                        throw new NotSupportedException(string.Format(ExceptionMessages.IocServiceNotFound, typeof(T).Name, key));
                    }
                }

                return (T)service;
            };
        }

        /// <summary>
        /// Gets the application context factory.
        /// </summary>
        /// <param name="context">The context to ues.</param>
        /// <returns>
        /// A lookup factory for the <see cref="ApplicatorContext" />.
        /// </returns>
        protected virtual Func<Contract.Configuration.Configuration, ApplicatorContext> GetApplicatorContextFactory(IComponentContext context)
        {
            return (cfg) => context.Resolve<ApplicatorContext>(new TypedParameter(typeof(Contract.Configuration.Configuration), cfg));
        }

        /// <summary>
        /// Gets the velocity engine factory.
        /// </summary>
        /// <param name="context">The context to ues.</param>
        /// <returns>
        /// A factory for provisioning new velocity engine instances
        /// </returns>
        protected virtual Func<string, VelocityEngine> GetVelocityEngineFactory(IComponentContext context)
        {
            return templatePath =>
            {
                var props = new ExtendedProperties();
                if (!string.IsNullOrWhiteSpace(templatePath))
                {
                    var folder = new DirectoryInfo(templatePath);
                    props.SetProperty("file.resource.loader.path", folder.FullName);
                }

                var velocity = new VelocityEngine();
                
                try
                {
                    velocity.Init(props);
                }
                catch (ResourceNotFoundException)
                {
                }

                return velocity;
            };
        }
    }
}
