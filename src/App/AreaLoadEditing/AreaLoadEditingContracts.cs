namespace App.AreaLoadEditing
{
    /// <summary>
    /// The contract the program registers ValidatedAreaLoadEditorContext under.
    /// </summary>
    internal interface UniformAreaLoadSettings
    {
    }
}
