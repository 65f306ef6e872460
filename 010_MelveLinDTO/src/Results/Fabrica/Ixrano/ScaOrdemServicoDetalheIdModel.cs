namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaOrdemServicoDetalheIdModel
    {
        public int IdTipoOrdemServico { get; set; }
        public int IdOsDetalhe { get; set; }
    }
}
