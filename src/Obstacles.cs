/// <summary>
/// Obstacle kinds, numbered in declaration order from Snake 0 through Racoon 18.
/// </summary>
public enum Obstacles
{
    Snake, Coin, HangingSnake, JumpingFish, Porcupine, JumpingCroc,
    Spider, SnappingCroc, Fireball, Eagle, FallingCrystal, RollingRock, FallingRock, Dragon, AcidDragon, AcidFireball, AcidSpider,
    Cat, Racoon
}
