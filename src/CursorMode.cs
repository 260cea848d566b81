/// <summary>
/// An enum naming two cursor modes: ballistic (0) and gantry (1).
/// </summary>
public enum CursorMode
{
  ballistic,
  gantry
}
