namespace MelveLin.DTO.Enumerations
{
    public class VeiBonusPacoteUpdateModel
    {
    }
}
