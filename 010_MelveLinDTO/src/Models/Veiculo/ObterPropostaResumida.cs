/*
 * Groups five integer keys that are passed together; none is validated, so zero values are
 * accepted.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterPropostaResumida
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Pedido { get; set; }
        public int Proposta { get; set; }
    }
}
