namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalUpdateModel
    {
    }
}
