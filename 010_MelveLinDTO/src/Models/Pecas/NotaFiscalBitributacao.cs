/*
 * Shapes exchanged around fiscal notes, their items and the entry notes those items refer to.
 * NotaFiscalRequestModel holds a note key, and DadosItemNotaEntrada extends it with one item's
 * entry-note data. The filter and request classes restrict input with data-annotation ranges and
 * lengths that encode digit counts. ResponseRetorno and CancelaExlcuiPecPecaDuasTributacoesModel
 * return lists of PecPecaDuasTributacoesModel, and ResponseRetorno also lists pending notes as
 * NotaFiscalResponseModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Key of one fiscal note. Only number and series are validated. The NumeroNotaFiscal bound
    /// does not fit in int, so RangeAttribute's double overload applies: 999999999999 passes and
    /// 1000000000000 fails. StringLength treats a null series as valid and rejects 8 characters.
    /// </summary>
    public class NotaFiscalRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Tamanho do campo 12
        /// </summary>
        [Range(0, 999999999999)]
        public Int64 NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Tamanho do campo 5 + 1 (verificação de erro lança mensagem: Campo pode ter no máximo de 5 digitos)
        /// </summary>
        [StringLength(7)]
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public string TipoAtendimento { get; set; }
    }

    /// <summary>
    /// Adds one item's identity, access key and entry tax codes to the note key, inheriting its
    /// validation.
    /// </summary>
    public class DadosItemNotaEntrada : NotaFiscalRequestModel
    {
        public int ItemEstoque { get; set; }
        public int OrdemItem { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int CodigoTributacao { get; set; }
        public int CodigoFiscalOperacao { get; set; }
    }
    /// <summary>
    /// Search input for the entry-note modal. Nothing here is validated, and only Fornecedor is
    /// nullable. An omitted DataNotaFiscal stays DateTime.MinValue.
    /// </summary>
    public class RequestTelaModalBuscaNotaEntradaParaDevolucao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int? Fornecedor { get; set; }
        public DateTime DataNotaFiscal { get; set; }
        public string TipoTransacaoModalNF { get; set; }

        public int ItemEstoque { get; set; }
        public int OrdemItem { get; set; }

    }


    /// <summary>
    /// An item keyed by Empresa, Revenda, Contato and TipoTransacao, together with the entry-note
    /// item it is tied to. The entry-note fields repeat the NotaFiscalRequestModel and
    /// DadosItemNotaEntrada members under Entrada-suffixed names.
    /// </summary>
    public class ItemAtendimentoBalcaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string TipoTransacao { get; set; }
        public int ItemEstoque { get; set; }
        public int Ordem { get; set; }//usado para dados da nf de entrada (ordem item nf)
        public decimal QuantidadeDisponivel { get; set; }//utilizado para dados da nf de entrada (qtde Saldo)
        public decimal Quantidade { get; set; }//(qtde final do item)
        public decimal QuantidadeComprometida { get; set; }//(qtde comprometida)
        //NF entrada
        public int EmpresaNotaFiscalEntrada { get; set; }
        public int RevendaNotaFiscalEntrada { get; set; }
        public Int64 NumeroNotaFiscalEntrada { get; set; }
        public string SerieNotaFiscalEntrada { get; set; }
        public string TipoTransacaoNotaFiscalEntrada { get; set; }
        public int ContadorNotaFiscalEntrada { get; set; }
        public int OrdemItemNf { get; set; }
        public string NfeChaveAcessoEntrada { get; set; }
        public int CodigoTributacaoItemEntrada { get; set; }
        public int CodFisOpeItemEntrada { get; set; }

    }
    /// <summary>
    /// Minimal key of a transaction type within Empresa and Revenda.
    /// </summary>
    public class TransacaoAtendimentoBalcao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
    }

    /// <summary>
    /// Reply for note operations. The four lists start empty, so a caller that fills none still
    /// returns empty lists rather than null.
    /// </summary>
    public class ResponseRetorno
    {
        /// <summary>
        /// Codigo starts at 1 and Mensagem at an empty string, so a new reply begins with a
        /// non-null message.
        /// </summary>
        public ResponseRetorno()
        {
            this.Codigo = 1;
            this.Mensagem = "";
        }

        public int Codigo { get; set; }
        public string Mensagem { get; set; }
        public bool PermiteCancelarExcluirNota { get; set; }
        public List<PecPecaDuasTributacoesModel> ItensNota { get; set; } = new List<PecPecaDuasTributacoesModel>();
        public List<PecPecaDuasTributacoesModel> ItensNotaEntradaReferenciada { get; set; } = new List<PecPecaDuasTributacoesModel>();
        public List<PecPecaDuasTributacoesModel> ItensComMovimentacao { get; set; } = new List<PecPecaDuasTributacoesModel>();
        public List<NotaFiscalResponseModel> NotasPendentes { get; set; } = new List<NotaFiscalResponseModel>();

    }
    /// <summary>
    /// Reply for cancelling or deleting a note. Both message strings and the three item lists start
    /// non-null, so callers can append or count without first checking for null.
    /// </summary>
    public class CancelaExlcuiPecPecaDuasTributacoesModel
    {
        public CancelaExlcuiPecPecaDuasTributacoesModel()
        {
            this.Mensagem = "";
            this.MensagemErro = "";

        }
        public bool PermiteCancelarExcluirNota { get; set; }
        public string Mensagem { get; set; }
        public string MensagemErro { get; set; }
        public List<PecPecaDuasTributacoesModel> ItensCanceladosExcluidos { get; set; } = new List<PecPecaDuasTributacoesModel>();
        public List<PecPecaDuasTributacoesModel> ItensNotaEntradaReferenciada { get; set; } = new List<PecPecaDuasTributacoesModel>();
        public List<PecPecaDuasTributacoesModel> ItensComMovimentacao { get; set; } = new List<PecPecaDuasTributacoesModel>();


    }


    /// <summary>
    /// The Ref key fields repeat the item key without Contato. Quantities here are double, unlike
    /// the decimal quantities on ItemAtendimentoBalcaoModel.
    /// </summary>
    public class FatMovimentoItemReferencia
    {
        /// <summary>
        /// Chaves registro na FAT_MOVIMENTO_ITEM
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contato { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// Chaves registro na FAT_MOVIMENTO_ITEM_REFERENCIA
        /// </summary>
        public int RefEmpresa { get; set; }
        public int RefRevenda { get; set; }
        public Int64 RefNumeroNotaFiscal { get; set; }
        public string RefSerieNotaFiscal { get; set; }
        public string RefTipoTransacao { get; set; }
        public int RefContador { get; set; }
        public int RefOrdem { get; set; }
        /// <summary>
        /// Campos para Update na FAT_MOVIMENTO_ITEM_REFERENCIA
        /// </summary>
        public int RefItemNF { get; set; }
        public double QuantidadeAjusteSaida { get; set; }
        public double QtdeSaldo { get; set; }
    }
    /// <summary>
    /// Key of one ItemEstoque within the AtendeBalcao record, whose number is Int64.
    /// </summary>
    public class PecPecaBalcao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 AtendeBalcao { get; set; }
        public int ItemEstoque { get; set; }


    }

    /// <summary>
    /// Filter for pending notes. Empresa and Revenda are required ints, which any value satisfies
    /// since an int cannot be null. The status and both emission dates are optional, and no check
    /// orders the two dates.
    /// </summary>
    public class NotaFiscalPendenteRequestModel
    {
        [Required]
        /// <summary>
        /// Chave empresa (RevendaEmpresa)
        /// </summary>
        public int Empresa { get; set; }
        [Required]
        /// <summary>
        /// Chave revenda (FCP_RevendaEmpresa)
        /// </summary>
        public int Revenda { get; set; }
        public string? StatusBiTributacao { get; set; }
        public DateTime? DataEmissaoInicio { get; set; }
        public DateTime? DataEmissaoFim { get; set; }
    }
    /// <summary>
    /// One pending note as listed in ResponseRetorno.NotasPendentes. The three char codes hold '\0'
    /// when unset, and DataEntradaSaida may be null.
    /// </summary>
    public class NotaFiscalResponseModel
    {

        [Required]
        /// <summary>
        /// Chave empresa (RevendaEmpresa)
        /// </summary>
        public int Empresa { get; set; }
        [Required]
        /// <summary>
        /// Chave revenda (FCP_RevendaEmpresa)
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Tamanho do campo 12
        /// </summary>
        public Int64 NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Tamanho do campo 5
        /// </summary>
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public DateTime? DataEntradaSaida { get; set; }
        public string TipoAtendimento { get; set; }
        public char TipoNota { get; set; }
        public char SubTipoTransacao { get; set; }
        public char StatusBitributacao { get; set; }


    }

    /// <summary>
    /// Same keys and optional emission range as the pending-notes filter, without the status
    /// filter.
    /// </summary>
    public class ReprocessaNFPendentesRequestModel
    {
        [Required]
        /// <summary>
        /// Chave empresa (RevendaEmpresa)
        /// </summary>
        public int Empresa { get; set; }
        [Required]
        /// <summary>
        /// Chave revenda (FCP_RevendaEmpresa)
        /// </summary>
        public int Revenda { get; set; }
        public DateTime? DataEmissaoInicio { get; set; }
        public DateTime? DataEmissaoFim { get; set; }
    }

    /// <summary>
    /// OS type name with four int service values.
    /// </summary>
    public class TipoOSResponseModel
    {
        public string tipoOS { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoGarantia { get; set; }
        public int servicoRevisao { get; set; }

    }

    /// <summary>
    /// OS type, situation code and OS number, with the number kept as a string.
    /// </summary>
    public class SituacaoOSResponseModel
    {
        public string tipoOS { get; set; }
        public int CodSituacaoServicoOS { get; set; }
        public string NroOS { get; set; }

    }
    /// <summary>
    /// Query filter for notes. Empresa and Revenda must be at least 1, so 0 fails here although
    /// other models accept 0. Each optional filter is nullable, and RangeAttribute and StringLength
    /// accept null, so absent filters pass.
    /// </summary>
    public class ConsultaNotasBitributacaoFiltro
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }
        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }
        /// <summary>
        /// Double overload again: null passes, 0 fails, and 1 through 999999999999 pass.
        /// </summary>
        [Range(1, 999999999999)]
        public Int64? NumeroNotaFiscal { get; set; }
        /// <summary>
        /// Tamanho do campo 5 + 1 (verificação de erro lança mensagem: Campo pode ter no máximo de 5 digitos)
        /// </summary>
        [StringLength(7)]
        public string? SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Unlike Empresa and Revenda, Contador accepts 0.
        /// </summary>
        [Range(0, 99999)]
        public int? Contador { get; set; }
        [Range(1, 9999999, ErrorMessage = "")]
        public int? ItemEstoque { get; set; }
        /// <summary>
        /// Lenght 20
        /// </summary>
        [StringLength(20)]
        public string? ItemEstoquePublico { get; set; }
        /// <summary>
        /// Length 90
        /// </summary>

        [StringLength(90)]
        public string? ItemDescricao { get; set; }

        /// <summary>
        /// No attribute checks that DataInicial comes before DataFinal.
        /// </summary>
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }



    }
    /// <summary>
    /// One result row per note item, joining the outgoing note, the item and the entry note it
    /// refers to, grouped by the regions below.
    /// </summary>
    public class ConsultaNotasBitributacaoRetorno
    {
        #region Campos da nota de saída
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string Status { get; set; }
        public DateTime DataProcessamento { get; set; }
        #endregion

        #region Chaves do item
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int ItemEstoque { get; set; }
        #endregion

        #region Informações do item
        public string ItemEstoquePublico { get; set; }
        public string ItemDescricao { get; set; }
        public int Ordem { get; set; }
        public double Quantidade { get; set; }
        public double Saldo { get; set; }

        #endregion
        #region Campos da nota de entrada

        public string Operacao { get; set; }
        public string TipoOperacao { get; set; }
        public string CodigoFci { get; set; }
        public string NfeChaveAcesso { get; set; }
        public Int64 NumeroNotaFiscalNfEntrada { get; set; }
        public string SerieNotaFiscalNfEntrada { get; set; }
        public string TipoTransacaoNfEntrada { get; set; }
        public int ContadorNfEntrada { get; set; }
        public int OrdemNfEntrada { get; set; }
        public double AliquotaIcmsNfEntrada { get; set; }
        public double AliquotaIcmsRetido { get; set; }
        public int CodigoTributacao{ get; set; }
        public int CodigoFiscal { get; set; }
        #endregion
    }

    /// <summary>
    /// Input row for the available-quantity lookup. Ints are checked by digit count through Range
    /// and strings by MaxLength, which ignores null. For example, a SerieNotaFiscal of 6 characters
    /// fails.
    /// </summary>
    public class BuscaQtdDisponivel_PecPecaDuasTributacoesModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        [Required]
        public DateTime DataHoraEntradaSaida { get; set; }
        /// <summary>
        /// A char is never null, so Required passes even for '\0'. The same holds for TipoOperacao
        /// and Status.
        /// </summary>
        [Required]
        public char OperacaoEntradaSaida { get; set; }
        [Required]
        public char TipoOperacao { get; set; }
        [Required]
        public DateTime DataHoraDocumento { get; set; }
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public Int64 NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int OrdemItemNf { get; set; }
        /// <summary>
        /// MaxLength lets null through, so CodigoFci and NfeChaveAcesso may be absent.
        /// </summary>
        [MaxLength(36)]
        public string CodigoFci { get; set; }
        [MaxLength(50)]
        public string NfeChaveAcesso { get; set; }
        /// <summary>
        /// Tax rates, codes and note quantities are nullable and carry no attribute, so any of them
        /// may be missing.
        /// </summary>
        public double? AliquotaIcms { get; set; }
        public double? AliquotaIcmsRet { get; set; }

        public int? CodtributacaoItem { get; set; }
        public int? CodfiscalOperacao { get; set; }
        public double? QtdeNota { get; set; }
        public double? QtdeSaldo { get; set; }
        [Required]
        public char Status { get; set; }
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int QuantidadeUtilizada { get; set; }
    }
}
