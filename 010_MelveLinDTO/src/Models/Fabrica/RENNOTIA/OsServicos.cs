namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Describes one service line. Quantidade is a double and ValServico a decimal, so computing a
    /// total needs an explicit cast; Servico is an int here.
    /// </summary>
    public class OsServicos
    {
        public string DesResumida { get; set; }
        public int Empresa { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public int NroLancamento { get; set; }
        public int NroOs { get; set; }
        public double Quantidade { get; set; }
        public int Revenda { get; set; }
        public int Servico { get; set; }
        public decimal ValServico { get; set; }
    }
}
