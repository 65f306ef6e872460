/*
 * A set of dates per revenda: Emissao plus four Fim dates for externo, revisao, interno and
 * garantia. All are nullable, so a missing date stays null instead of becoming a default DateTime.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMixPassagensDatasModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
        public DateTime? Emissao { get; set; }
        public DateTime? FimExterno { get; set; }
        public DateTime? FimRevisao { get; set; }
        public DateTime? FimInterno { get; set; }
        public DateTime? FimGarantia { get; set; }
    }
}
