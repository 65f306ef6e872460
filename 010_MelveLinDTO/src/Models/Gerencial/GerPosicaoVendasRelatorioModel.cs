using MelveLin.Utils.Enums;
using System;

namespace MelveLin.DTO.Models.Gerencial
{
    /// <summary>
    /// Report request. TipoPesquisa selects which report is built, and TipoVendas and Ordem take
    /// the fixed codes listed in their summaries.
    /// </summary>
    public class GerPosicaoVendasRelatorioRequest
    {
        /// <summary>
        /// Tipo de pesquisa que pode ser utilizado para chamar um outro metodo de pesquisa<br />
        /// <br />1 - Detalhamento
        /// <br />2 - Detalhamento Analítico
        /// <br />3 - Meta
        /// <br />4 - Evolução Diária
        /// <br />5 - Consultor - 
        /// <br />6 - Canais de Mídia - 
        /// <br />7 - Mix de CAdastros - 
        /// <br />8 - Total de Descontos
        /// <br />9 - Custo Médio - 
        /// <br />100 - Detalhamento de Vendas
        /// </summary>
        public TipoRelatorioPosicaoVendasEnum TipoPesquisa { get; set; }
        /// <summary>
        /// Fixo[1 - Demosntrativo de vendas Realizadas o Que Voce Vendeu] [2 - Analise de distribuição a venda de pecas] [3 - Analise de Distribuição da Venda de Serviços] [4 - Desempenho Comercial ]
        /// </summary>
        public int TipoVendas { get; set; }
        /// <summary>
        /// Ordem que foi selecionada na Navbar
        /// [1 - Empresa] [2 - Cliente] [3 - Padrao] [4 - Midia] [5 - Cidade] [6 - Dept Usuario] [7 - Tipo Cliente]
        /// </summary>
        public int Ordem { get; set; }
        /// <summary>
        /// Para montar o modal se caso o usuario tenha filtrado no modal por alguma empresa especifica
        /// </summary>
        public string Filiais { get; set; }
        /// <summary>
        /// Para montar o range de Tipo de grupo CSV
        /// </summary>
        public string GruposPecas { get; set; }
        /// <summary>
        /// Para montar o range de Tipo de CSV Tipo de Serviço
        /// </summary>
        public string CategoriaServicos { get; set; }
        /// <summary>
        /// Data inicial da consulta
        /// </summary>
        public DateTime DataInicial { get; set; }
        /// <summary>
        /// Data Final da Consulta
        /// </summary>
        public DateTime DataFinal { get; set; }
    }

    /// <summary>
    /// Drill-down request that adds optional keys. A null key means no restriction on that
    /// dimension.
    /// </summary>
    public class GerPosicaoVendasDetalhesRequest : GerPosicaoVendasRelatorioRequest
    {
        /// <summary>
        /// Codigo da empresa de detalhamento
        /// </summary>
        public int? Empresa { get; set; }
        /// <summary>
        /// Codigo da revenda de detalhamento
        /// </summary>
        public int? Revenda { get; set; }
        /// <summary>
        /// Codigo do Cliente
        /// </summary>
        public int? Cliente { get; set; }
        /// <summary>
        /// Codigo do Vendedor
        /// </summary>
        public int? Vendedor { get; set; }
        /// <summary>
        /// Codigo do Mecanico
        /// </summary>
        public int? Mecanico { get; set; }
        /// <summary>
        /// Codigo da Midia
        /// </summary>
        public int? Midia { get; set; }
    }


    /// <summary>
    /// One report row. Everything except the description is nullable, so a dimension that does not
    /// apply to the chosen grouping stays null.
    /// </summary>
    public class GerPosicaoVendasRelatorioResponse
    {
        public string Descricao { get; set; }
        public decimal? Lucro { get; set; }
        public decimal? Meta { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Cliente { get; set; }
        public int? Vendedor { get; set; }
        public int? Mecanico { get; set; }
        public int? Midia { get; set; }
    }

    /// <summary>
    /// Detailed row with sales, cost and forecast breakdowns. Each value may be null.
    /// </summary>
    public class GerPosicaoVendasDetalhesRelatorioResponse : GerPosicaoVendasRelatorioResponse
    {
        public decimal? Venda { get; set; }
        public decimal? Custo { get; set; }
        public decimal? Servicos { get; set; }
        public decimal? Produtos { get; set; }
        public decimal? Carros { get; set; }
        public decimal? Media { get; set; }
        public decimal? Previsao { get; set; }
        public decimal? Royalties { get; set; }
    }
    /// <summary>
    /// Target for the month as a double, unlike the decimal target values in the model.
    /// </summary>
    public class GerPosicaoVendasMetaMes
    {
        public double MetaMes { get; set; }
    }
}
