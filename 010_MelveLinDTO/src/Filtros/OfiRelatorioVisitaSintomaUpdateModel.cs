namespace MelveLin.DTO.Filtros
{
    public class OfiRelatorioVisitaSintomaUpdateModel
    {
    }
}
