using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// One row of the parts purchase report, holding invoice header, item, cost, price and stock
/// fields. Empresa and Revenda are nullable here but plain int in most other models of this
/// namespace.
/// </summary>
public class PecCompraPecasModel
{
    /// <summary>
    /// Empresa
    /// </summary>
    public int? Empresa { get; set; }
    /// <summary>
    /// Revenda
    /// </summary>
    public int? Revenda { get; set; }

    /// <summary>
    /// Expressao do agupador do relatorio
    /// </summary>
    [JsonIgnore]
    public string? GroupExpression { get; set; }

    /// <summary>
    /// Indica se a expressao do agrupador do relatorio nao foi informada
    /// </summary>
    [JsonIgnore]
    public bool GropExpressionValidation => GroupExpression == null;

    /// <summary>
    /// Expressao do agupador do relatorio
    /// </summary>
    [JsonIgnore]
    public string? GroupExpressionHeader { get; set; }

    /// <summary>
    /// Expressao do agupador do relatorio
    /// </summary>
    [JsonIgnore]
    public string? GroupExpressionFooter { get; set; }

    /// <summary>
    /// Nome do Cliente
    /// </summary>    
    public string? RazaoSocial { get; set; }

    /// <summary>
    /// Numero da Nota Fiscal
    /// </summary>  
    public long NumeroNotaFiscal { get; set; }

    /// <summary>
    /// Serie da Nota Fiscal
    /// </summary>  
    public int SerieNotaFiscal { get; set; }

    /// <summary>
    /// Contador do movimento
    /// </summary>  
    public int Contador { get; set; }

    /// <summary>
    /// Tipo de Transacao da Nota
    /// </summary> 
    public string? TipoTransacao { get; set; }

    /// <summary>
    /// Data de Entrada da Nota
    /// </summary>
    public DateTime? DtaEntradaSaida { get; set; }

    /// <summary>
    /// Data de Emissao
    /// </summary>
    public DateTime? DtaDocumento { get; set; }

    /// <summary>
    /// Invoice total. It repeats on every item row of the same invoice, so summing it across rows
    /// counts it once per item.
    /// </summary>
    public double TotNotaFiscal { get; set; }

    /// <summary>
    /// Motivo / Motivo Devolução
    /// </summary>
    public int? Motivo { get; set; }

    /// <summary>
    /// Nome do cliente
    /// </summary>
    public string? NomeCliente { get; set; }

    /// <summary>
    /// Nome do Motivo / Motivo Devolução 
    /// </summary>
    public string? NomeMotivo { get; set; }

    /// <summary>
    /// Código Categoria.
    /// </summary>
    public int CategoriaPeca { get; set; }

    /// <summary>
    /// Nome Categoria do Item.
    /// </summary>
    public string? NomeCategoriaPeca { get; set; }

    /// <summary>
    /// Código Subcategoria.
    /// </summary>
    public int? SubcategoriaPeca { get; set; }

    /// <summary>
    /// Nome Subcategoria do Item.
    /// </summary>
    public string? NomeSubcategoriaPeca { get; set; }

    /// <summary>
    /// Código Grupo.
    /// </summary>
    public int Grupo { get; set; }

    /// <summary>
    /// Nome Grupo do Item.
    /// </summary>
    public string? NomeGrupo { get; set; }


    /// <summary>
    /// Valor Unitário do Item da NF dee Entrada
    /// </summary>
    public double ValUnitario { get; set; }

    /// <summary>
    /// Quantidade do Item da NF de Entrada
    /// </summary>
    public double Quantidade { get; set; }

    /// <summary>
    /// Valor do IPI.
    /// </summary>
    public double? ValIpi { get; set; }

    /// <summary>
    /// Valor Total Linha Item da NF de Entrada
    /// </summary>
    public double ValTotalItem { get; set; }

    /// <summary>
    /// Item Estoque Publicado
    /// </summary>
    public string? ItemEstoquePub { get; set; }

    /// <summary>
    /// Descrição do Item
    /// </summary>
    public string? DesItemEstoque { get; set; }

    /// <summary>
    /// Nome da Categoria do CLiente
    /// </summary>
    public string? NomeCategoriaCliente { get; set; }

    /// <summary>
    /// Custo Reposição Atual
    /// </summary>
    public double CustoReposAtual { get; set; }

    /// <summary>
    /// Valor da Compra Anterior
    /// </summary>
    public double? ValCompraAnterior { get; set; }

    /// <summary>
    /// Data da Compra Anterior
    /// </summary>
    public DateTime? DataCompraAnterior { get; set; }

    /// <summary>
    /// Fornecedor da Compra Anterior
    /// </summary>
    public string? FornecedorCompraAnterior { get; set; }

    /// <summary>
    /// Valor Unitário da Compra Anterior
    /// </summary>
    public double? ValUnitarioCompraAnterior { get; set; }

    /// <summary>
    /// Valor da Última Venda do Item
    /// </summary>
    public double? ValUltimaVenda { get; set; }

    /// <summary>
    /// Data da Última Venda
    /// </summary>
    public DateTime? DataUltimaVenda { get; set; }

    /// <summary>
    /// Rentabilidade da Última Venda
    /// </summary>
    public double? RentUltimaVenda { get; set; }

    /// <summary>
    /// Custo Líquido
    /// </summary>
    public double ValUnitarioLiquido { get; set; }

    /// <summary>
    /// Percentual desconto Compra ANterior
    /// </summary>
    public double DescCompraAnterior { get; set; }
    /// <summary>
    /// Preço Público Atual
    /// </summary>
    public double PrecoPublicoAtual { get; set; }

    /// <summary>
    /// Data do Preço Público Anterior
    /// </summary>
    public DateTime? DataPrecoPublicoAnterior { get; set; }

    /// <summary>
    /// Preço Público Anterior
    /// </summary>
    public double? PrecoPublicoAnterior { get; set; }

    /// <summary>
    /// Quantidade Contabil.
    /// </summary>
    public double QtdContabil { get; set; }

    /// <summary>
    /// Quantidade Disponível.
    /// </summary>
    public double QtdDisponivel { get; set; }

    /// <summary>
    /// Classe ABC do item.
    /// </summary>
    public string? ClassAbc { get; set; }

    /// <summary>
    /// Lote Econômico do item.
    /// </summary>
    public string? LoteEconomico { get; set; }

    /// <summary>
    /// Grupo de Desconto do Item.
    /// </summary>
    public string? GrupoDesconto { get; set; }

    /// <summary>
    /// Locação do Item.
    /// </summary>
    public string? Locacao { get; set; }

    /// <summary>
    /// Demanda do Item da NF de Entrada no Mês.
    /// </summary>
    public double Demanda { get; set; }

    /// <summary>
    /// Custo Médio Atual.
    /// </summary>
    public double CustoMedioAtual { get; set; }

    /// <summary>
    /// Custo Médio Anterior.
    /// </summary>
    public double? CustoMedioAnterior { get; set; }

    /// <summary>
    /// Percentual Diferença Custo Médio.
    /// </summary>
    public double PerDifCusto { get; set; }

    /// <summary>
    /// Número do Pedido
    /// </summary>
    public string? Pedido { get; set; }

    /// <summary>
    /// Código do Vendedor
    /// </summary>
    public int? CodVendedor { get; set; }

    /// <summary>
    /// Vendedor Solicitante
    /// </summary>
    public string? VendedorSolicitante { get; set; }

    /// <summary>
    /// Código Item Estoque
    /// </summary>
    public int? ItemEstoque { get; set; }
}
