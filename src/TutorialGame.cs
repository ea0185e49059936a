/// <summary>
/// The tutorial: a game whose camera options are locked.
/// </summary>
public class TutorialGame : Game
{
}
