/*
 * Request to tally reader counts for a company, Revenda and user, with two flags limiting scope
 * and finishing the count.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorApurarModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool ProcessoApenasContagemFinalizadas { get; set; }
        public bool FinalizarApurarContagem { get; set; }
    }
}
