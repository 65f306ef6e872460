namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A row of PEC_ESTRATEGIA_EXPEDICAO_WMS: a shipping strategy of a company and branch for the WMS.
    /// </summary>
    public class PecEstrategiaExpedicaoWmsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Estrategia { get; set; }
        public string DescEstrategia { get; set; }
        public int? Prioridade { get; set; }
        public string PadraoOficina { get; set; }
        public string Inativo { get; set; }
    }
}
