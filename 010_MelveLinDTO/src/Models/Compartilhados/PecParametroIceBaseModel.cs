namespace MelveLin.DTO.Models.Compartilhados
{
    public class PecParametroIceBaseModel
    {
    }
}
