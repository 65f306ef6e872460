/*
 * Carries one flag saying whether selecting a Revenda record is permitted.
 */
namespace MelveLin.DTO.Models.Venda.Proposta
{
    public class InputsPropostaFinanceiraModel
    {
        public bool PermissaoSelRegistroRevenda { get; set; }
    }
}
