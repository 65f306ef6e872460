using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Search filter for the maintenance screen. Besides Empresa and Revenda, every field is
    /// optional, and a code and a name can each narrow by client or competitor.
    /// </summary>
    public class CacMovimentoMarketShareManutencaoMovimentoRequest
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Cliente
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int? CodCliente { get; set; }

        /// <summary>
        /// Cliente
        /// </summary>
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        /// <summary>
        /// Código da Concorrente
        /// </summary>
        public int? CodConcorrente { get; set; }

        /// <summary>
        /// Concorrente
        /// </summary>
        [MaxLength(70)]
        public string NomeConcorrente { get; set; }

        /// <summary>
        /// Data do Lançamento do Movimento
        /// </summary>
        [Column("DTA_LANCAMENTO")]
        public DateTime? DataInicialLancamento { get; set; }

        /// <summary>
        /// Data do Lançamento do Movimento
        /// </summary>
        [Column("DTA_LANCAMENTO")]
        public DateTime? DataFinalLancamento { get; set; }

        /// <summary>
        /// Unlike the other fields, this one has no length or range check.
        /// </summary>
        public string SelRegistroModelo { get; set; }
    }
}
