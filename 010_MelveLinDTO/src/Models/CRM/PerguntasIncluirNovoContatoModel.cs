/*
 * Carries three public string fields, not properties, each null until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class PerguntasIncluirNovoContatoModel
    {
        public string NotificarVendedor;
        public string RetornoCliente;
        public string ConfirmacaoClientePossuiContatoEmAndamento;
    }
}
