using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ValidaParametrosPecaDefeituosaRequestModel
        {

        /// <summary>
        /// Range limits the number to at most six digits.
        /// </summary>
        [Range(-999999, 999999)]
        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        /// <summary>
        /// As with Empresa, Range limits the number to at most two digits.
        /// </summary>
        [Range(-99, 99)]
        [Column("REVENDA")]
        public int? Revenda { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [Column("CONTATO")]
        public long? Contato { get; set; }
        }
    }
