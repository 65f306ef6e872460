/*
 * Names a Proposta with its Cliente and Contato, all long, and the new SituacaoPropostaRennotia as
 * a string.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class AlterarStatusPropostaRennotiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
        public string SituacaoPropostaRennotia { get; set; }
        public long Cliente { get; set; }
        public long Contato { get; set; }
    }
}
