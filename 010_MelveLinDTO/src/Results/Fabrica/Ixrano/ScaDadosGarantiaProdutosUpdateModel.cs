namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaDadosGarantiaProdutosUpdateModel
    {
    }
}
