// The part type of a RagdollPart (its values are RagdollPart.T_HEAD … T_LEG_R_1), as Skin picks its sprites by it.
public enum PartType
{
    Head = 1,
    HandL0 = 2,
    HandL1 = 3,
    HandR0 = 4,
    HandR1 = 5,
    BodyUp = 6,
    Body = 7,
    BodyAss = 8,
    LegL0 = 9,
    LegL1 = 10,
    LegR0 = 11,
    LegR1 = 12
}
