/*
 * Declares one boolean check that takes a customer category code as a string.
 */
namespace MelveLin.DTO.Interfaces.Faturamento
{
    public interface IFatCategoriaClienteModulo
    {
        bool VerificaVinculoCategoriaClienteAutoServiceVw(string codCategoria);
    }
}
