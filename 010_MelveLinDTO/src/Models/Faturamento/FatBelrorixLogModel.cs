namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Integration error log row; unlike FatBelrorixLogResultadoModel it has no validation or JSON
    /// names.
    /// </summary>
    public class FatBelrorixLogModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNF { get; set; }
        public string SerieNF { get; set; }
        public string Cgccpf { get; set; }
        public string DescricaoDoErro { get; set; }
        /// <summary>
        /// Here Contador is an int, whereas the result model holds it as a one-character string.
        /// </summary>
        public int Contador { get; set; }
        public string CodTransacao { get; set; }
        public string TipoIntegracao { get; set; }
        public string Situacao { get; set; }
    }
}
