namespace MelveLin.DTO.Models.RennotiaFamo
{
    public class RennotiaFamoSaldoAnteriorBaseModel
    {
    }
}
