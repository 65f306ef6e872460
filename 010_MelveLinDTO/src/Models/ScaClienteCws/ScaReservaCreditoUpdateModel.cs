namespace MelveLin.DTO.Models.ScaClienteCws
{
    public class ScaReservaCreditoUpdateModel
    {
    }
}
