/*
 * Request to start a reader count for company and Revenda, with count origin and two
 * divergent-items flags.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorIniciarModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool ConfirmaContarItensDivergentes { get; set; }
        public bool ContarApenasItensDivergentes { get; set; }
        public int OrigemContagem { get; set; }
    }
}
