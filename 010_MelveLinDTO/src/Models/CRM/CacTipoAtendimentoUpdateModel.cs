namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoAtendimentoUpdateModel
    {
    }
}
