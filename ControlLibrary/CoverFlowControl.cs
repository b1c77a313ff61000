/*
 * Holds a list of items and one selected index, and every move goes through the SelectedIndex
 * setter, which clamps the index into the list and raises SelectedItemChanged only on a change.
 * With three items, NextPage from index 2 asks for 4, is clamped to 2 and raises nothing.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ControlLibrary;

// Draws nothing: nothing renders here.
public class CoverFlowControl : Control
{
    const int PageSize = 2;
    List<object> items = new();
    int selectedIndex = -1;

    public event Action<object> SelectedItemChanged;

    public object SelectedItem => items.ElementAtOrDefault(selectedIndex);

    public IEnumerable<object> ItemsSource
    {
        get => items;
        set
        {
            items = value.ToList();
            // Selects 0, or -1 for an empty list, and raises the event even when that index was
            // already selected; the event carries the index, not the item.
            SelectedItemChanged?.Invoke(selectedIndex = Math.Min(0, items.Count - 1));
        }
    }

    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            // On an empty list Count - 1 is -1, so any value gives -1 and SelectedItem is null.
            int index = Math.Min(Math.Max(value, 0), items.Count - 1);
            if (index != selectedIndex)
            {
                selectedIndex = index;
                SelectedItemChanged?.Invoke(index);
            }
        }
    }

    public void First() => SelectedIndex = 0;
    public void Last() => SelectedIndex = items.Count - 1;
    public void PreviousItem() => SelectedIndex--;
    public void NextItem() => SelectedIndex++;
    public void PreviousPage() => SelectedIndex -= PageSize;
    public void NextPage() => SelectedIndex += PageSize;

    public void OnKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Left: PreviousItem(); break;
            case Key.Right: NextItem(); break;
            case Key.PageUp: PreviousPage(); break;
            case Key.PageDown: NextPage(); break;
            case Key.Home: First(); break;
            case Key.End: Last(); break;
        }
    }
}
