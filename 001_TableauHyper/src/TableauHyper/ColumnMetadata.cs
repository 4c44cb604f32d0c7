/*
 * Builds validated column descriptions for a Hyper table, either directly or from an XML element
 * with Name, Type, Precision and Scale children. Parse turns the type text into a TypeTag and the
 * optional numeric texts into nullable uints, then hands them to the constructor. The constructor
 * applies the rules, so a column passes the same checks whichever way it was built. Numeric
 * columns need both precision and scale, and other types must carry neither.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Tableau.HyperAPI;

namespace TableauHyper {
	public class ColumnMetadata {
		public readonly string Name;
		public readonly TypeTag Type;
		public readonly uint Precision;
		public readonly uint Scale;

		public ColumnMetadata(string name, TypeTag type, uint? precision, uint? scale) {
			if(string.IsNullOrEmpty(name)) {
				throw new ArgumentException("Column name can't be empty", nameof(name));
			}
			if(type == TypeTag.Numeric) {
				// A lifted comparison with null is false, so a missing precision needs its own
				// null test. Precision 0 passes this check but fails the scale test below, because
				// any scale is >= 0. For example, precision 10 with scale 2 is accepted, and
				// precision 10 with scale 10 is rejected.
				if(precision > 18 || precision == null) {
					throw new ArgumentException($"Wrong precision specified for the {name} column: {precision}. Allowed values: from 1 to 18.", nameof(precision));
				}
				if(scale >= precision || scale == null) {
					throw new ArgumentException($"Wrong scale specified for the {name} column: {scale}. Allowed values: from 0 to precision-1", nameof(scale));
				}
			} else if(precision != null || scale != null) {
				throw new ArgumentException("Precision or/and scale specified for a non-Numeric column " + name);
			}
			Name = name;
			Type = type;
			// Non-Numeric columns store 0 for both values.
			Precision = precision ?? 0;
			Scale = scale ?? 0;
		}

		/// <summary>
		/// The default comparer is case-sensitive, so "int" is rejected here even though Enum.Parse
		/// below ignores case.
		/// </summary>
		private static readonly HashSet<string> _AllowedTypes = new HashSet<string> { "Int", "Numeric", "Double", "Date", "Timestamp", "Text" };

		public static ColumnMetadata Parse(XElement element) {
			string columnName = element.Element("Name")?.Value;

			string type = element.Element("Type")?.Value;
			// A missing Type element gives null, which is not in the set, so it fails here.
			if(!_AllowedTypes.Contains(type)) {
				string allowedValues = string.Join(", ", _AllowedTypes);
				throw new Exception($"Unsupported column type {type} was specified for the [{columnName}] column. Allowed column types: {allowedValues}");
			}
			var hyperType = (TypeTag)Enum.Parse(typeof(TypeTag), type, true);

			uint? precision = null;
			string precisionStr = element.Element("Precision")?.Value;
			// A missing or empty element leaves the value null, and the constructor decides
			// whether that is allowed for the type.
			if(!string.IsNullOrEmpty(precisionStr)) {
				if(uint.TryParse(precisionStr, out uint tmp)) {
					precision = tmp;
				} else {
					throw new Exception($"Wrong precision value specified for the {columnName} column: {precisionStr}");
				}
			}

			uint? scale = null;
			string scaleStr = element.Element("Scale")?.Value;
			if(!string.IsNullOrEmpty(scaleStr)) {
				if(uint.TryParse(scaleStr, out uint tmp)) {
					scale = tmp;
				} else {
					throw new Exception($"Wrong scale value specified for the {columnName} column: {scaleStr}");
				}
			}

			return new ColumnMetadata(columnName, hyperType, precision, scale);
		}

	}
}
