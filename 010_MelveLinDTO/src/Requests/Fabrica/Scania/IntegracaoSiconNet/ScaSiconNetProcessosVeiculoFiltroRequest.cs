/*
 * Empty filter type with no members, so an instance holds no data.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaSiconNetProcessosVeiculoFiltroRequest
    {
    }
}
