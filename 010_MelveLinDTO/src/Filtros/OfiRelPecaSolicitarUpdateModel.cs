namespace MelveLin.DTO.Filtros
{
    public class OfiRelPecaSolicitarUpdateModel
    {
    }
}
