/*
 * Six identifying fields of an Espelho item, each Required and held to a digit-bounded range,
 * mapped to upper-case columns. FiaEspelhoItemModel extends it, and FiaEspelhoItemUpdateModel
 * copies all six into its Original* properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class FiaEspelhoItemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Seven digits are allowed here, 0 through 9999999, one more than Empresa's six.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("COD_ESPELHO")]
        public int CodEspelho { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }
        /// <summary>
        /// IdItemSg is a single char with no range or allowed-value list.
        /// </summary>
        [Required]
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }

    }
}
