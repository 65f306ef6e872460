namespace MelveLin.DTO.Filtros
{
    public class OfiRelPecaAplicadaUpdateModel
    {
    }
}
