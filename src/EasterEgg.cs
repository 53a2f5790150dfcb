namespace KnotMaker  // 2012.07.12 - A New Easter Egg
{  
  // 2012.07.10 - A New Easter Egg
  // Base class for all easter eggs.

  public class EasterEgg : IEasterEgg
  {
    private string _animationName;
    // 2012.07.10 - Interface Property
    public string AnimationName
    {
      get {return _animationName;}
      set {_animationName = value;}      
    }
    
    /// <summary>
    /// Does nothing here; subclasses override it to draw one animation frame on each call.
    /// </summary>
    public virtual void Draw()
    {}
  }
}
