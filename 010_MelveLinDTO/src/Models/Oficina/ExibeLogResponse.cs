/*
 * Holds a user and a date for each recorded event of an OS: the five Fechamento kinds (Externa,
 * Garantia, Revisao, Interna, Franquia), its cancellation and its reopening. Dates are plain
 * strings, so their format is set by whoever fills them, not here.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ExibeLogResponse
    {
        public string UsuFechamentoExterna { get; set; }
        public string DtaFechamentoExterna { get; set; }
        public string UsuFechamentoGarantia { get; set; }
        public string DtaFechamentoGarantia { get; set; }
        public string UsuFechamentoRevisao { get; set; }
        public string DtaFechamentoRevisao { get; set; }
        public string UsuFechamentoInterna { get; set; }
        public string DtaFechamentoInterna { get; set; }
        public string UsuFechamentoFranquia { get; set; }
        public string DtaFechamentoFranquia { get; set; }
        public string UsuCancelamentoOS { get; set; }
        public string DtaCancelamentoOS { get; set; }
        public string UsuReaberturaOS { get; set; }
        public string DtaReaberturaOS { get; set; }
    }
}
