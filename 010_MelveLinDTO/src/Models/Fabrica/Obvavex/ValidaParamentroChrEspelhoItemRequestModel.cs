/*
 * Carries the ICMS values and IdItemSg to validate. It has no validation attributes, so
 * DataAnnotations checks nothing here.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ValidaParamentroChrEspelhoItemRequestModel
    {
        [Column("VLR_BASE_ICMS")]
        public decimal? VlrBaseIcms { get; set; }
        [Column("VLR_IMPOSTO_ICMS")]
        public decimal? VlrImpostoIcms { get; set; }
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }
    }
}
