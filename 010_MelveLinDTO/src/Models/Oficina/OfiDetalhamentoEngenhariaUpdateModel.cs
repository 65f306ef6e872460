namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaUpdateModel
    {
    }
}
