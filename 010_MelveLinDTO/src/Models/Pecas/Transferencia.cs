/*
 * Data shapes for boutique stock documents: searching them, posting item transfers, and reading a
 * document's detail or an item's movement analysis. Several types inherit from
 * PesquisaEstoqueBotique or RequestInsereBoutiqueItem, so a field added to either base also
 * appears in every subtype.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Adds Empresa and Revenda to the inherited header. Documento and DtaEmissao stay nullable, so
    /// an insert can omit them.
    /// </summary>
    public class InsertTrasferenciaModel : PesquisaEstoqueBotique
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

    }

    /// <summary>
    /// Tipo and EntradaSaida are non-nullable chars, so a value left unset reads as '\0', not null.
    /// </summary>
    public class PesquisaEstoqueBotique
    {
        public int? Documento { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public long Usuario { get; set; }
        public char Tipo { get; set; }
        public char EntradaSaida { get; set; }
    }

    public class ResponsePesquisaEstoqueBotique : PesquisaEstoqueBotique
    {
        public string DescTipo { get; set; }
        public string DescEntradaSaida { get; set; }
        public string Observacao { get; set; }
        public string Login { get; set; }
    }

    /// <summary>
    /// Search filter whose types differ from the result row: Documento is a string, Tipo an int?
    /// and Usuario a list. Each needs its own conversion before it can be compared with
    /// PesquisaEstoqueBotique values.
    /// </summary>
    public class RequestPesquisaEstoqueBotique
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Operacao { get; set; }
        public int? Tipo { get; set; }
        public string Documento { get; set; }
        public List<int> Usuario { get; set; }
        public DateTime? DtaInicio { get; set; }
        public DateTime? DtaFim { get; set; }
        public string CodItem { get; set; }
        public string Observacao { get; set; }
    }

    public class RequestInsereBoutiqueItem
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Documento { get; set; }
        public int Sequencia { get; set; }
        public int ItemEstoque { get; set; }
        public int Quantidade { get; set; }
        public string DesItem { get; set; }
        public string ItemPub { get; set; }
    }

    /// <summary>
    /// Item is a long, while ItemEstoque elsewhere is an int. Copying Item into those fields needs
    /// an explicit cast, and values above int.MaxValue do not fit.
    /// </summary>
    public class ResponseBuscaPecas
    {
        public long Item { get; set; }
        public string ItemPub { get; set; }
        public string DesItem { get; set; }
        public string ItemEdicao { get; set; }
        public double PrecoPublico { get; set; }
        public double Promocao { get; set; }
        public int DispEstoque { get; set; }
        public int DispBoutique { get; set; }
        public int QtdContabil { get; set; }
        public int QtdBoutique { get; set; }
        public int NegoBalcao { get; set; }
        public int NegoBoutique { get; set; }
    }

    /// <summary>
    /// Each line in ListaItens repeats Empresa, Revenda and Documento through
    /// RequestInsereBoutiqueItem, alongside the same header fields here.
    /// </summary>
    public class RequestTransferirItens
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Documento { get; set; }
        public string Observacao { get; set; }
        public List<RequestInsereItem> ListaItens { get; set; }
    }

    /// <summary>
    /// Each line carries its Quantidade together with the QtdBoutique and DisponivelBalcao figures.
    /// </summary>
    public class RequestInsereItem : RequestInsereBoutiqueItem
    {
        public int QtdBoutique { get; set; }
        public int Operacao { get; set; }
        public int DisponivelBalcao { get; set; }
    }

    public class ResponseTabelaItensSelecionados
    {
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public double PrecoPubAtual { get; set; }
        public int CodigoTributacaoS { get; set; }
        public string UnidadeMedida { get; set; }
        public int OrdemTransacao { get; set; }
        public int QtdBoutique { get; set; }
        public int QtdNegociacaoBoutique { get; set; }
        public int BasePis { get; set; }
        public int BaseCofins { get; set; }
        public int PosicaoFiscal { get; set; }
    }

    public class DetalhamentoModel
    {
        public string Operacao { get; set; }
        public string TipoTrans { get; set; }
        public string Usuario { get; set; }
        public int Documento { get; set; }
        /// <summary>
        /// Non-nullable, so a header built without a date holds DateTime.MinValue, unlike the
        /// nullable DtaEmissao in PesquisaEstoqueBotique.
        /// </summary>
        public DateTime DtaEmissao { get; set; }
        public string Observacao { get; set; }
    }

    public class ResponseDetalhamento
    {
        public DetalhamentoModel HeaderDetalhamento { get; set; }
        /// <summary>
        /// Left null unless it is assigned, so check it before iterating.
        /// </summary>
        public List<ItensDetalhamentoModel> ListaItens { get; set; }
    }

    public class ItensDetalhamentoModel
    {
        public int Sequencia { get; set; }
        public string Locacao { get; set; }
        public string CodItem { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
    }

    public class ResponseAnalizeMovimentacao
    {
        public QuantidadesItensModel QtdsItens { get; set; }
        public List<ItemDocumentoModel> DocumentoItem { get; set; }
        public List<MovimentacaoFiscalItem> MovimentacoesFiscaisItem { get; set; }
    }

    /// <summary>
    /// These quantities are double while ResponseBuscaPecas holds int counts. Casting between them
    /// truncates the fraction, so 2.7 becomes 2.
    /// </summary>
    public class QuantidadesItensModel
    {
        public double QtdDispBoutique { get; set; }
        public double QtdDispBalcao { get; set; }
        public double QtdContabil { get; set; }
        public double QtdBoutique { get; set; }
        public int ItemEstoque { get; set; }
        public double QtdNegoBoutique { get; set; }
        public double QtdNegociacao { get; set; }
    }

    public class ItemDocumentoModel
    {
        public int Documento { get; set; }
        public int Sequencia { get; set; }
        public int Quantidade { get; set; }
        /// <summary>
        /// Operacao is a char here, an int on RequestInsereItem and a string on DetalhamentoModel,
        /// so each form must be mapped separately.
        /// </summary>
        public char Operacao { get; set; }
        public DateTime DtaEmissao { get; set; }
    }

    public class MovimentacaoFiscalItem
    {
        public DateTime DtaEntradaSaida { get; set; }
        public int OrdemTransacao { get; set; }
        public int Quantidade { get; set; }
        public string TipoTransacao { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
    }
}
