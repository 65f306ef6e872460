/*
 * Adds a description and two optional codes to the inherited key. DesViaTransporte allows 30
 * characters, so 31 fail and null passes; the two codes stay null when absent.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatViaTransporteModel : FatViaTransporteBaseModel
    {
        [MaxLength(30)]
        [Column("DES_VIA_TRANSPORTE")]
        public string DesViaTransporte { get; set; }

        [Column("COD_MODAL_ANP")]
        public int? CodModalAnp { get; set; }

        [Column("TIPO_VIA_TRANSPORTE_DI")]
        public int? TipoViaTransporteDi { get; set; }                   
    }
}
