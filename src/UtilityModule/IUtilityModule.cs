/*
 * Two-method contract, Start and Update, with no arguments or results.
 */
namespace UtilityModule
{
    public interface IUtilityModule
    {
        void Start();
        void Update();
    }
}
