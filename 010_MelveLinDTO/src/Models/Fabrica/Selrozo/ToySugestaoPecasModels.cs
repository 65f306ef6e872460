namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Responsável por encapsular as informações dos resumos das sugestões de peças
    /// </summary>
    /// <example>
    ///  valorReposicao: 310070.03,
    ///  valorMedio: 98666.67,
    ///  valorVenda: 233760.93,
    /// </example>
    public class ToySugestaoRelatoriosResumoColunas
    {
        /// <summary>
        /// The three values are doubles, so summed currency amounts can pick up binary rounding in
        /// the last cents.
        /// </summary>
        public double valorReposicao { get; set; }
        public double valorMedio { get; set; }
        public double valorVenda { get; set; }
    }

    /// <summary>
    /// Responsável por encapsular as informações de demanda em sugestões de relatórios
    /// </summary>
    /// <example> 
    /// ano: "2022",
    /// mes: "06",
    /// quantidade: 2,
    /// </example>
    public class ToySugestaoRelatoriosDemanda
    {
        /// <summary>
        /// Year and month are strings, so leading zeros such as "06" are kept and sorting is
        /// textual.
        /// </summary>
        public string ano { get; set; }
        public string mes { get; set; }
        public double quantidade { get; set; }
    }
}
