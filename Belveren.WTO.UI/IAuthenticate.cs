/*
 * Declares a contract with a single parameterless Authenticate method that returns nothing.
 */
namespace Belveren.WTO.UI
{
    public interface IAuthenticate
    {
        void Authenticate();
    }
}
