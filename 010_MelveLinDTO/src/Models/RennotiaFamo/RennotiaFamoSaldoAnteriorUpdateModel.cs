using System;

namespace MelveLin.DTO.Models.RennotiaFamo
{
    /// <summary>
    /// The new values of a RENNOTIA_FAMO_SALDO_ANTERIOR row with the key it had before the change
    /// (Original*), for the UPDATE's WHERE.
    /// </summary>
    public class RennotiaFamoSaldoAnteriorUpdateModel : RennotiaFamoSaldoAnteriorModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public DateTime OriginalDtaSaldo { get; set; }

        public RennotiaFamoSaldoAnteriorUpdateModel(RennotiaFamoSaldoAnteriorModel registroBase, RennotiaFamoSaldoAnteriorBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalDtaSaldo = registroOriginal.DtaSaldo;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            DtaSaldo = registroBase.DtaSaldo;
            ValSaldo = registroBase.ValSaldo;
        }
    }
}
