/*
 * Lists the kinds of value a single data cell can hold.
 */
namespace TordaNix.Data {

	public enum CellType { Number, Text, Boolean, Nothing, Error }

}
