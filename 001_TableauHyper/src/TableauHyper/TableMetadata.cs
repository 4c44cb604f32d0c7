/*
 * Describes a target table by its schema, its name and its ordered columns. It is usually loaded
 * from an XML file whose root may carry Schema and Name attributes, and whose Column elements at
 * any depth go through ColumnMetadata.Parse. Missing attributes fall back to "Extract".
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace TableauHyper {
	public class TableMetadata {
		public const string DEFAULT_SCHEMA_NAME = "Extract";
		public const string DEFAULT_TABLE_NAME = "Extract";
		public string Schema { get; }
		public string Name { get; }
		public ColumnMetadata[] Columns { get; }
		public string[] ColumnNames { get; }

		public TableMetadata(string schema, string name, IEnumerable<ColumnMetadata> columns) {
			Schema = schema;
			Name = name;
			// ToArray runs the lazy query from ReadFromFile, so column parsing and cancellation
			// checks happen here, still inside its try.
			Columns = columns.ToArray();
			ColumnNames = Array.ConvertAll(Columns, c => c.Name);
		}

		public TableMetadata(IEnumerable<ColumnMetadata> columns) : this(DEFAULT_SCHEMA_NAME, DEFAULT_TABLE_NAME, columns) { }

		public ColumnMetadata GetColumnByName(string columnName) {
			// Returns null if no column matches, or the first match if names repeat. The
			// comparison is case-sensitive.
			return Array.Find(Columns, c => c.Name == columnName);
		}

		public static TableMetadata ReadFromFile(string xmlFilePath, CancellationToken cancellationToken) {
			try {
				var document = XDocument.Load(xmlFilePath);
				string schema = document.Root.Attribute("Schema")?.Value ?? DEFAULT_SCHEMA_NAME;
				string name = document.Root.Attribute("Name")?.Value ?? DEFAULT_TABLE_NAME;
				var columns = document.Descendants("Column").Select(c => { cancellationToken.ThrowIfCancellationRequested(); return ColumnMetadata.Parse(c); });
				return new TableMetadata(schema, name, columns);
			} catch(Exception ex) when(!(ex is OperationCanceledException)) {
				throw new Exception("Can't read metadata from file. " + ex.Message);
			}
		}

	}
}
