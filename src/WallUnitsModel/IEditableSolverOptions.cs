/// <summary>
/// Marks the bindable edit model of the solver options.
/// </summary>
internal interface IEditableSolverOptions
{
}
