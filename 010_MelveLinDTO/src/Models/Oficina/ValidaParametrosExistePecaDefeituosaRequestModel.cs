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
        /// MaxLength does not limit the digits of an int.
        /// </summary>
        [MaxLength(6)]
        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        [MaxLength(2)]
        [Column("REVENDA")]
        public int? Revenda { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }
        }
    }
