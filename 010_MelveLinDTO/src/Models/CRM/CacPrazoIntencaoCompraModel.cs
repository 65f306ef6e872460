/*
 * Describes a record keyed by Empresa, Revenda and a string PrazoIntencaoCompra, with a required
 * Descricao.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class CacPrazoIntencaoCompraModel
    {
        [Key]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Key]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Key]
        [Column("PRAZO_INTENCAO_COMPRA")]
        public string PrazoIntencaoCompra { get; set; }

        /// <summary>
        /// Required on a string rejects null, empty and whitespace-only values by default.
        /// </summary>
        [Required]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
