namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System;
    #endregion

    /// <summary>
    /// Search request for note items, built on the invoice header key.
    /// </summary>
    public class SelRegistroBuscaItensNotaRequest : FatMovimentoCapaBaseModel
    {
        /// <summary>
        /// Dados selecionados da grid em formato JSON
        /// { DLGSEL: [{ INDREG: 0, TRAN: "TC", STRN: "X", FATTRANSDESTINO: 4901, ESEC: "1", CODIGO: "C000004681", QUANT: 1.000000000000, PRUNC: 125812 }] }
        /// </summary>
        public string Selecionados { get; set; }


        /// <summary>
        /// Marcar para indicar se a grvagacao atera a QTD_NORMAL
        /// </summary>
        public bool BiTributacao { get; set; }
    }


    /// <summary>
    /// Model para tratamento de repeat chamados no BuscaRegistroBd
    /// </summary>
    public class FatApplicationMovimentoImportarItemBiTributacao
    {

        /// <summary>
        /// Parameterless constructor kept for deserialisation and for creating subclasses.
        /// </summary>
        public FatApplicationMovimentoImportarItemBiTributacao() { }

        /// <summary>
        /// Takes only the item key fields from an import item; the item must not be null, since it
        /// is read with no check.
        /// </summary>
        public FatApplicationMovimentoImportarItemBiTributacao(FatApplicationMovimentoImportarItemModel item)
        {
            // Stock item and order together identify the item line used in dual taxation handling.
            ItemEstoque = item.ItemEstoque;
            Ordem = item.Ordem;
        }

        /// <summary>
        /// Código do item
        /// </summary>
        public int ItemEstoque { get; set; }


        /// <summary>
        /// Ordem
        /// </summary>
        public int Ordem { get; set; }
    }

    /// <summary>
    /// Import item that extends the dual taxation key with quantity and origin data, so it can be
    /// passed wherever the key type is expected.
    /// </summary>
    public class FatApplicationMovimentoImportarItemModel : FatApplicationMovimentoImportarItemBiTributacao
    {
        /// <summary>
        /// Codigo do item - enviada pelo BUSCA_REGISTROBD da importar itens - SESEL
        /// </summary>
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Quantidade do pedido
        /// </summary>
        public double Quantidade { get; set; }


        /// <summary>
        /// Código da operação
        /// </summary>
        public int? Fatoperacao { get; set; }


        /// <summary>
        /// Número do lançamento da OS
        /// </summary>
        public int? NroLancamentoOs { get; set; }


    }

    /// <summary>
    /// Per-item quantities and tax values for import, held as decimal so money sums do not pick up
    /// binary rounding errors.
    /// </summary>
    public class FatApplicationMovimentoImportarQtdItem
    {


        /// <summary>
        /// Código do item
        /// </summary>
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Ordem
        /// </summary>
        public int Ordem { get; set; }


        /// <summary>
        /// Quantidade do item - Também utilizado CHAMADO 294987 - TRATAMENTO PARA IMPORTAÇÃO DE NOTAS - INICIO
        /// </summary>
        public decimal QtdItem { get; set; }


        /// <summary>
        /// Valor total da nota real do item
        /// </summary>
        public decimal ValTotalRealItem { get; set; }


        /// <summary>
        /// Valor total da nota do item
        /// </summary>
        public decimal ValTotalNotaItem { get; set; }


        /// <summary>
        /// Valor de custo médio
        /// </summary>
        public decimal ValCustoMedio { get; set; }


        /// <summary>
        /// Valor de custo médio sem o icms retido
        /// </summary>
        public decimal ValCustoMedioSemIcmsret { get; set; }


        /// <summary>
        /// Quantidade Total
        /// </summary>
        public decimal QtdTotal { get; set; }


        /// <summary>
        /// Valor de desconto por item
        /// </summary>
        public decimal ValDesconto { get; set; }


        /// <summary>
        /// Percentual de desconto por item
        /// </summary>
        public decimal PerDesconto { get; set; }


        /// <summary>
        /// Valor de frete nota
        /// </summary>
        public decimal ValFrete { get; set; }


        /// <summary>
        /// Valor de seguro
        /// </summary>
        public decimal ValSeguro { get; set; }


        /// <summary>
        /// Valor de frete por fora
        /// </summary>
        public decimal ValFretePf { get; set; }

        /// <summary>
        /// Valor de icms frete por fora
        /// </summary>
        public decimal ValIcmsFretePf { get; set; }


        /// <summary>
        /// Valor de icms
        /// </summary>
        public decimal ValIcms { get; set; }


        /// <summary>
        /// Valor de icms diferido
        /// </summary>
        public decimal ValIcmsDiferido { get; set; }


        /// <summary>
        /// Valor da partilha icms UF remetente
        /// </summary>
        public decimal ValIcmsPartilUfRem { get; set; }


        /// <summary>
        /// Valor da partilha icms UF destinatario
        /// </summary>
        public decimal ValIcmsPartilUfDest { get; set; }


        /// <summary>
        /// Valor BC icms UF Destinatário
        /// </summary>
        public decimal ValBcicmsUfDest { get; set; }


        /// <summary>
        /// Valor ICMS Combustivel da pobreza
        /// </summary>
        public decimal ValIcmsCombPobreza { get; set; }


        /// <summary>
        /// Valor BC FCP
        /// </summary>
        public decimal ValBcFcp { get; set; }


        /// <summary>
        /// Valor do Ipi
        /// </summary>
        public decimal ValIpi { get; set; }

        /// <summary>
        /// VVal_Base_ipi
        /// </summary>
        public decimal ValBaseIpi { get; set; }


        /// <summary>
        /// Valor do Custo de Reposição
        /// </summary>
        public decimal ValCustoReposicao { get; set; }


        /// <summary>
        /// Valor do Custo de Reposição a prazo
        /// </summary>
        public decimal ValCustoReposicaoAprazo { get; set; }


        /// <summary>
        /// Valor de deveria
        /// </summary>
        public decimal ValDeveria { get; set; }


        /// <summary>
        /// Valor de custo moeda 1
        /// </summary>
        public decimal ValCustoMoeda1 { get; set; }


        /// <summary>
        /// Valor de custo moeda 2
        /// </summary>
        public decimal ValCustoMoeda2 { get; set; }


        /// <summary>
        /// Valor de custo moeda 3
        /// </summary>
        public decimal ValCustoMoeda3 { get; set; }


        /// <summary>
        /// Valor moeda 1
        /// </summary>
        public decimal ValMoeda1 { get; set; }


        /// <summary>
        /// Valor moeda 2
        /// </summary>
        public decimal ValMoeda2 { get; set; }


        /// <summary>
        /// Valor moeda 3
        /// </summary>
        public decimal ValMoeda3 { get; set; }


        /// <summary>
        /// Valor de embalagem
        /// </summary>
        public decimal ValEmbalagem { get; set; }


        /// <summary>
        /// Valor de Irrf
        /// </summary>
        public decimal ValDescontoIrrf { get; set; }

        /// <summary>
        /// Valor Base ICM Retido
        /// </summary>
        public decimal ValBaseIcmRetido { get; set; }


        /// <summary>
        /// Valor Icm Retido
        /// </summary>
        public decimal ValIcmsRetido { get; set; }


        /// <summary>
        /// Valor FCP ST
        /// </summary>
        public decimal ValFcpSt { get; set; }


        /// <summary>
        /// Valor BCFCPST
        /// </summary>
        public decimal ValBcfcpSt { get; set; }


        /// <summary>
        /// Valor da base do pis
        /// </summary>
        public decimal BasePis { get; set; }


        /// <summary>
        /// Valor da base do icms
        /// </summary>
        public decimal BaseIcms { get; set; }


        /// <summary>
        /// Valor da base do cofins
        /// </summary>
        public decimal BaseCofins { get; set; }


        /// <summary>
        /// Valor do pis
        /// </summary>
        public decimal ValPis { get; set; }


        /// <summary>
        /// Valor do cofins
        /// </summary>
        public decimal ValCofins { get; set; }

        /// <summary>
        /// Valor da Base ICMS AUX Outros
        /// </summary>
        public decimal BaseIcmsAuxOutros { get; set; }


        /// <summary>
        /// Valor ICM sobre a Base de calculo Aux
        /// </summary>
        public decimal valorIcmsAuxOutros { get; set; }


        /// <summary>
        /// Valor Base Pis ST
        /// </summary>
        public decimal ValBasePisSt { get; set; }


        /// <summary>
        /// Valor Pis Substituto Tributário
        /// </summary>
        public decimal ValPisSubtributaria { get; set; }


        /// <summary>
        /// Valor Base Cofins ST
        /// </summary>
        public decimal ValBaseCofinsSt { get; set; }


        /// <summary>
        /// Valor Cofins Substitituta Tributária
        /// </summary>
        public decimal ValCofinsSubstTributaria { get; set; }


        /// <summary>
        /// Valor Csll
        /// </summary>
        public decimal ValCsll { get; set; }
        /// <summary>
        /// Valor Base Pcc
        /// </summary>
        public decimal ValBasePcc { get; set; }
    }

    /// <summary>
    /// Dados do cliente da importação
    /// </summary>
    public class FatApplicationMovimentoCliente
    {
        /// <summary>
        /// Pessoa física ou jurídica
        /// </summary>
        public char Fisjur { get; set; }


        /// <summary>
        /// CPF
        /// </summary>
        public long Cpf { get; set; }


        /// <summary>
        /// CGC
        /// </summary>
        public string Cgc { get; set; }
    }

    /// <summary>
    /// Dados do pedido da importação
    /// </summary>
    public class FatApplicationMovimentoPedido
    {
        /// <summary>
        /// Pedido
        /// </summary>
        public string Pedido { get; set; }


        /// <summary>
        /// Data de emissão
        /// </summary>
        public DateTime DtaEmissao { get; set; }


        /// <summary>
        /// Quantidade pedida
        /// </summary>
        public double QtdePedida { get; set; }


        /// <summary>
        /// Revenda
        /// </summary>
        public int Revenda { get; set; }


        /// <summary>
        /// Pedido da montadora
        /// </summary>
        public string PedidoMontadora { get; set; }
    }
}
