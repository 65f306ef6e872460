/*
 * Nested types for the ClientesAgendadosPreOS report. A client sends
 * ToyRelatorioClientesAgendadosPreOSFiltros, which is validated through DataAnnotations.
 * ToyRelatorioClientesAgendadosPreOsParametrosDefault carries the same fields plus lists of code
 * and description pairs for each choice. The result holds the rows, each with its orders and
 * services, and a summary. The header and file types carry what surrounds the generated output.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// The outer class only groups the nested types, which callers reach as
    /// ToyRelatorioClientesAgendadosPreOSModel.&lt;Name&gt;; it has no members of its own.
    /// </summary>
    public class ToyRelatorioClientesAgendadosPreOSModel
    {
        /// <summary>
        /// [Required] on the int and DateTime fields cannot fail because they always hold a value,
        /// and nothing here checks that DataInicio is not after DataFim.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOSFiltros
        {
            [Required]
            public int Empresa { get; set; }
            [Required]
            public int Revenda { get; set; }
            [Required]
            public DateTime DataInicio { get; set; }
            [Required]
            public DateTime DataFim { get; set; }
            [Required]
            public int Cliente { get; set; }
            /// <summary>
            /// The regex must match the whole value, so only one listed letter passes: "T" is
            /// valid, while "TA" and "X" are not. [Required] rejects null or empty, which the regex
            /// alone accepts.
            /// </summary>
            [Required]
            [RegularExpression("[TACEIOPRSV]", ErrorMessage = "Apenas os caracteres T,A,C,E,I,O,P,R,S ou V são permitidos")]
            public string TipoManutencao { get; set; }
            /// <summary>
            /// Same whole-value rule: only "D" or "C".
            /// </summary>
            [Required]
            [RegularExpression("[DC]", ErrorMessage = "Apenas os caracteres D ou C são permitidos")]
            public string OrdenacaoRelatorio { get; set; }
            /// <summary>
            /// Only "S", "N" or "T".
            /// </summary>
            [Required]
            [RegularExpression("[SNT]", ErrorMessage = "Apenas os caracteres S,N ou T são permitidos")]
            public string PreOsOrdemServico { get; set; }
            /// <summary>
            /// Only "R" or "E".
            /// </summary>
            [Required]
            [RegularExpression("[RE]", ErrorMessage = "Apenas os caracteres R ou E são permitidos")]
            public string TipoRelatorio { get; set; }
            /// <summary>
            /// Optional; its format is not checked here.
            /// </summary>
            public string? Agendadores { get; set; }
            /// <summary>
            /// Kept apart from Empresa and Revenda, so the logged-in company can differ from the
            /// one being reported.
            /// </summary>
            [Required]
            public int EmpresaLogada { get; set; }
            [Required]
            public int RevendaLogada { get; set; }
        }
        /// <summary>
        /// Inherits every filter field and adds the choice lists; the codes in the lists are not
        /// checked against the filter regexes.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOsParametrosDefault : ToyRelatorioClientesAgendadosPreOSFiltros
        {
            public List<ToyRelatorioClientesAgendadosPreOSTipoManutencao>? ListaTipoManutencao { get; set; }
            public List<ToyRelatorioClientesAgendadosPreOSOrdenacao>? ListaOrdenacaoRelatorio { get; set; }
            public List<ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico>? ListaPreOsOrdemServico { get; set; }
            public List<ToyRelatorioClientesAgendadosPreOSTipoRelatorio>? ListaTipoRelatorio { get; set; }
        }
        /// <summary>
        /// Rows and summary are both nullable, so a result may carry null instead of an empty list.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOS
        {
            public List<ToyRelatorioClientesAgendadosPreOSDados>? Dados { get; set; }
            public ToyRelatorioClientesAgendadosPreOSResumo? Resumo { get; set; }
        }
        /// <summary>
        /// One report row. Money and estimated time use decimal. DataPrevisaoEntrega and
        /// HoraPrevisaoEntrega are strings, so their format is set by the producer, unlike
        /// DataPrevisaoChegada.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOSDados
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public DateTime DataAgenda { get; set; }
            public string? NomeCliente { get; set; }
            public string? CpfCnpj { get; set; }
            public string? TelefoneCelular { get; set; }
            public string? Email { get; set; }
            public string? Vendedor { get; set; }
            public string? Modelo { get; set; }
            public string? Recurso { get; set; }
            public decimal TempoEstimado { get; set; }
            public int NroPreOS { get; set; }
            public int NroOS { get; set; }
            public string? Chassi { get; set; }
            public string? Placa { get; set; }
            public DateTime DataPrevisaoChegada { get; set; }
            public string? DataPrevisaoEntrega { get; set; }
            public string? HoraPrevisaoEntrega { get; set; }
            public decimal ValorMO { get; set; }
            public decimal ValorPecas { get; set; }
            public string? Recall { get; set; }
            public List<ToyRelatorioClientesAgendadosPreOSPedido>? DadosPedidos { get; set; }
            public List<ToyRelatorioClientesAgendadosPreOSServico>? DadosServicos { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSPedido
        {
            public string? Pedido { get; set; }
            public string? Produto { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSServico
        {
            public string? DescricaoServico { get; set; }
        }


        /// <summary>
        /// Counts and percentages are stored rather than derived here, so they match only if the
        /// producer computes them together.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOSResumo
        {
            public int TotalClientesAgendados { get; set; }
            public int TotalPreOs { get; set; }
            public int TotalPreOsComAbertuaOS { get; set; }
            public int TotalPreOsSemAbertuaOS { get; set; }
            public decimal PercentualComAbertuaOS { get; set; }
            public decimal PercentualSemAbertuaOS { get; set; }
            public ToyRelatorioClientesAgendadosPreOSTipoManutencao? TipoManutencao { get; set; }
            public ToyRelatorioClientesAgendadosPreOSOrdenacao? OrdenacaoRelatorio { get; set; }
            public ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico? PreOsOrdemServico { get; set; }
        }
        /// <summary>
        /// Each code and description type has only a two-argument constructor, so every instance is
        /// created with both values given.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOSTipoManutencao
        {
            public ToyRelatorioClientesAgendadosPreOSTipoManutencao(string tipoManutencao, string descricao)
            {
                TipoManutencao = tipoManutencao;
                Descricao = descricao;
            }
            public string TipoManutencao { get; set; }
            public string Descricao { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSOrdenacao
        {
            public ToyRelatorioClientesAgendadosPreOSOrdenacao(string ordenacaoRelatorio, string descricao)
            {
                OrdenacaoRelatorio = ordenacaoRelatorio;
                Descricao = descricao;
            }
            public string OrdenacaoRelatorio { get; set; }
            public string Descricao { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico
        {
            public ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico(string preOsOrdemServico, string descricao)
            {
                PreOsOrdemServico = preOsOrdemServico;
                Descricao = descricao;
            }
            public string PreOsOrdemServico { get; set; }
            public string Descricao { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSTipoRelatorio
        {
            public ToyRelatorioClientesAgendadosPreOSTipoRelatorio(string tipoRelatorio, string descricao)
            {
                TipoRelatorio = tipoRelatorio;
                Descricao = descricao;
            }
            public string TipoRelatorio { get; set; }
            public string Descricao { get; set; }
        }
        /// <summary>
        /// Header for the generated report: company names, the period, and the code and description
        /// pairs of the chosen options.
        /// </summary>
        public class ToyRelatorioClientesAgendadosPreOSCabecalho
        {
            public string? Concessionaria { get; set; }
            public string? RazaoSocial { get; set; }
            public DateTime DataInicio { get; set; }
            public DateTime DataFim { get; set; }
            public ToyRelatorioClientesAgendadosPreOSTipoManutencao? TipoManutencao { get; set; }
            public ToyRelatorioClientesAgendadosPreOSOrdenacao? OrdenacaoRelatorio { get; set; }
            public ToyRelatorioClientesAgendadosPreOSPreOSOrdemServico? PreOsOrdemServico { get; set; }
        }
        public class ToyRelatorioClientesAgendadosPreOSArquivo
        {
            public string? NomeArquivo { get; set; }
            /// <summary>
            /// Typed as object, so it can hold any content; readers must know what the producer
            /// stored.
            /// </summary>
            public object? Arquivo { get; set; }
        }
    }
}
