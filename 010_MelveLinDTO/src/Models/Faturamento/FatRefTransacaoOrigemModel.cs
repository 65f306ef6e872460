using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Model referente a tabela FAT_REF_TRAN_ORI
    /// </summary>
    public class FatRefTransacaoOrigemModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Origem
        /// </summary>
        [Required]
        [Column("ORIGEM")]
        public int Origem { get; set; }

        /// <summary>
        /// Tipo de transação de Origem
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ORIGEM")]
        public string TipoTransacaoOrigem { get; set; }
    }
}
