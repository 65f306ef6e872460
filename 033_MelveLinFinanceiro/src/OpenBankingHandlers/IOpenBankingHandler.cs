/*
 * Declares one parameterless Run method that each open banking handler implements.
 */
namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public interface IOpenBankingHandler
    {
        public void Run();
    }
}
