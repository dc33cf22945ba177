namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What part of a player a collider is, by its tag: the body, the armour, the head (3, where a
    /// hit is a headshot and armour does not help) or the shield, which takes no damage.
    /// </summary>
    public static class AccessoryInformation
    {
        public enum Accessory
        {
            None = 0,
            Body = 1,
            Armour = 2,
            Head = 3,
            Shield = 4
        }

        public static Accessory GetAccesoryNo(string tag)
        {
            switch (tag)
            {
                case Constants.HeadTag:
                    return Accessory.Head;
                case Constants.ArmourTag:
                    return Accessory.Armour;
                case Constants.ShieldTag:
                    return Accessory.Shield;
                case Constants.PlayerTag:
                case Constants.EnemyTag:
                    return Accessory.Body;
                default:
                    return Accessory.None;
            }
        }

        public static bool IsDamageApplicable(int accessoryNo)
        {
            return accessoryNo != (int)Accessory.Shield;
        }
    }
}
