namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// What a menu command runs (CommandItem.Creator).
    /// </summary>
    public interface ICreator
    {
    }
}
