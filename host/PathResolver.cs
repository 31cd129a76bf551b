/*
 * Turns a command's dotted path into a value or a method call. Resolve first has Parse split the
 * path into segments, then asks Head for the starting object. Member and Index walk fields,
 * properties, list slots and dictionary keys from there. If the last segment names a public
 * method, Call picks an overload, and TryBind and Convert turn the command's words into its
 * arguments. Every path error is a PathException, which GameHost prints as a plain message; Format
 * renders the result as one line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	/// <summary>
	/// Reads a command's path: the head is a type name (its singleton, else its first active
	/// instance, or its i-th active instance with [i]); then fields, properties and list indexes;
	/// the last segment may be a public method, called with the command's words as arguments.
	/// </summary>
	public static class PathResolver
	{
		/// <summary>
		/// NonPublic lets print read private fields. Member pairs these flags with DeclaredOnly and
		/// walks base types itself, because private members of a base class are not returned
		/// through a derived type.
		/// </summary>
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		// A call reaches public methods only, as a button's onClick does.
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;

		public class PathException : Exception
		{
			public PathException(string message) : base(message) {}
		}

		class Segment
		{
			public string Name;
			public List<string> Indexes = new List<string>();
		}

		/// <summary>
		/// Example: "GameView.board.cells[2][0]" gives three segments, GameView, board and cells,
		/// where cells carries the indexes "2" and "0". A '[' with no closing ']', or one that
		/// comes before any name, throws. Extra dots only end the current segment, and index text
		/// is kept exactly as typed.
		/// </summary>
		static List<Segment> Parse(string path)
		{
			var result = new List<Segment>();
			Segment cur = null;
			int i = 0;
			while (i < path.Length)
			{
				char ch = path[i];
				if (ch == '.')
				{
					cur = null;
					i++;
				}
				else if (ch == '[')
				{
					int end = path.IndexOf(']', i);
					if (end < 0 || cur == null)
					{
						throw new PathException("bad path: " + path);
					}
					cur.Indexes.Add(path.Substring(i + 1, end - i - 1));
					i = end + 1;
				}
				else
				{
					int start = i;
					while (i < path.Length && path[i] != '.' && path[i] != '[')
					{
						i++;
					}
					cur = new Segment { Name = path.Substring(start, i - start) };
					result.Add(cur);
				}
			}
			// An empty path, or one made only of dots, has no head to resolve.
			if (result.Count == 0)
			{
				throw new PathException("bad path: " + path);
			}
			return result;
		}

		/// <summary>The type named by a path's head: the game's classes first, then the stand-ins'.</summary>
		public static Type FindType(string name)
		{
			// The game's assembly is searched first, so its classes win over engine classes of the
			// same name. Elsewhere only types in a UnityEngine namespace are accepted.
			var t = SceneBuilder.GameAssembly.GetTypes().FirstOrDefault(x => x.Name == name);
			if (t != null)
			{
				return t;
			}
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					// An assembly that loads only in part still offers the types that did load.
					types = e.Types.Where(x => x != null).ToArray();
				}
				t = types.FirstOrDefault(x => x.Name == name && x.Namespace != null && x.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal));
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		/// <summary>
		/// Order of choice: an [i] on an engine type picks its i-th active object, then a
		/// singleton's live inst, then the first active object, else null. consumed tells Resolve
		/// that the first index has been used. Example: "LevelView[2]" is the third active
		/// LevelView; with two active it throws and reports "2 active".
		/// </summary>
		static object Head(Segment head, out Type type, out int consumed)
		{
			type = FindType(head.Name);
			if (type == null)
			{
				throw new PathException("no such type: " + head.Name);
			}
			consumed = 0;
			if (head.Indexes.Count > 0 && typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				int i = int.Parse(head.Indexes[0], CultureInfo.InvariantCulture);
				var list = UnityEngine.Object.FindObjectsOfType(type);
				consumed = 1;
				if (i < 0 || i >= list.Length)
				{
					throw new PathException("no active " + head.Name + "[" + i + "] (" + list.Length + " active)");
				}
				return list[i];
			}
			// A null or destroyed inst falls through to the search for an active object.
			if (SceneBuilder.IsSingletonType(type) && !type.IsGenericTypeDefinition)
			{
				var p = type.GetProperty("inst", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
				var v = p == null ? null : p.GetValue(null);
				if (!SceneBuilder.IsNull(v))
				{
					return v;
				}
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				var list = UnityEngine.Object.FindObjectsOfType(type);
				if (list.Length > 0)
				{
					return list[0];
				}
			}
			// No object: the head may still reach the type's static members.
			return null;
		}

		static object Member(object target, Type type, string name, string path)
		{
			// At each level a field is tried before a property. An instance member with no target
			// is skipped, so the lookup can still find a static member further up the chain.
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null && (f.IsStatic || target != null))
				{
					return f.GetValue(f.IsStatic ? null : target);
				}
				var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0 && p.GetGetMethod(true) != null)
				{
					var get = p.GetGetMethod(true);
					if (get.IsStatic || target != null)
					{
						return Unwrap(() => p.GetValue(get.IsStatic ? null : target));
					}
				}
			}
			throw new PathException("nothing named " + name + " in " + path);
		}

		static object Index(object target, string index, string path)
		{
			var dict = target as IDictionary;
			if (dict != null)
			{
				// A non-generic dictionary has its keys matched as strings. Example: "[3]" on a
				// Dictionary<int, T> becomes the int key 3.
				var keyType = target.GetType().IsGenericType ? target.GetType().GetGenericArguments()[0] : typeof(string);
				var key = Convert(index, keyType);
				if (!dict.Contains(key))
				{
					throw new PathException("no key " + index + " in " + path);
				}
				return dict[key];
			}
			var list = target as IList;
			if (list != null)
			{
				int i = int.Parse(index, CultureInfo.InvariantCulture);
				if (i < 0 || i >= list.Count)
				{
					throw new PathException("index " + i + " out of range in " + path + " (" + list.Count + " items)");
				}
				return list[i];
			}
			throw new PathException(path + " is not a list");
		}

		/// <summary>
		/// Follows a path. If its last segment names a method, calls it with args and hands back what
		/// it returned (isCall tells which); otherwise hands back the value found.
		/// </summary>
		public static object Resolve(string path, string[] args, out bool isCall)
		{
			var segs = Parse(path);
			Type type;
			int consumed;
			object cur = Head(segs[0], out type, out consumed);
			string walked = segs[0].Name;
			isCall = false;
			// Head may have used the first index; any indexes left apply to the value it found.
			for (int k = consumed; k < segs[0].Indexes.Count; k++)
			{
				cur = Index(Need(cur, walked), segs[0].Indexes[k], walked);
				walked += "[" + segs[0].Indexes[k] + "]";
			}
			// A bare type name with nothing found has nothing to print. Longer paths continue with
			// null so they can still reach static members.
			if (segs.Count == 1 && cur == null)
			{
				throw new PathException("no " + segs[0].Name + " in the scene");
			}
			// Switching to the runtime type makes a subclass's members reachable.
			if (!SceneBuilder.IsNull(cur))
			{
				type = cur.GetType();
			}
			for (int s = 1; s < segs.Count; s++)
			{
				var seg = segs[s];
				bool last = s == segs.Count - 1;
				// Only the last segment, and only one with no index, can be a call. A method name
				// there wins over a field or property with the same name.
				if (last && seg.Indexes.Count == 0 && HasMethod(type, seg.Name))
				{
					isCall = true;
					return Call(cur, type, seg.Name, args, walked + "." + seg.Name);
				}
				cur = Member(cur, type, seg.Name, walked);
				walked += "." + seg.Name;
				foreach (var index in seg.Indexes)
				{
					cur = Index(Need(cur, walked), index, walked);
					walked += "[" + index + "]";
				}
				// The next segment is looked up on this value's runtime type. After the last
				// segment, a null value is allowed through so that it can be printed.
				if (!last)
				{
					type = Need(cur, walked).GetType();
				}
			}
			return cur;
		}

		static object Need(object v, string walked)
		{
			if (SceneBuilder.IsNull(v))
			{
				throw new PathException(walked + " is null");
			}
			return v;
		}

		static bool HasMethod(Type type, string name)
		{
			return type.GetMethods(Methods).Any(m => m.Name == name);
		}

		static object Call(object target, Type type, string name, string[] args, string path)
		{
			// Overloads are tried from fewest parameters up, and the first that binds is the one
			// called. Example: for one word, a method with no parameters fails because the word is
			// left over, so the one-parameter overload runs.
			var methods = type.GetMethods(Methods).Where(m => m.Name == name && !m.IsGenericMethodDefinition)
				.OrderBy(m => m.GetParameters().Length).ToList();
			foreach (var m in methods)
			{
				if (!m.IsStatic && target == null)
				{
					continue;
				}
				object[] values;
				if (TryBind(m.GetParameters(), args, out values))
				{
					return Unwrap(() => m.Invoke(m.IsStatic ? null : target, values));
				}
			}
			// A failed call is reported as a missing object when an instance overload existed but
			// no object was found.
			if (target == null && methods.Any(m => !m.IsStatic))
			{
				throw new PathException("no active " + type.Name + " for " + path);
			}
			throw new PathException("no " + path + " taking " + args.Length + " argument(s)");
		}

		/// <summary>
		/// Event-data parameters get a fresh PointerEventData and use up no word. Every other
		/// parameter takes the next word, or its default once the words run out. Example:
		/// (PointerEventData e, int n = 1) with ["3"] binds to [new data, 3], while a second word
		/// would fail the final check.
		/// </summary>
		static bool TryBind(ParameterInfo[] ps, string[] args, out object[] values)
		{
			values = new object[ps.Length];
			int a = 0;
			for (int i = 0; i < ps.Length; i++)
			{
				var pt = ps[i].ParameterType;
				if (typeof(BaseEventData).IsAssignableFrom(pt))
				{
					values[i] = new PointerEventData(null);
				}
				else if (a < args.Length)
				{
					try
					{
						values[i] = Convert(args[a++], pt);
					}
					catch (Exception)
					{
						return false;
					}
				}
				else if (ps[i].HasDefaultValue)
				{
					values[i] = ps[i].DefaultValue;
				}
				else
				{
					return false;
				}
			}
			return a == args.Length;
		}

		public static object Convert(string s, Type t)
		{
			// "null" gives null only for reference types. Enums match their names without regard
			// to case, and other types are parsed with the invariant culture, so "1.5" always uses
			// a dot.
			if (t == typeof(string) || t == typeof(object))
			{
				return s;
			}
			if (s == "null" && !t.IsValueType)
			{
				return null;
			}
			var u = Nullable.GetUnderlyingType(t) ?? t;
			if (u.IsEnum)
			{
				return Enum.Parse(u, s, true);
			}
			if (u == typeof(bool))
			{
				return bool.Parse(s);
			}
			return System.Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
		}

		// A method's own exception, not the reflection wrapper's.
		static object Unwrap(Func<object> f)
		{
			try
			{
				return f();
			}
			catch (TargetInvocationException e)
			{
				// The method's own exception is rethrown with its stack trace kept, so GameHost's
				// Where points inside that method.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>A value as one line of text.</summary>
		public static string Format(object v)
		{
			if (v == null)
			{
				return "null";
			}
			// A destroyed engine object compares equal to null while the reference is still set,
			// so it is shown apart from a true null.
			if (SceneBuilder.IsNull(v))
			{
				return "null (destroyed)";
			}
			// Strings are checked before IEnumerable so they are not listed as characters.
			// Dictionaries come before IEnumerable for the same reason. Example: a List<int>
			// holding 1 and 2 prints as "[1, 2]", with nested values formatted recursively.
			if (v is string)
			{
				return ((string)v).Replace("\n", "\\n");
			}
			if (v is IFormattable)
			{
				return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			}
			if (v is IDictionary)
			{
				var d = (IDictionary)v;
				var parts = new List<string>();
				foreach (DictionaryEntry e in d)
				{
					parts.Add(Format(e.Key) + ": " + Format(e.Value));
				}
				return "{" + string.Join(", ", parts) + "}";
			}
			if (v is IEnumerable)
			{
				var parts = new List<string>();
				foreach (var e in (IEnumerable)v)
				{
					parts.Add(Format(e));
				}
				return "[" + string.Join(", ", parts) + "]";
			}
			return v.ToString();
		}
	}
}
