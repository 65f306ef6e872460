using System;

namespace MelveLin.DTO.Models.RennotiaFamo
{
    /// <summary>
    /// Key of a RENNOTIA_FAMO_SALDO_ANTERIOR row (company, store and balance date).
    /// </summary>
    public class RennotiaFamoSaldoAnteriorBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DtaSaldo { get; set; }
    }
}
