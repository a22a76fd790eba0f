namespace BraleVex
{
    // the same as gallantry: an upgrade refreshes the character's damage
    public class A5Skill04_Hook : A4Skill08_Gallantry
    {
    }
}
