/*
 * Defines no properties, so an instance carries no values.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class MobileAvaliacaoSemiNovosReparoRequest
    {
    }
}
