/*
 * Defines no members and carries no data.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    public class NovaFormulaCusteioRequestModel
    {
    }
}
