/// <summary>
/// Base menu with empty Update and Render methods that subclasses can override.
/// </summary>
public class Menu
{
  public Menu()
  {
  }

  public virtual void Update() {}

  public virtual void Render() {}
};
