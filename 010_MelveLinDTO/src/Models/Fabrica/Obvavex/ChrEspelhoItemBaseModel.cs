/*
 * Holds the six fields that together identify one item row: dealer (Empresa, Revenda), CodEspelho,
 * ItemEstoque, CodSg and IdItemSg. ChrEspelhoItemModel extends it with the data columns, and the
 * update models use it as the key of the row to change.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ChrEspelhoItemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("COD_ESPELHO")]
        public int CodEspelho { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// CodSg allows up to 99999999 here, while the request models cap it at 999999.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }

        [Required]
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }

    }
}
