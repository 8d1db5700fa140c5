/// <summary>
/// A parameterless callback: what the tutorials hand to GameControl's registries, to the tower
/// selector and to the background button.
/// </summary>
public delegate void TutorialCallback();
