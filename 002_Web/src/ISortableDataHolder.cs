/*
 * A sequence of Sortable items that can be loaded, sorted and filtered.
 */
using System.Collections.Generic;

public interface ISortableDataHolder : IEnumerable<Sortable>
{
	void Sort();
	void Filter();
  	void Load();
}
