/// <summary>
/// The witch's pact under the action button's name.
/// </summary>
public class EmpowerTileWithCurse : MakeWitchPact
{
}
