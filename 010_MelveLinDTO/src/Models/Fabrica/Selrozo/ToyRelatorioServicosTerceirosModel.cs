/*
 * Nested types for the ServicosTerceiros report: validated filters, defaults that add the
 * FiltrarOSPor choices (each a code and a description), and the output file with its name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyRelatorioServicosTerceirosModel
    {
        public class ToyRelatorioServicosTerceirosFiltros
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
            public int Fornecedor { get; set; }
            /// <summary>
            /// Int64, so values beyond the int range fit.
            /// </summary>
            [Required]
            public Int64 NroNotaFiscal { get; set; }
            public string? SerieNotaFiscal { get; set; }
            public string? MaoDeObra { get; set; }
            public string? Consultor { get; set; }
            /// <summary>
            /// Declared nullable, but [Required] still rejects null or empty at validation, and the
            /// regex allows only a single "E", "A" or "T".
            /// </summary>
            [Required]
            [RegularExpression("[EAT]", ErrorMessage = "Apenas os caracteres E,A ou T são permitidos")]
            public string? FiltrarOSPor { get; set; }
        }
        public class ToyRelatorioServicosTerceirosParametrosDefault : ToyRelatorioServicosTerceirosFiltros
        {
            public List<ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor>? ListaFiltrarOSPor { get; set; }
        }
        public class ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor
        {
            /// <summary>
            /// The only constructor takes both values, so each choice is created with its code and
            /// description.
            /// </summary>
            public ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor(string tipoFiltro, string descricao)
            {
                TipoFiltro = tipoFiltro;
                Descricao = descricao;
            }

            public string TipoFiltro { get; set; }
            public string Descricao { get; set; }
        }
        public class ToyRelatorioServicosTerceirosArquivo
        {
            public string? NomeArquivo { get; set; }
            /// <summary>
            /// Typed as object, so the content is whatever the producer placed there.
            /// </summary>
            public object? ArquivoPDF { get; set; }
        }

    }
}
