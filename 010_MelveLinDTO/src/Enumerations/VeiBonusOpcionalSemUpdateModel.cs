namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusOpcionalSemUpdateModel
    {
    }
}
