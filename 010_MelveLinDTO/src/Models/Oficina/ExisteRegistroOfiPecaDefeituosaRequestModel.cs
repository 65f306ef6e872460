/*
 * Request models for defective parts in the workshop. One checks whether a record exists for a
 * company, dealer, NroSg and stock item. One looks records up through a shared base plus an
 * optional service order, and one changes a record's status. Data annotations check each field
 * whenever a validator runs, and each Column attribute names the database column its property maps
 * to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ExisteRegistroOfiPecaDefeituosaRequestModel
    {
        /// <summary>
        /// Range is what limits Empresa to six digits: 999999 passes and 1000000 fails. Required
        /// cannot reject an int, because an int always holds a value.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Required rejects a null or empty NroSg, and MaxLength rejects anything longer than 15
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    /// <summary>
    /// Only a nullable NroOs is added to the inherited fields, so a lookup can be sent with or
    /// without a service order.
    /// </summary>
    public class ObterRegistroOfiPecaDefeituosaRequestModel : OfiPecaDefeituosaBaseModel
    {
        [Column("NRO_OS")]
        public int? NroOs { get; set; }
    }

    public class AlteraStatusOfiPecaDefeituosaRequestModel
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
        /// The double bounds make Range compare Contato as a double, which keeps it to ten digits:
        /// 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        /// <summary>
        /// Unlike in the existence check, NroSg is optional here, and only a length over 15
        /// characters fails.
        /// </summary>
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }
        [Column("NRO_OS")]
        public int? NroOs { get; set; }
        [Required]
        [Column("DTA_CERTIFICADO_GAR")]
        public DateTime DtaCertificadoGar { get; set; }
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }
    }
}
