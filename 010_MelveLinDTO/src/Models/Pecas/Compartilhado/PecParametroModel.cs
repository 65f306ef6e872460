/*
 * Two parameter sets: FinParametroModel holds credit, minimum billing and title options, and
 * PecParametroModel holds two boolean switches.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FinParametroModel
    {
        public int? DiasBloqueioCredito { get; set; }
        public decimal? ValorMinimoFaturamento { get; set; }
        public char? OrdenarTitulosNumeroDias { get; set; }
        /// <summary>
        /// The only non-nullable char in FinParametroModel; it defaults to '\0' when not set.
        /// </summary>
        public char ConConpagClienteSoNFDespesa { get; set; }
        public char? UtilizarLimiteGrupo { get; set; }
        public char? LimiteCreditoMensal { get; set; }
        public char? NaoGerarTitPagarMenorDTPROC { get; set; }
    }

    public class PecParametroModel
    {
        public bool VerificaCreditoEncerramento { get; set; }
        public bool AutorizaTodaCondicaoPagamento { get; set; }
    }
}
