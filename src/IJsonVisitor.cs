/*
 * Visitor with one Visit overload per JSON shape: list, dictionary, keyed entry, string, long,
 * ulong and double.
 */
using System.Collections.Generic;

internal interface IJsonVisitor {
	object Visit(List<object> list);
	object Visit(Dictionary<string, object> dictionary);
	object Visit(KeyedEntry entry);
	object Visit(string value);
	object Visit(long value);
	object Visit(ulong value);
	object Visit(double value);
}
