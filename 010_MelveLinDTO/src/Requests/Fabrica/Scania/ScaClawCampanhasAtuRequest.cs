/*
 * Holds the parameters of this update request: CustNo and ChassiNo are length-capped, ProdType is
 * one digit or null, and the three code fields keep fixed defaults unless the caller sets them.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaClawCampanhasAtuRequest
    {
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string CustNo { get; set; }

        [StringLength(7, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string ChassiNo { get; set; }

        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digito")]
        public int? ProdType { get; set; }

        /// <summary>
        /// Non-nullable, so a RepDate left unset stays DateTime.MinValue.
        /// </summary>
        public DateTime RepDate { get; set; }

        public string NationCode { get; set; } = "BR";

        public string DistrNationCode { get; set; } = "BR";

        public string DistrNo { get; set; } = "40721";
    }
}
