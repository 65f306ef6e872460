/*
 * Plain property bags for CRM proposal and customer-classification data, with no validation
 * attributes; the settings model's DiasSemInteracao is the only field given a default.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCrmVendaPerdidaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        /// <summary>
        /// Stays 90 when the caller never sets it; an explicit null replaces the default and
        /// remains null.
        /// </summary>
        public int? DiasSemInteracao { get; set; } = 90;
    }

    public class RennotiaCrmVendaPerdidaParametrosModel
    {
        /// <summary>
        /// The option for closing the proposal; MotivoCanProRennotia gives the reason code used when it
        /// is cancelled.
        /// </summary>
        public char? EncerrarPropostaRennotia { get; set; }

        public int? MotivoCanProRennotia { get; set; }
    }

    /// <summary>
    /// Every value-type field is non-nullable, so values missing from JSON fall back to 0 or
    /// DateTime.MinValue.
    /// </summary>
    public class RennotiaCrmVendaPerdidaPropostaModel
    {
        public DateTime UltimaInteracao { get; set; }
        public int DiasSemInteracao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public string Nome { get; set; }
    }

    public class RennotiaCrmAtualizaRoboVendaPerdidaModel
	{
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public char? EncerrarPropostaRennotia { get; set; }

    }

    /// <summary>
    /// Cliente is an int here, while the proposal model holds Contato as a long.
    /// </summary>
    public class RennotiaCrmAlteraClassificacao
    {
        public int Cliente { get; set; }
        public string TipoClasseRennotia { get; set; }
    }

    /// <summary>
    /// Only the two Classe fields are declared nullable.
    /// </summary>
    public class RennotiaCrmClassificacaoClientes
    {
        public int Cliente { get; set; }
        public string ClassificacaoRennotia { get; set; }
        public string? ClassePecasRennotia { get; set; }
        public string? ClasseOficinaRennotia { get; set; }
    }
 
}
