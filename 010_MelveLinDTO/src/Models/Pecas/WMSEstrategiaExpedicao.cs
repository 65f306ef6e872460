namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A PEC_ESTRATEGIA_EXPEDICAO_WMS row (the WMS shipping strategy) as ConfiguraRomaneioModulo.GeraPedidoWMS reads it.
    /// </summary>
    public class WMSEstrategiaExpedicao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Estrategia { get; set; }
        public string DescEstrategia { get; set; }
        public int? Prioridade { get; set; }
        public char? PadraoOficina { get; set; }
        public char? Inativo { get; set; }
    }
}
