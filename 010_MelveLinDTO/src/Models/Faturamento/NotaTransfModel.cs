namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using MelveLin.DTO.Models.Faturamento.Devolucao;
    using MelveLin.DTO.Models.Geral;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Dados da nota de transferência
    /// </summary>
    public class NotaTransfModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }


        /// <summary>
        /// Código da Revenda
        /// </summary>
        public int CodRevenda { get; set; }


        /// <summary>
        /// Nota de devolução
        /// </summary>
        public bool Devolucao { get; set; }


        /// <summary>
        /// Sub tipo de trnsação
        /// </summary>
        public char SubTipoTransacao { get; set; }


        /// <summary>
        /// Tipo de transação
        /// </summary>
        public string Transacoes { get; set; }


        /// <summary>
        /// Número da nota
        /// </summary>
        public long NroNota { get; set; }


        /// <summary>
        /// Série
        /// </summary>
        public string SerieNota { get; set; }


        /// <summary>
        /// Data da saída
        /// </summary>
        public DateTime? DataSaiNF { get; set; }


        /// <summary>
        /// Código do departamento
        /// </summary>
        public int? Departamento { get; set; }


        /// <summary>
        /// Código do departamento
        /// </summary>
        public int CodDepto { get; set; }


        /// <summary>
        /// Código do cliente
        /// </summary>
        public int CodCliente { get; set; }



        /// <summary>
        /// Model da base da importação de nota fiscal
        /// </summary>
        public FatMovimentoCapaBaseModel NotaFiscalImportacao { get; set; }



        /// <summary>
        /// Itens da nota de importação
        /// </summary>
        public List<FatApplicationMovimentoImportarItemModel> ItensNotaFiscalImportacao { get; set; }


        /// <summary>
        /// Importar impostos de NF de saída
        /// </summary>
        public bool ChkImportaImpostosNFSaida { get; set; }


        /// <summary>
        /// Importar ICMS Retido
        /// </summary>
        public bool ChkImportarIcmsRetido { get; set; }
    }

    /// <summary>
    /// Dados da nota de serviço com data de entrada/saída
    /// </summary>
    public class DadosNfServicoComData
    {
        /// <summary>
        /// Número da nota
        /// </summary>
        public long NumeroNotaFiscal { get; set; }


        /// <summary>
        /// Série da nota
        /// </summary>
        public string SerieNotaFiscal { get; set; }


        /// <summary>
        /// Tipo de transação
        /// </summary>
        public string TipoTransacao { get; set; }


        /// <summary>
        /// Data de entrada/saída
        /// </summary>
        public DateTime DtaEntradaSaida { get; set; }
    }

    /// <summary>
    /// Dados de controle do CWS
    /// </summary>
    public class DadosNotaCws
    {
        /// <summary>
        /// Cliente CWS
        /// </summary>
        public bool PbClienteCws { get; set; }


        /// <summary>
        /// Transação de retorno do CWS
        /// </summary>
        public string PbTransacaoRetornoCws { get; set; }


        /// <summary>
        /// Itens do CWS
        /// </summary>
        public List<ItemEstoqueCws> ItensCws { get; set; }
    }

    /// <summary>
    /// Item de estoque do CWS
    /// </summary>
    public class ItemEstoqueCws
    {
        /// <summary>
        /// Código do item
        /// </summary>
        public int ItemEstoque { get; set; }


        /// <summary>
        /// Quantidade
        /// </summary>
        public double Quantidade { get; set; }


        /// <summary>
        /// Valor de desconto
        /// </summary>
        public double ValDesconto { get; set; }


        /// <summary>
        /// Percentual de desconto
        /// </summary>
        public double PerDesconto { get; set; }


        /// <summary>
        /// Valor unitário
        /// </summary>
        public double ValUnitario { get; set; }


        /// <summary>
        /// Valor unitário com 4 casas
        /// </summary>
        public double ValUnitario4Casas { get; set; }


        /// <summary>
        /// Valor total
        /// </summary>
        public double ValTotal { get; set; }
    }

    /// <summary>
    /// Item substituído
    /// </summary>
    public class ItemSubstituido
    {
        /// <summary>
        /// Código do item
        /// </summary>
        public int ItemEstoque { get; set; }


        /// <summary>
        /// Data da alteração
        /// </summary>
        public DateTime DtaAlteracao { get; set; }
    }
}
