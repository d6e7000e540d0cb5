namespace Controllers.World.Spawn
{
    /// <summary>
    /// The kinds of creature; each has its template in the creature data file under the same name.
    /// </summary>
    public enum BasicLifeFormType
    {
        Fox,
        Wolf,
        Zombie,
        Deer,
        HumanoidEnemy1,
        HumanoidEnemy2,
        HumanoidEnemy3
    }
}
