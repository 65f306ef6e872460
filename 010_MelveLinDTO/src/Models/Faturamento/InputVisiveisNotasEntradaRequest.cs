/*
 * Empresa, Revenda and Usuario are marked Required while the invoice keys are nullable and
 * optional. The four booleans default to false and CkbAjusteEstorno to the null character '\0'
 * when not set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisNotasEntradaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public bool NotaEntradaErro { get; set; }
        public bool FazendoConsolidacao { get; set; }
        public bool DefinindoCondicao { get; set; }
        public bool FazendoTotaliza { get; set; }
        public char CkbAjusteEstorno { get; set; }
    }
}
