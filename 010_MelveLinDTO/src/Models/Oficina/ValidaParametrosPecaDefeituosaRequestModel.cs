using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ValidaParametrosPecaDefeituosaRequestModel
        {

        /// <summary>
        /// MaxLength on an int is not a digit limit and fails at validation, because the attribute
        /// cannot measure a number.
        /// </summary>
        [MaxLength(6)]
        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        /// <summary>
        /// As with Empresa, MaxLength does not limit digits.
        /// </summary>
        [MaxLength(2)]
        [Column("REVENDA")]
        public int? Revenda { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [Column("CONTATO")]
        public long? Contato { get; set; }
        }
    }
