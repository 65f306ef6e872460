using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    /// <summary>
    /// Like ValidaParametrosPecaDefeituosaRequestModel, minus Contato.
    /// </summary>
    public class ValidaParametrosExistePecaDefeituosaRequestModel
        {

        /// <summary>
        /// MaxLength does not limit the digits of an int; Range does.
        /// </summary>
        [Range(-999999, 999999)]
        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        [Range(-99, 99)]
        [Column("REVENDA")]
        public int? Revenda { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }
        }
    }
