/*
 * Null-tolerant helpers for equality and ordering: a null counts as equal only to another null,
 * and SequenceCompare orders sequences lexicographically with Comparer<T>.Default.
 */
using System;
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public static class Compare
	{
		public static bool ObjectEquals(object p1, object p2)
		{
			if (p1 == null && p2 != null)
			{
				return false;
			}

			if (p1 != null && p2 == null)
			{
				return false;
			}

			if (p1 == null && p2 == null)
			{
				return true;
			}

			return p1.Equals(p2);
		}

		/// <summary>
		/// A null sequence sorts before any non-null one. Otherwise elements are compared pairwise
		/// until one differs, and a sequence that runs out first sorts lower, so {1, 2} against {1,
		/// 2, 3} returns -1.
		/// </summary>
		public static int SequenceCompare<T>(IEnumerable<T> source1, IEnumerable<T> source2)
		{
			if (source1 == null && source2 != null)
			{
				return -1;
			}

			if (source1 != null && source2 == null)
			{
				return 1;
			}

			if (source1 == null && source2 == null)
			{
				return 0;
			}

			var comparer = Comparer<T>.Default;

			using (var enumerator1 = source1.GetEnumerator())
			{
				using (var enumerator2 = source2.GetEnumerator())
				{
					for (; ;)
					{
						bool hasNext1 = enumerator1.MoveNext();
						bool hasNext2 = enumerator2.MoveNext();

						if (!hasNext1 && !hasNext2)
						{
							return 0;
						}

						if (!hasNext1)
						{
							return -1;
						}

						if (!hasNext2)
						{
							return 1;
						}

						int value = comparer.Compare(enumerator1.Current, enumerator2.Current);
						if (value != 0)
						{
							return value;
						}
					}
				}
			}
		}
	}
}
