/*
 * Carries one string, Dados, with no format or length rule attached to it.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaCamposSelRegistroOperacaoRequest
    {
        public string Dados { get; set; }
    }
}
