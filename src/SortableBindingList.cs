using System.ComponentModel;

namespace AgileTimeTrackingCore;

/// <summary>A binding list that a DataGridView can sort by clicking a column header.</summary>
public class SortableBindingList<T> : BindingList<T>
{
    PropertyDescriptor? sortProperty;
    ListSortDirection sortDirection;
    bool isSorted;

    public SortableBindingList() { }

    public SortableBindingList(IList<T> list) : base(list) { }

    protected override bool SupportsSortingCore => true;
    protected override bool IsSortedCore => isSorted;
    protected override PropertyDescriptor? SortPropertyCore => sortProperty;
    protected override ListSortDirection SortDirectionCore => sortDirection;

    protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
    {
        // OrderBy is stable, so rows with equal values keep their previous order.
        var sorted = direction == ListSortDirection.Ascending
            ? Items.OrderBy(x => prop.GetValue(x)).ToList()
            : Items.OrderByDescending(x => prop.GetValue(x)).ToList();
        // Items is the list passed to the constructor, so a sort reorders the caller's list as
        // well.
        Items.Clear();
        foreach (var item in sorted) Items.Add(item);

        sortProperty = prop;
        sortDirection = direction;
        isSorted = true;
        // Reset makes a bound grid redraw every row.
        OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    protected override void RemoveSortCore()
    {
        // Items keep their sorted order; only the sort state is cleared.
        isSorted = false;
        sortProperty = null;
    }
}
