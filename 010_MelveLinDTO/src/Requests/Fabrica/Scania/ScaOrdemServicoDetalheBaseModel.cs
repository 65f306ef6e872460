namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Key of a SCA_ORDEM_SERVICO_DETALHE row.
    /// </summary>
    public class ScaOrdemServicoDetalheBaseModel
    {
        public int IdOsDetalhe { get; set; }
    }
}
