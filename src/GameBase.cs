namespace StarForce
{
    /// <summary>
    /// A game mode's rules, updated each frame.
    /// </summary>
    public abstract class GameBase
    {
        public abstract GameMode GameMode { get; }

        public virtual void Update(float elapseSeconds, float realElapseSeconds)
        {
        }
    }
}
