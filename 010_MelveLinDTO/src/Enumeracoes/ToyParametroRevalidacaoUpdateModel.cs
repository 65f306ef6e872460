namespace MelveLin.DTO.Enumeracoes
{
    public class ToyParametroRevalidacaoUpdateModel
    {
    }
}
