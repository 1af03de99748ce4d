/*
 * Hashes a password to a string and checks a provided password against a hash.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces
{
    internal interface IPasswordHasher
    {
        string HashPassword(string password);

        bool VerifyHashedPassword(string hashedPassword, string providedPassword);
    }
}
