namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusOpcionalUpdateModel
    {
    }
}
