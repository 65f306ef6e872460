namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiDescricaoPadraoUpdateModel
    {
    }
}
