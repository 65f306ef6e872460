/*
 * Models for the VEP chart and report queries. The incoming filters carry DataAnnotations rules.
 * FiltroRelatorioGraficosModel wraps a consulta filter and turns its Data into a
 * DataInicial/DataFinal window, and its detailed subclass adds an Origem char. The Relatorio
 * classes are result rows. The ResultadoConsulta classes pair a PeriodoMensalModel with rows, and
 * the OperaSobreIntervalo classes pair row lists with an explicit date range.
 */
using MelveLin.Utils.CNPComponentes;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace MelveLin.DTO.Models.VEP
{
    public class FiltroBandeiraModel
    {
        /// <summary>
        /// Range rejects 0, so an Empresa or Revenda left at the int default fails validation;
        /// Revenda is capped at 99.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
    }

    public class FiltroConsultaGraficosModel
    {
        [Required]
        public DateTime Data { get; set; }

        /// <summary>
        /// MesesParaCalculo is how many months back DataInicial reaches in
        /// FiltroRelatorioGraficosModel, so this rule limits the window to 1 through 12 months.
        /// Bandeiras and Vendedor have no rule.
        /// </summary>
        [Required]
        [Range(1, 12, ErrorMessage = "No mínimo 1 mês e no máximo 12 meses para cálculo.")]
        public int MesesParaCalculo { get; set; }

        public string Bandeiras { get; set; }
        public string Vendedor { get; set; }
    }

    /// <summary>
    /// Adds a required DescSegmento; by default RequiredAttribute also rejects an empty or
    /// whitespace string.
    /// </summary>
    public class DetalhamentoSegmentacao : FiltroConsultaGraficosModel
    {
        [Required]
        public string DescSegmento { get; set; }
    }

    /// <summary>
    /// Same as the segment variant, except that the required extra field is Departamento.
    /// </summary>
    public class VendedoresTopDez : FiltroConsultaGraficosModel
    {
        [Required]
        public string Departamento { get; set; }
    }

    /// <summary>
    /// The parameterless constructor leaves DadosConsulta null and both dates at DateTime.MinValue.
    /// The other two constructors compute the window once, so changing DadosConsulta later does not
    /// move the dates.
    /// </summary>
    public class FiltroRelatorioGraficosModel
    {
        public FiltroRelatorioGraficosModel()
        {
        }

        /// <summary>
        /// DataFinal comes from Data shifted back one month and DataInicial from Data shifted back
        /// MesesParaCalculo months, then UltimoDia and PrimeiroDia are applied. For example, Data
        /// in month 5 with 3 gives a month-4 date for UltimoDia and a month-2 date for PrimeiroDia;
        /// Data in month 1 with 12 reaches month 1 of the previous year. AddMonths clamps the day,
        /// so day 31 stepping into a 30-day month becomes 30. A null dadosConsulta throws on the
        /// next line.
        /// </summary>
        public FiltroRelatorioGraficosModel(FiltroConsultaGraficosModel dadosConsulta)
        {
            DadosConsulta = dadosConsulta;
            DataFinal = DadosConsulta.Data.AddMonths(-1).UltimoDia();
            DataInicial = DadosConsulta.Data.AddMonths(-DadosConsulta.MesesParaCalculo).PrimeiroDia();
        }

        /// <summary>
        /// Builds both ends from the given data alone, ignoring dadosConsulta.Data and
        /// MesesParaCalculo. dadosConsulta is stored without being read, so null is accepted here.
        /// </summary>
        public FiltroRelatorioGraficosModel(FiltroConsultaGraficosModel dadosConsulta, DateTime data)
        {
            DadosConsulta = dadosConsulta;
            DataInicial = data.PrimeiroDia();
            DataFinal = data.UltimoDia();
        }

        public FiltroConsultaGraficosModel DadosConsulta { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class FiltroRelatorioDetalhadoGraficosModel : FiltroRelatorioGraficosModel
    {
        public FiltroRelatorioDetalhadoGraficosModel()
        {
        }

        /// <summary>
        /// Chains to the matching base constructor, so the window rules above apply unchanged and
        /// only Origem is set afterwards.
        /// </summary>
        public FiltroRelatorioDetalhadoGraficosModel(FiltroConsultaGraficosModel dadosConsulta, char origem) : base(dadosConsulta)
        {
            Origem = origem;
        }

        public FiltroRelatorioDetalhadoGraficosModel(FiltroConsultaGraficosModel dadosConsulta, DateTime data, char origem) : base(dadosConsulta, data)
        {
            Origem = origem;
        }

        public char Origem { get; set; }
    }

    public class RelatorioGraficosModel
    {
        public char Tipo { get; set; }
        public char Origem { get; set; }
        public double ValorTotal { get; set; }
        public double LucroBruto { get; set; }
        public int Notas { get; set; }
        public char Forca { get; set; }
        /// <summary>
        /// Segmento is nullable, so a row without a segment holds null rather than 0.
        /// </summary>
        public int? Segmento { get; set; }
        public string DescricaoSegmento { get; set; }
        public string AnoMes { get; set; }
    }
    public class RelatorioDetalhadoGraficosModel
    {
        public int Numero { get; set; }
        public string Serie { get; set; }
        public string Transacao { get; set; }
        public int Contador { get; set; }
        public DateTime Data { get; set; }
        public double TotalPecas { get; set; }
        public double LucroBruto { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public char Forca { get; set; }
        public string DescricaoSegmento { get; set; }
    }

    public class RelatorioVendasPerdidas
    {
        public int VendasPerdidas { get; set; }
        public int? Identificacao { get; set; }
        public string DescMotivo { get; set; }
        public double ValorPerda { get; set; }
        public long AnoMes { get; set; }
        public int Departamento { get; set; }
        public string NomeDepartamento { get; set; }
        public double Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string DescricaoAnoMes { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// SerieNotaFiscal is an int here, whereas FiscalNFAtrasoModel keeps the serie as a string.
    /// </summary>
    public class RelatorioCompraPecas 
    {
        public long NumeroNotaFiscal { get; set; }
        public int SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contador { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public double ValorTotal { get; set; }
        public long Cliente { get; set; }
        public string Nome { get; set; }
        public long ItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
        public string DesFonte { get; set; }
        public string DesItemEstoque { get; set; }
        public int TipoFonte { get; set; }
        public long AnoMes { get; set; }
    }

    public class RelatorioEstoquePecas
    {
        public double CustoEstoque { get; set; }
        public long AnoMes { get; set; }
        public DateTime DtaSaida { get; set; }
        public int Dias { get; set; }
        public DateTime DataBase { get; set; }
        public long ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
    }

    public class RelatorioFaturamentoTop
    {
        public double ValorTotal { get; set; }
        public double LucroBruto { get; set; }
        public long Cliente { get; set; }
        public string Nome { get; set; }
    }

    public class RelatorioTopDez : RelatorioFaturamentoTop
    {
        public string Tipo { get; set; }
        public long AnoMes { get; set; }
    }
    public class ObjetivoMensalModel
    {
        public char Forca { get; set; }
        public double FaturamentoObjetivoTotal { get; set; }
        public double LucroObjetivoTotal { get; set; }
        public double LucroObjetivo { get; set; }
    }

    public class VendasInternasExternasModel
    {
        public double PercentualBalcao { get; set; }
        public double PercentualOficina { get; set; }
        public double MediaOficina { get; set; }
        public double MediaBalcao { get; set; }
    }

    public class PeriodoMensalModel
    {
        public DateTime Data { get; set; }

        public string MesAno { get; set; }
    }

    public class VendaMensalModel : ICloneable
    {
        public PeriodoMensalModel Periodo { get; set; }
        public double ValorMensal { get; set; }
        /// <summary>
        /// Copies ValorMensal but passes the same PeriodoMensalModel reference, so a clone and its
        /// source share one Periodo, and a change to Periodo.MesAno shows in both.
        /// </summary>
        public object Clone()
        {
            return new VendaMensalModel() { Periodo = Periodo, ValorMensal = ValorMensal };
        }
    }
    public class VendasPerdidasMensalModel : ICloneable
    {
        public PeriodoMensalModel Periodo { get; set; }
        public string MesAno { get; set; }
        public double VendaPerdida { get; set; }
        public double Faturado { get; set; }
        /// <summary>
        /// Shares the Periodo reference just as VendaMensalModel does. MesAno exists both here and
        /// inside Periodo, and nothing keeps the two in step.
        /// </summary>
        public object Clone()
        {
            return new VendasPerdidasMensalModel() { Periodo = Periodo, MesAno = MesAno, VendaPerdida = VendaPerdida, Faturado = Faturado };
        }
    }

    /// <summary>
    /// Each ResultadoConsulta type pairs one PeriodoMensalModel with an IEnumerable of rows; only
    /// the row type varies between them.
    /// </summary>
    public class ResultadoConsultaSobreIntervaloMesModel
    {
        public PeriodoMensalModel Periodo { get; set; }
        public IEnumerable<RelatorioGraficosModel> Relatorio { get; set; }
    }

    public class ResultadoConsultaSobreIntervaloFornecedoresPecasMesModel
    {
        public PeriodoMensalModel Periodo { get; set; }
        public IEnumerable<RelatorioCompraPecas> Relatorio { get; set; }
    }

    /// <summary>
    /// The OperaSobreIntervalo types hold a mutable List of rows with an explicit DataInicial and
    /// DataFinal instead of a PeriodoMensalModel.
    /// </summary>
    public class OperaSobreIntervaloMesModel
    {
        public List<RelatorioGraficosModel> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class OperaSobreIntervaloMesFornecedoresPecasModel
    {
        public List<RelatorioCompraPecas> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    /// <summary>
    /// Holds two row sets for the same Periodo: vendas perdidas rows and faturado
    /// RelatorioGraficosModel rows.
    /// </summary>
    public class ResultadoConsultaSobreIntervaloMesVendasPerdidasModel
    {
        public PeriodoMensalModel Periodo { get; set; }
        public IEnumerable<RelatorioVendasPerdidas> Relatorio { get; set; }
        public IEnumerable<RelatorioGraficosModel> RelatorioFaturado { get; set; }
    }

    public class ResultadoConsultaSobreIntervaloMesEstoquePecasModel
    {
        public PeriodoMensalModel Periodo { get; set; }
        public IEnumerable<RelatorioEstoquePecas> Relatorio { get; set; }
    }

    public class ResultadoConsultaSobreIntervaloMesTopDezModel
    {
        public PeriodoMensalModel Periodo { get; set; }
        public IEnumerable<RelatorioTopDez> Relatorio { get; set; }
    }

    /// <summary>
    /// The table variant keeps both lists, while the graph variant below has no RelatorioFaturado.
    /// </summary>
    public class OperaSobreIntervaloMesVendasPerdidasTabela
    {
        public List<RelatorioGraficosModel> RelatorioFaturado { get; set; }
        public List<RelatorioVendasPerdidas> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class OperaSobreIntervaloMesVendasPerdidasGrafico
    {
        public List<RelatorioVendasPerdidas> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class OperaSobreIntervaloMesTopDezGrafico
    {
        public List<RelatorioTopDez> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class OperaSobreIntervaloMesEstoquePecas
    {
        public List<RelatorioEstoquePecas> Relatorio { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
