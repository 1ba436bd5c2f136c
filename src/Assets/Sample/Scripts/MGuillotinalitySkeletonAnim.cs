/// <summary>
/// Three animation ids, ANIM_1 to ANIM_3, with values 0 to 2.
/// </summary>
public enum MGuillotinalitySkeletonAnim
{
    ANIM_1,
    ANIM_2,
    ANIM_3
}
