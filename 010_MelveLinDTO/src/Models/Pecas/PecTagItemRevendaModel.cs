/*
 * Request and result shapes for tags tied to an Empresa and Revenda pair. Both requests inherit
 * that pair and add an item code and type, and the result is an id and name entry.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecTagItemRevendaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class FiltroDadosEcommerceListaTagsModel : PecTagItemRevendaBaseModel
    {
        /// <summary>
        /// Unlike Codigo in GetPecTagItemRevendaRequestModel, this property has no Column
        /// attribute.
        /// </summary>
        [Required]
        public int Codigo { get; set; }
        public string TagsItemRevenda { get; set; } //Lista de tags que serão enviadas do backoffice

        [RegularExpression("[AIK]", ErrorMessage = "Apenas valor (K = Kit de Itens ou I = Itens ou A = Agrupado)")]
        [Required]
        [Column("TIPO_COD")]
        public char TipoCod { get; set; }

    }

    public class GetPecTagItemRevendaRequestModel : PecTagItemRevendaBaseModel
    {
        [Required]
        [Column("CODIGO")]
        public int Codigo { get; set; }

        [RegularExpression("[AIK]", ErrorMessage = "Apenas valor (K = Kit de Itens ou I = Itens ou A = Agrupado)")]
        [Required]
        [Column("TIPO_COD")]
        public char TipoCod { get; set; }

    }

    public class PecTagItemRevendaModel
    {
        /// <summary>
        /// Range accepts 0 to 999, so at most three digits.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ID")]
        public int Id { get; set; }

        [Required()]
        [Column("NOME")]
        public string Nome { get; set; }
    }
}
