namespace MelveLin.DTO.Models.Geral.ComcarEstoque
{
    public class PecaImpostoDevolucaoModel
    {
    }
}
