namespace MelveLin.DTO.Models
{
    public class ItensSolicitacoesModel
    {
    }
}
