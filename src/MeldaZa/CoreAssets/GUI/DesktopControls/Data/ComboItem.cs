namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// A choice of a combo box: the value and the text shown for it.
    /// </summary>
    public sealed class ComboItem<T>
    {
        public ComboItem(T value, string displayValue)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public T Value { get; }

        public string DisplayValue { get; set; }

        public override string ToString()
        {
            return DisplayValue;
        }
    }
}
