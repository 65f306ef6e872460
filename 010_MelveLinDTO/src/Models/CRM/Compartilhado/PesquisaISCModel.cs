namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class PesquisaISCModel
    {
    }
}
