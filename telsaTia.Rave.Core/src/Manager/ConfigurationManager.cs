/*
 * Turns a job's template into a configuration and applies it to a target system. LoadAndParse
 * fills an NVelocity context with environment, user and job values and merges the template into
 * XML text. Handlers and an optional file save see that text before it is parsed, with schema
 * checks if the job asks for them. Apply and the optional check after merge share one sequence:
 * build an ApplicatorContext, attach the target system's storage adapter, then run that system's
 * validator strategy. Strategies and adapters come from factories keyed by target system name;
 * BuildFromDirectory goes the other way and builds a configuration from an existing directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Xml.Schema;
using Autofac;
using NVelocity;
using NVelocity.App;
using NVelocity.Context;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Contract.Job;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.Configuration;
using telsaTia.Rave.Core.Properties;
using telsaTia.Rave.Core.Strategy;
using Template = NVelocity.Template;

namespace telsaTia.Rave.Core.Manager {
	public class ConfigurationManager {
		private readonly Func<string, VelocityEngine> _velocityEngineFactory;
		private readonly Func<string, IStorageAdapter> _storageAdapterFactory;
		private readonly Func<string, IConfigurationValidatorStrategy> _configurationValidatorStrategyFactory;
		private readonly Func<string, IConfigurationApplicatorStrategy> _configurationApplicatorStrategyFactory;
		private readonly Func<string, IConfigurationConstructorStrategy> _configurationConstructorStrategyFactory;
		private readonly Func<Contract.Configuration.Configuration, ApplicatorContext> _applicatorContextFactory;
		private readonly System.Collections.Generic.IEnumerable<XmlSchema> _validationSchemas;
		private readonly CsvManager _csvManager;

		public ConfigurationManager(Func<string, VelocityEngine> velocityEngineFactory, Func<string, IStorageAdapter> storageAdapterFactory, Func<string, IConfigurationValidatorStrategy> configurationValidatorStrategyFactory, Func<string, IConfigurationApplicatorStrategy> configurationApplicatorStrategyFactory, System.Collections.Generic.IEnumerable<XmlSchema> validationSchemas, Func<Contract.Configuration.Configuration, ApplicatorContext> applicatorContextFactory, Func<string, IConfigurationConstructorStrategy> configurationConstructorStrategyFactory, CsvManager csvManager) {
			_velocityEngineFactory = velocityEngineFactory;
			_storageAdapterFactory = storageAdapterFactory;
			_configurationValidatorStrategyFactory = configurationValidatorStrategyFactory;
			_configurationApplicatorStrategyFactory = configurationApplicatorStrategyFactory;
			_validationSchemas = validationSchemas;
			_applicatorContextFactory = applicatorContextFactory;
			_configurationConstructorStrategyFactory = configurationConstructorStrategyFactory;
			_csvManager = csvManager;
		}

		/// <summary>
		/// Runs after the merge with the job and the merged text. A returned string replaces the
		/// text and null keeps it; with several handlers only the last handler's result counts.
		/// </summary>
		public event Func<Job, string, string> OnAfterMerge;
		public Contract.Configuration.Configuration LoadAndParse(Job job) {
			var velocityContext = new VelocityContext();
			PrepareDefaultVelocityContext(velocityContext, job.GetEncoding());
			// Job variables are put after the defaults, so a job key such as "Now" replaces the
			// default value of the same name.
			if (job.MergeVariables != null)
				foreach (var @var in job.MergeVariables)
					SetValue(@var.Key, @var.Value, velocityContext, job.GetEncoding());

			var template = GetTemplate(new FileInfo(job.Template), job.TemplateEncoding);
			var data = Merge(template, velocityContext);

			if (OnAfterMerge != null)
				data = OnAfterMerge(job, data) ?? data;

			if (job.SaveMergedOutput) {
				var dataFile = Path.ChangeExtension(job.AddJobIdToFilename(job.JobSource), ".merged.xml");
				File.WriteAllText(dataFile, data);
			}

			// The same flag drives both schema validation during parsing and the strategy
			// validation below.
			var configuration = GetConfiguration(data, job.ValidateAfterMerge, job.TemplateEncoding);

			if (job.ValidateAfterMerge) {
				// The context is built with SimulateOnly set to true because this path only checks
				// the configuration.
				var context = CreateApplicatorContext(job, configuration, true);
				context.StorageAdapter = GetAdapter(context);
				context.StorageAdapter.TraceSource = job.TraceSource;
				EnsureValid(context);
				job.TraceSource.Flush();
			}

			return configuration;
		}

		/// <summary>
		/// Strings are XML-escaped because the merged text is parsed as XML; other values are
		/// stored unchanged, so templates can still use their members (for example on the DateTime
		/// put as "Now").
		/// </summary>
		protected virtual void SetValue(string key, object value, VelocityContext velocityContext, Encoding encoding) {
			if (value is string)
				velocityContext.Put(key, _csvManager.XmlEscape((string)value, encoding));
			else
				velocityContext.Put(key, value);
		}

		protected virtual void PrepareDefaultVelocityContext(VelocityContext velocityContext, Encoding encoding) {
			var id = WindowsIdentity.GetCurrent();
			// When there is no Windows identity, both parts of the name become "UNKNOWN", so index
			// 0 and index 1 below always exist. Under Mono the name has no domain part, so the
			// user domain name (the machine name there) is put in front.
			var currentDomainAndUser = id != null ? (id.Name.Contains("\\") ? id.Name : Environment.UserDomainName + "\\" + id.Name).Split('\\') : new[] { "UNKNOWN", "UNKNOWN" };
			string sid;
			// Mono on Unix has no SID for the user (User throws); the Unix-user SID form S-1-22-1-<uid> stands in.
			try { sid = id != null && id.User != null ? id.User.Value : "UNKNOWN"; } catch (NotImplementedException) { sid = "S-1-22-1-" + id.Token; }

			var envVars = Environment.GetEnvironmentVariables();
			// Keys are upper-cased with an "ENV_" prefix, so "Path" becomes "ENV_PATH"; two
			// variables that differ only in case end up on one key, and the later one wins.
			foreach (var key in envVars.Keys.Cast<string>())
				SetValue("ENV_" + key.ToUpper(), envVars[key], velocityContext, encoding);

			SetValue("Now", DateTime.Now, velocityContext, encoding);
			SetValue("CurrentUser", currentDomainAndUser[1], velocityContext, encoding);
			SetValue("CurrentDomain", currentDomainAndUser[0], velocityContext, encoding);
			SetValue("CurrentUserSID", sid, velocityContext, encoding);
		}

		public void Apply(Job job, Contract.Configuration.Configuration configuration, bool simulateOnly) {
			if (configuration == null)
				throw new ArgumentNullException("configuration");

			// The adapter and trace source are attached before EnsureValid, so the validator gets
			// a complete context. A validation error throws before any applicator is created.
			var context = CreateApplicatorContext(job, configuration, simulateOnly);
			context.StorageAdapter = GetAdapter(context);
			context.StorageAdapter.TraceSource = job.TraceSource;
			EnsureValid(context);

			var applicator = _configurationApplicatorStrategyFactory(configuration.TargetSystem);
			// The applicator must also implement IMemberResolver, or this cast throws
			// InvalidCastException before Apply runs.
			context.StorageAdapter.MemberResolver = (IMemberResolver)applicator;
			applicator.Apply(context);
			job.TraceSource.Flush();
		}

		public virtual IStorageAdapter GetAdapter(ApplicatorContext context) {
			var adapter = _storageAdapterFactory(context.TargetSystem);
			return adapter;
		}

		public virtual ApplicatorContext CreateApplicatorContext(Job job, Contract.Configuration.Configuration configuration, bool simulateOnly) {
			var context = _applicatorContextFactory(configuration);
			context.SimulateOnly = simulateOnly;
			context.Job = job;
			return context;
		}

		protected virtual void EnsureValid(ApplicatorContext context) {
			var validator = _configurationValidatorStrategyFactory(context.Configuration.TargetSystem);
			var validationErrors = validator.Validate(context);
			// An empty error array passes. Errors ["a", "b"] become the detail text "\n - a\n -
			// b".
			if (validationErrors.Length > 0)
				throw new ConfigurationErrorException(ExceptionMessages.ValidationErrors, string.Join("", validationErrors.Select(e => "\n - " + e)));
		}

		protected virtual Contract.Configuration.Configuration GetConfiguration(string configDataAsString, bool withValidation, string encoding) {
			// The length is only a starting capacity; multi-byte encodings make the stream grow
			// past it.
			using (var memStream = new MemoryStream(configDataAsString.Length)) {
				using (var streamWriter = new StreamWriter(memStream, Encoding.GetEncoding(encoding))) {
					streamWriter.Write(configDataAsString);
					streamWriter.Flush();
					// Rewinds after writing so the loader reads the encoded text from the start.
					memStream.Seek(0, SeekOrigin.Begin);

					Contract.Configuration.Configuration configuration = null;
					configuration = configuration.Load(memStream, withValidation ? GetValidationSchemas() : null);
					return configuration;
				}
			}
		}

		protected virtual string Merge(Template template, IContext velocityContext) {
			string data;
			using (var writer = new StringWriter()) {
				template.Merge(velocityContext, writer);
				data = writer.GetStringBuilder().ToString();
			}
			return data;
		}

		protected virtual Template GetTemplate(FileInfo templateFile, string encoding) {
			// An engine is created for the template's directory, and the template is then loaded
			// by its bare file name relative to that directory.
			var ve = _velocityEngineFactory(templateFile.Directory.FullName);
			return ve.GetTemplate(templateFile.Name, encoding);
		}

		public virtual Contract.Configuration.Configuration BuildFromDirectory(string root, string targetSystem, bool recursive, Action<ConfigurationExtensions.VisitingContext> onAfterVisit, Action<ConfigurationExtensions.VisitingError> onVisitError) {
			var storageAdapter = _storageAdapterFactory(targetSystem);
			var configurationConstructor = _configurationConstructorStrategyFactory(targetSystem);
			var configuration = configurationConstructor.BuildFromDirectory(root, storageAdapter, recursive, onAfterVisit, onVisitError);
			return configuration;
		}

		/// <summary>
		/// Builds a new set on each call from the schemas given to the constructor.
		/// </summary>
		protected virtual XmlSchemaSet GetValidationSchemas() {
			var schemaSet = new XmlSchemaSet();
			foreach (var schema in _validationSchemas) {
				schemaSet.Add(schema);
			}
			return schemaSet;
		}
	}
}
