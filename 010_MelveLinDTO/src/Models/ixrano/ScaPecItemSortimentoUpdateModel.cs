namespace MelveLin.DTO.Models.ixrano
{
    public class ScaPecItemSortimentoUpdateModel
    {
    }
}
