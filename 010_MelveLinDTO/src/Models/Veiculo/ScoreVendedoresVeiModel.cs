/*
 * Defines the filter, parameter and result shapes for a seller score report.
 * ScoreVendedoresVeiFiltroModel carries the filter together with a list of
 * ParametroScoreVendedoresVeiModel. ParamtrosTelaRequestModel sends Empresa, Revenda and Usuario
 * keys, and ParamtrosTelaResponseModel returns screen settings with the same parameter type.
 * BuscaVeiculosScoreVendedoresModel holds per-user amounts in Hist and Pres forms, and
 * ScoreVendedoresVeiculosModel is the scored row. The single-letter options are checked by
 * whole-text patterns, and three of them start with defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Holds one scored row: every amount and both notes are decimal, while Resultado is kept as
    /// text.
    /// </summary>
    public class ScoreVendedoresVeiculosModel
    {
        /// <summary>
        /// Segundo sort, são concatenados para fazer uma ordenação em duas colunas ao mesmo tempo.
        /// </summary>
        public string OrdemLinha { get; set; }
        public string Vendedor { get; set; }
        public string VendedorOrdem { get; set; }
        public string EmpresaRevenda { get; set; }
        public string Revenda { get; set; }
        public string Usuario { get; set; }

        public decimal Venda { get; set; }
        public decimal Rentabilidade { get; set; }
        public decimal ValorFinanciado { get; set; }
        public decimal Retorno { get; set; }
        public decimal Troca { get; set; }
        public decimal Acessorios { get; set; }
        public decimal Emplacamento { get; set; }
        public decimal Seguro { get; set; }
        public decimal Lavagem { get; set; }
        public decimal RetornoLivre1 { get; set; }
        public decimal RetornoLivre2 { get; set; }
        public decimal NotaQualidade { get; set; }
        public decimal NotaResultado { get; set; }
        public string Resultado { get; set; }

    }

    public class ScoreVendedoresVeiFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string EmpresaRevenda { get; set; }

        /// <summary>
        /// Both reference dates are non-nullable, so an unset bound is DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DtaReferenciaIni { get; set; }
        public DateTime DtaReferenciaFim { get; set; }

        /// <summary>
        /// The pattern must match the whole text of the char, so only 'N', 'U' or 'T' pass; an
        /// unset Tipo holds '\0', which fails, so it must be set.
        /// </summary>
        [RegularExpression("[NUT]", ErrorMessage = "Valores possíveis: 'N' -> Novo ou 'U' -> Usado ou 'T' -> Todos")]
        public char Tipo { get; set; }

        public bool NaoListarVeiDevolvidos { get; set; }

        /// <summary>
        /// Starts at 'N', so a filter that omits it still passes the pattern; the two Rentabilidade
        /// options below likewise start at 'L' and 'H'.
        /// </summary>
        [RegularExpression("[NO]", ErrorMessage = "Valores possíveis: 'N' -> Nota Fiscal ou 'O' -> Origem Venda")]
        public char ConsiderarRevenda { get; set; } = 'N';

        /// <summary>
        /// Usuarios, GrupoUsuarios and the option strings below carry no validation attribute, so
        /// any text, including null, passes model validation.
        /// </summary>
        public string Usuarios { get; set; }

        public string GrupoUsuarios { get; set; }

        [RegularExpression("[LBG]", ErrorMessage = "Valores possíveis: 'L' -> Lucro ou 'B' -> Lucro Bruto ou 'G' -> Lucro Gerencial")]
        public char RentabilidadeOpcaoPreco { get; set; } = 'L';

        [RegularExpression("[HP]", ErrorMessage = "Valores possíveis: 'H' -> Histórico ou 'P' -> Presente")]
        public char RentabilidadeTipoPreco { get; set; } = 'H';

        public string TransfEntradaUsados { get; set; }
        public string Departamentos { get; set; }
        public string Emplacamentos { get; set; }
        public string DemaisRetornos { get; set; }
        public string Seguros { get; set; }
        public string Acessorios { get; set; }
        public string Lavagens { get; set; }
        public string Livre1 { get; set; }
        public string Livre2 { get; set; }

        /// <summary>
        /// Nothing requires Parametros, so it may be null; each entry carries its own Objetivo,
        /// Peso and TipoValor.
        /// </summary>
        public List<ParametroScoreVendedoresVeiModel> Parametros { get; set; }
    }

    public class ParametroScoreVendedoresVeiModel
    {
        public string Descricao { get; set; }
        /// <summary>
        /// Objetivo and Peso are nullable, so a parameter can leave either unset instead of holding
        /// 0.
        /// </summary>
        public decimal? Objetivo { get; set; }
        public decimal? Peso { get; set; }

        /// <summary>
        /// Only 'T', 'M' or 'N' pass; the default '\0' fails, so each parameter must name one.
        /// </summary>
        [RegularExpression("[TMN]", ErrorMessage = "Valores Possíveis: 'T' -> Total ou 'M' -> Média ou 'N' -> Não Exibir as opções")]
        public char TipoValor { get; set; }
    }

    public class ParamtrosTelaRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    public class ParamtrosTelaResponseModel
    {
        public bool BtnParametrosHabilita { get; set; }
        public string FiltroEmpresa { get; set; }
        public string FiltroRevenda { get; set; }
        public string EdtRevendaTexto { get; set; }

        public List<ParametroScoreVendedoresVeiModel> Parametros { get; set; }
    }

    public class BuscaVeiculosScoreVendedoresModel
    {
        public string EmpresaRevenda { get; set; }
        public string Usuario { get; set; }
        public string NomeUsuario { get; set; }

        public decimal Quantidade { get; set; }

        public decimal ValVenda { get; set; }

        // Custo Histórico
        public decimal ValCustoHist { get; set; }

        // Custo Presente
        public decimal ValCustoPres { get; set; }

        /// <summary>
        /// Each of these amounts comes in a Hist and a Pres form, matching ValCustoHist and
        /// ValCustoPres above.
        /// </summary>
        public decimal ValLBrutoHist { get; set; }
        public decimal ValLBrutoPres { get; set; }
        public decimal ValMargemHist { get; set; }
        public decimal ValMargemPres { get; set; }

        public decimal Seguro { get; set; }
        public decimal Emplacamento { get; set; }
        public decimal Acessorios { get; set; }
        public decimal Demais { get; set; }
        public decimal Lavagem { get; set; }
        public decimal Financiamento { get; set; }
        public decimal Livre1 { get; set; }
        public decimal Livre2 { get; set; }
    }

    /// <summary>
    /// Flattens the parameters into fixed Obj, Peso and TipoValor groups per measure; the Venda
    /// group has no TipoValor, and TipoValor here is a string rather than the char used in
    /// ParametroScoreVendedoresVeiModel.
    /// </summary>
    public class ParametrosRelScoreVendedoresVeiModel
    {
        public decimal? VendaObj { get; set; }
        public decimal? VendaPeso { get; set; }

        public decimal? LucroHisObj { get; set; }
        public decimal? LucroHisPeso { get; set; }
        public string LucroHisTipoValor { get; set; }

        public decimal? FinanciamentoObj { get; set; }
        public decimal? FinanciamentoPeso { get; set; }
        public string FinanciamentoTipoValor { get; set; } 

        public decimal? DemaisRetornosObj { get; set; }
        public decimal? DemaisRetornosPeso { get; set; }
        public string DemaisRetornosTipoValor { get; set; } 

        public decimal? TrocaUsadosObj { get; set; }
        public decimal? TrocaUsadosPeso { get; set; }
        public string TrocaUsadosTipoValor { get; set; } 

        public decimal? AcessoriosObj { get; set; }
        public decimal? AcessoriosPeso { get; set; }
        public string AcessoriosTipoValor { get; set; } 

        public decimal? EmplacamentoObj { get; set; }
        public decimal? EmplacamentoPeso { get; set; }
        public string EmplacamentoTipoValor { get; set; } 

        public decimal? SeguroObj { get; set; }
        public decimal? SeguroPeso { get; set; }
        public string SeguroTipoValor { get; set; } 

        public decimal? LavagemObj { get; set; }
        public decimal? LavagemPeso { get; set; }
        public string LavagemTipoValor { get; set; } 

        public decimal? Livre1Obj { get; set; }
        public decimal? Livre1Peso { get; set; }
        public string Livre1TipoValor { get; set; } 

        public decimal? Livre2Obj { get; set; }
        public decimal? Livre2Peso { get; set; }
        public string Livre2TipoValor { get; set; } 

        public decimal? NotaObj { get; set; }
        public decimal? NotaPeso { get; set; }
        public string NotaTipoValor { get; set; } 
        /// <summary>
        /// NotaMinima is the only non-nullable number in this class, so when unset it is 0 rather
        /// than null.
        /// </summary>
        public decimal NotaMinima { get; set; }
    }
}
