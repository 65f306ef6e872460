namespace MelveLin.DTO.Models.Financeiro.Requests
{
    public class VeiCorInternaUpdateModel
    {
    }
}
