/*
 * Switches a blocked state with Block and UnBlock and reports it.
 */
namespace GARVOLIX.ViewModels.Autorization.Interfaces
{
    public interface IBlockService
    {
        void Block();
        void UnBlock();
        bool IsBlocked { get; }
    }
}
