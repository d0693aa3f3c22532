namespace Forms
{
    /// <summary>
    /// A form view model that loads the selected item into its fields.
    /// </summary>
    internal interface IFormViewModel
    {
        void LoadData();
    }
}
