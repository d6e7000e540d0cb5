/*
 * The kinds of material that a hittable thing reports it is made of.
 */
namespace Controllers.World.Base
{
    public enum MaterialType
    {
        Meat,
        Wood
    }
}
