namespace Controllers.World.Base
{
    /// <summary>
    /// Something that takes hits and has health.
    /// </summary>
    public interface IHitable
    {
        void Hit(HitMessage message);

        MaterialType GetMaterialType();

        float GetMaxHp();

        float GetCurrentHp();

        bool NeedShowDamage();

        void SetMaxHp(float newHp);

        void SetCurrentHp(float hp);

        bool IsAlive();
    }
}
