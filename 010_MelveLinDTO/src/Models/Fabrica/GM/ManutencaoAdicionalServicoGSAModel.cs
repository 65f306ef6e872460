namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Additional service of the GSA catalogue, per company, keyed by its code.
    /// </summary>
    public class ManutencaoAdicionalServicoGSAModel
    {
        public int Empresa { get; set; }
        public string AdicionalServico { get; set; }
        public string Descricao { get; set; }
    }
}
