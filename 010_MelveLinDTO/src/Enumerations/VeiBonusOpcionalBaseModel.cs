namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusOpcionalBaseModel
    {
    }
}
