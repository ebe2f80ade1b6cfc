// Stand-in for NVelocity, written for this project (NVelocity is not served by NuGet).
// Only the members the project calls; the template language itself is in Parser.cs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NVelocity.Runtime;

namespace Commons.Collections {
	public class ExtendedProperties {
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public void SetProperty(string key, object value) { Values[key] = value; }
	}
}

namespace NVelocity.Exception {
	public class ResourceNotFoundException : System.Exception {
		public ResourceNotFoundException(string message) : base(message) { }
	}
}

namespace NVelocity.Context {
	public interface IContext {
		object Put(string key, object value);
		object Get(string key);
	}
}

namespace NVelocity {
	using NVelocity.App;
	using NVelocity.Context;

	public class VelocityContext : IContext {
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object Put(string key, object value) {
			var old = Get(key);
			_values[key] = value;
			return old;
		}

		public object Get(string key) {
			object value;
			return _values.TryGetValue(key, out value) ? value : null;
		}
	}

	public class Template {
		private readonly VelocityEngine _engine;
		private readonly string _encoding;
		private readonly List<Node> _nodes;

		internal Template(VelocityEngine engine, string encoding, List<Node> nodes) {
			_engine = engine;
			_encoding = encoding;
			_nodes = nodes;
		}

		public void Merge(IContext context, TextWriter writer) {
			Parser.Render(_nodes, new Run { Context = context, Engine = _engine, Encoding = _encoding }, writer);
		}
	}
}

namespace NVelocity.App {
	using Commons.Collections;
	using NVelocity.Exception;

	public class VelocityEngine {
		// Folders searched for templates and #parse files, in order; the current folder when not set.
		private string[] _paths = { "." };

		public void Init(ExtendedProperties properties) {
			object path;
			if (properties.Values.TryGetValue("file.resource.loader.path", out path) && path != null)
				_paths = path.ToString().Split(',').Select(p => p.Trim()).ToArray();
		}

		public Template GetTemplate(string name, string encoding) {
			var file = _paths.Select(p => Path.Combine(p, name)).FirstOrDefault(File.Exists);
			if (file == null)
				throw new ResourceNotFoundException("Unable to find resource '" + name + "'");
			var text = File.ReadAllText(file, System.Text.Encoding.GetEncoding(encoding));
			return new Template(this, encoding, new Parser(text, name).ParseAll());
		}
	}
}
