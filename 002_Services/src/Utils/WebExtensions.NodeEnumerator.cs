namespace App.Connections
{
using System.Collections.Generic;
using MonoMac.WebKit;

public static partial class WebExtensions
{
	private sealed partial class NodeEnumerator<T>
	{
		/// <summary>
		/// Walks the descendants of the source node depth first, in document order: each child of type T,
		/// then the descendants of that child.
		/// </summary>
		public bool MoveNext()
		{
			while (true)
			{
				switch (state)
				{
					case 0:
						childEnumerator = ((IEnumerable<DomNode>)source.ChildNodes).GetEnumerator();
						state = 1;
						break;
					case 1:
						if (!childEnumerator.MoveNext())
						{
							Dispose();
							return false;
						}
						child = childEnumerator.Current;
						descendantEnumerator = child.Descendants<T>().GetEnumerator();
						state = 2;
						if (child is T)
						{
							current = (T)child;
							return true;
						}
						break;
					case 2:
						if (descendantEnumerator.MoveNext())
						{
							current = descendantEnumerator.Current;
							return true;
						}
						descendantEnumerator.Dispose();
						state = 1;
						break;
					default:
						return false;
				}
			}
		}
	}
}
}
