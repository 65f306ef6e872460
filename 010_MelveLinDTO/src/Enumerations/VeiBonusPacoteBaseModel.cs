namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusPacoteBaseModel
    {
    }
}
