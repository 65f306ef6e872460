/*
 * Describes one proposal row: the inherited keys, model, client and seller names, state,
 * single-character approval and pending flags, and a Situacao string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResponsePropostasVendaVeiculoModel : VeiculoPropostaBaseModel
    {
        public string Modelo { get; set; }
        public string NomeCliente { get; set; }
        public string NomeVendedor { get; set; }
        public int Cliente { get; set; }
        public string UF { get; set; }
        public char AprFinanceira { get; set; }
        public char AprGerencial { get; set; }
        public string Situacao { get; set; }
        public char PendenteFrenteCaixa { get; set; }
    }
}
