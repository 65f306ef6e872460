namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaDadosGarantiaReclamacao2UpdateModel
    {
    }
}
