/*
 * Data shapes for the third-party services report: the form defaults with the date-filter choices,
 * the filter set that drives generation, one choice as a value/text pair, and the result holding a
 * file name and the PDF. ToyRelatorioServicosTerceirosParametrosDefault repeats every filter field
 * and adds ListaFiltrarOSPor, so a filter field added to one class normally has to be added to the
 * other as well.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyRelatorioServicosTerceirosModel
    {
        public class ToyRelatorioServicosTerceirosParametrosDefault
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public DateTime DataInicio { get; set; }
            public DateTime DataFim { get; set; }
            public int Fornecedor { get; set; }
            public long NroNotaFiscal { get; set; }
            public string SerieNotaFiscal { get; set; }
            public string MaoDeObra { get; set; }
            public string Consultor { get; set; }
            public string FiltrarOSPor { get; set; }
            public List<ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor> ListaFiltrarOSPor { get; set; }
        }

        public class ToyRelatorioServicosTerceirosFiltros
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public DateTime DataInicio { get; set; }
            public DateTime DataFim { get; set; }
            public int Fornecedor { get; set; }
            public long NroNotaFiscal { get; set; }
            public string SerieNotaFiscal { get; set; }
            public string MaoDeObra { get; set; }
            public string Consultor { get; set; }
            public string FiltrarOSPor { get; set; }
        }

        public class ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor
        {
            public string Value { get; set; }
            public string Text { get; set; }

            /// <summary>
            /// The only constructor takes both values, so each option is built with its code, such
            /// as "E", and its label together.
            /// </summary>
            public ToyRelatorioServicosTerceirosFiltrosFiltrarOSPor(string value, string text)
            {
                Value = value;
                Text = text;
            }
        }

        public class ToyRelatorioServicosTerceirosArquivo
        {
            public string NomeArquivo { get; set; }
            /// <summary>
            /// Typed as object because the module stores a Base64 string here from one generator
            /// and the raw byte array from the other.
            /// </summary>
            public object ArquivoPDF { get; set; }
        }
    }
}
