/*
 * Names one Proposta, a long, under Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class EnviarPropostaRennotiaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
    }
}
