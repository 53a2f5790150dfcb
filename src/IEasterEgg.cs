/*
 * Contract for a named animation that can draw itself.
 */
namespace KnotMaker
{
    interface IEasterEgg
    {
        string AnimationName { get; set; }

        void Draw();
    }
}
