using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request to update the justification and corrective action of one follow-up action,
    /// identified by its four-part key.
    /// </summary>
    public class AtualizaAcaoCorretivaRequest
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_PROVIDENCIA.EMPRESA</br>
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_PROVIDENCIA.REVENDA</br>
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Código do contato
        /// <br>Campo CAC_PROVIDENCIA.CONTATO</br>
        /// </summary>
        [Required]
        public long Contato { get; set; }
        /// <summary>
        /// Código da Providência
        /// <br>Campo CAC_PROVIDENCIA.PROVIDENCIA</br>
        /// </summary>
        [Required]
        public long Providencia { get; set; }
        /// <summary>
        /// Coluna CAC_JUSTIFICATIVA_ACAO.JUSTIFICATIVA
        /// </summary>
        public string? DesJustificativaAcao { get; set; }
        /// <summary>
        /// Coluna CAC_JUSTIFICATIVA_ACAO.ACAO_CORRETIVA
        /// </summary>
        public string? DesAcaoCorretiva { get; set; }
        /// <summary>
        /// Coluna CAC_JUSTIFICATIVA_ACAO.PRAZO
        /// </summary>
        public DateTime? PrazoAcaoCorretiva { get; set; }
        /// <summary>
        /// Coluna CAC_JUSTIFICATIVA_ACAO.RESPONSAVEL
        /// </summary>
        public string? ResponsavelAcao { get; set; }
    }
}
