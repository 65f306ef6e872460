namespace MelveLin.DTO.Models.RennotiaFamo
{
    public class RennotiaFamoSaldoAnteriorModel : RennotiaFamoSaldoAnteriorBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DtaSaldo { get; set; }
        public decimal ValSaldo { get; set; }
    }
}
