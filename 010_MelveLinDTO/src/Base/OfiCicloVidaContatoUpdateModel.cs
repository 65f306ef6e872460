namespace MelveLin.DTO.Base
{
    public class OfiCicloVidaContatoUpdateModel
    {
    }
}
