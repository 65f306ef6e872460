/*
 * Adds a decimal ValSaldo to the fields of RennotiaFamoSaldoAnteriorBaseModel.
 */
namespace MelveLin.DTO.Models.RennotiaFamo
{
    public class RennotiaFamoSaldoAnteriorModel : RennotiaFamoSaldoAnteriorBaseModel
    {
        public decimal ValSaldo { get; set; }
    }
}
