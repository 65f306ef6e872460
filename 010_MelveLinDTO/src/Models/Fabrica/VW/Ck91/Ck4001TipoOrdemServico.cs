namespace MelveLin.DTO.Models.Fabrica.VW.Ck91
{
    public class Ck4001TipoOrdemServico
    {
    }
}
