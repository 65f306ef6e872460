namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusOpcionalSemBaseModel
    {
    }
}
