using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Search filter for follow-up actions. Contato and UsuarioEncaminhado are nullable, so null
    /// presumably means no filter on that column.
    /// </summary>
    public class BuscaProvidenciasRequest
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
        public long? Contato { get; set; }
        /// <summary>
        /// Código do usuário que realizou o encaminhamento
        /// <br>Campo CAC_PROVIDENCIA.USUARIO_ENCAMINHADO</br>
        /// </summary>
        public int? UsuarioEncaminhado { get; set; }
        /// <summary>
        /// Indica se deve trazer apenas Reclamações
        /// <br>Campo CAC_PROVIDENCIA.RECLAMACAO</br>
        /// </summary>
        public char? Reclamacao { get; set; } = 'S';
    }
}
