/*
 * Represents one item line of a counter sale: identifiers inherited from
 * IdentificadorBaseAtendimentoModel, quantities, prices, tax bases and amounts, dispatch data and
 * references to an entry invoice. Unlike the sibling models, it declares no column names, only
 * length and range limits. Three members are computed: TipoSolicitacao and ObservacaoSolicitacao
 * turn the Solicitacao code into a label and a message, and IndTot exposes an inverted integer
 * flag. A separate key model carries the fields that locate an item line.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecaBalcaoModel : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// The bound exceeds int, so Range takes its double overload; Required adds nothing on a
        /// non-nullable long.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        public long AtendeBalcao { get; set; }

        [Range(0, 9999999)]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Range treats null as valid, so an absent order passes validation; only a given value
        /// must lie between 0 and 999.
        /// </summary>
        [Range(0, 999)]
        public int? Ordem { get; set; }
         
        /// <summary>
        /// QtdeDisponivel and the non-nullable decimals that follow read 0 rather than null when
        /// unset.
        /// </summary>
        public decimal QtdeDisponivel { get; set; }

        public decimal Quantidade { get; set; }

        public decimal? QtdeRomaneio { get; set; }

        public decimal ValDesconto { get; set; }
         
        public decimal ValUnitario { get; set; }

        public decimal? BaseIcmsRetido { get; set; }
         
        public decimal ValTotal { get; set; }
         
        public decimal? ValorIcmsRetido { get; set; }

        public char? Autorizado { get; set; }

        public char? SomaIcmsRetido { get; set; }

        public char? Comprometido { get; set; }

        public char? Romaneio { get; set; }

        public char? Situacao { get; set; }

        public char? TipoVenda { get; set; }

        public decimal? QtdeComprometida { get; set; }

        public char? CalculaIpi { get; set; }

        public decimal? ValIpi { get; set; }

        public decimal? BaseIpi { get; set; }

        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [MaxLength(3)]
        public string NroSolicitaCredito { get; set; }

        public decimal? ValCusto { get; set; }

        public decimal? ValDespesas { get; set; }

        public decimal? Rentabilidade { get; set; }

        [Range(0, 9999999)]
        public int? OperacaoOriginal { get; set; }

        public char? Solicitacao { get; set; }

        [Range(0, 5)]
        public int? Politica { get; set; }

        public decimal? AliquotaIpi { get; set; }

        public decimal? ValIcmsOperPropria { get; set; }

        public decimal? PerDesconto { get; set; }

        public decimal? ValorFrete { get; set; }

        public decimal? ValorTaxa { get; set; }

        public int? UsuarioExpedicao { get; set; }

        public int? UsuarioExpAuto { get; set; }

        public decimal? QtdExpedicao { get; set; }

        public DateTime? DtaExpedicao { get; set; }

        [Range(0, 999)]
        public int? Motivo { get; set; }

        public DateTime? DtaValidadeAtendimento { get; set; }

        public long? NroRomaneio { get; set; }

        public decimal? ValUnitario4Casas { get; set; }

        public decimal? ValIcmsComoDesconto { get; set; }

        public decimal? ValorSeguro { get; set; }

        public decimal? ValEmbalagem { get; set; }

        public decimal? ValEncargosFinanceiros { get; set; }

        public decimal? ValTotalOriginal { get; set; }

        public int? MotivoVenda { get; set; }

        public char? CalcIcmRetidoSemSomarNF { get; set; }

        [MaxLength(37)]
        public string OrdemCompraCliente { get; set; }

        public decimal? ValDescontoIrrf { get; set; }

        public decimal? ValBasePcc { get; set; }

        public decimal? ValPisSt { get; set; }

        public decimal? ValCofinsSt { get; set; }

        public decimal? ValCsll { get; set; }

        [Range(0, 99999999)]
        public int? ClienteAtendimento { get; set; }

        [MaxLength(20)]
        public string ItemEstoquePubPaf { get; set; }

        [Range(0, 999999)]
        public int? CodItemPedidoCompra { get; set; }

        public char? ContatoBoutique { get; set; }

        public decimal? ValRetencaoPis { get; set; }

        public decimal? ValRetencaoCofins { get; set; }

        [MaxLength(7)]
        public string Pedido { get; set; }

        [Range(0, 99999999)]
        public int? ClienteArmazem { get; set; }
        
        public decimal? ValBasePisSt { get; set; }

        public decimal? ValBaseCofinsSt { get; set; }

        public DateTime? DtaExpedicaoFim { get; set; }

        public char? IcmsDaNfEntrada { get; set; }

        public decimal? BaseIcms { get; set; }

        public decimal? ValorIcms { get; set; }

        public decimal? AliquotaIcms { get; set; }

        public decimal? ValIsento { get; set; }

        public decimal? ValOutros { get; set; }

        public decimal? BaseIcmsFsee { get; set; }

        public decimal? ValIcmsFreteSeguro { get; set; }

        public decimal? ValIsentoFsee { get; set; }

        public decimal? ValOutrosFsee { get; set; }

        public char? EncomendaVendaFutura { get; set; }

        [MaxLength(100)]
        public string ContatoNfSimplesFatSai { get; set; }

        public char? AtualizarPreco { get; set; }

        [MaxLength(2)]
        public string PrioridadeItemOrdem { get; set; }

        public decimal? ValBcFcp { get; set; }

        public decimal? AliqIcmsCombPobre { get; set; }

        public decimal? ValIcmsCombPobreza { get; set; }

        [Range(0, 999)]
        public int? OrdemDevolucao { get; set; }

        public decimal? CustoFin { get; set; }

        public decimal? PercCustoFin { get; set; }

        public decimal? ValBcfcpSt { get; set; }

        public decimal? AliqFcpSt { get; set; }

        public decimal? ValFcpSt { get; set; }

        public decimal? ValCustoMedioTerceiros { get; set; }

        public decimal? PctMargemLucroItem { get; set; }

        public int? CodigoTributacao { get; set; }

        public decimal? AliqIcmsRetido { get; set; }

        /// <summary>
        /// Unlike the other codes, this range admits negative values, down to -9999.
        /// </summary>
        [Range(-9999, 9999)]
        public int? CodFiscalOperacao { get; set; }

        public char? CalculaPisCofinsStMonofase { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads 0, while CodigoTributacao above stays null when
        /// absent.
        /// </summary>
        [Range(0, 99999)]
        public int CodigoTributacaoS { get; set; }

        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        public decimal PrecoPublicoAtual { get; set; }

        [MaxLength(2)]
        public string UnidadeMedida { get; set; }

        [Range(0, 9999999999)]
        public long? PosicaoFiscal { get; set; }

        public decimal? PctPisImporta { get; set; }

        public decimal? PctCofinsImporta { get; set; }

        public decimal? QtdPertenceTerceiros { get; set; }

        /// <summary>
        /// Retention percentages and item bases are double amid decimal amounts, so arithmetic
        /// mixing them needs explicit casts.
        /// </summary>
        public double? PctRetencaoPis { get; set; }
        public double? PctRetencaoCofins { get; set; }

        public double BasePisItem { get; set; }
        public double BaseCofinsItem { get; set; }

        public decimal? QuantArmazem { get; set; }
        public decimal ValTotalIcmsRetido { get; set; }
        public decimal QtdTotalItem { get; set; }



        /// <summary>
        /// Both '3' and '9' map to CUSTO. Code '4', unknown codes and null all give an empty
        /// string, so a '4' request has a message in ObservacaoSolicitacao but no category here.
        /// Nothing is stored; the value is recomputed from Solicitacao on every read.
        /// </summary>
        public string TipoSolicitacao
        {
            get
            {
                if (Solicitacao != null)
                {
                    switch (Solicitacao.Value)
                    {
                        case '1': return "ITEM";
                        case '2': return "USUARIO";
                        case '3': return "CUSTO";
                        case '8': return "CLIENTE";
                        case '9': return "CUSTO";
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// ObservacaoSolicitacao returns this value as is for code '4', so that message is whatever
        /// the caller set, possibly null.
        /// </summary>
        public string LipelvaRixtabilidade { get; set; }

        /// <summary>
        /// Builds the confirmation text for the Solicitacao code, inserting DesItemEstoque and
        /// using CR-LF line breaks. For example, code '2' with DesItemEstoque FILTRO gives
        /// "Desconto para Item [FILTRO]", then the user-limit line, then the question. Code '9'
        /// ends without the authorization question, and an empty DesItemEstoque still leaves the
        /// brackets.
        /// </summary>
        public string ObservacaoSolicitacao
        {
            get
            {
                if (Solicitacao != null)
                {
                    switch (Solicitacao.Value)
                    {
                        case '1': return $"Desconto para Item [{DesItemEstoque}]\r\nUltrapassa limite do Grupo de Desconto/Lote Econômico!\r\nSolicitar autorização?";
                        case '2': return $"Desconto para Item [{DesItemEstoque}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?";
                        case '3': return $"Desconto para Item [{DesItemEstoque}]\r\nOcasiona preço abaixo do preço de custo!\r\nSolicitar autorização?";
                        case '4': return LipelvaRixtabilidade;
                        case '8': return $"Desconto para Item [{DesItemEstoque}]\r\nUltrapassa limite de Desconto do Cliente!\r\nSolicitar autorização?";
                        case '9': return $"Desconto para Item [{DesItemEstoque}]\r\nUltrapassa limite de Desconto do Segmento!";
                    }
                }
                return "";
            }
        }


        public string LegendaAtendimento { get; set; }
        public int CorAtendimento { get; set; }
        public char? DemandaCriada { get; set; }
        public char? ItemRecon { get; set; }
        public char? IconeItemEstoquePub { get; set; }
        public char? CalculaPisCofinsStNaomonof { get; set; }
        public char? ValidaSoRentabilidade { get; set; }

        public string Descricao { get; set; }

        public decimal? BaseIcmsRetARecolher { get; set; }
        public decimal? ValorIcmsRetARecolher { get; set; }

        /// <summary>
        /// These fields point at an entry invoice line by company, branch, number, series,
        /// transaction type, counter and item order. None has validation attributes, so any
        /// combination passes, including a partial one.
        /// </summary>
        public int? EmpresaNotaFiscalEntrada { get; set; }
        public int? RevendaNotaFiscalEntrada { get; set; }
        public long? NumeroNotaFiscalEntrada { get; set; }
        public string SerieNotaFiscalEntrada { get; set; }
        public string TipoTransacaoNotaFiscalEntrada { get; set; }
        public int? ContadorNotaFiscalEntrada { get; set; }
        public int? OrdemItemNf { get; set; }
        public string NfeChaveAcessoEntrada { get; set; }
        public int? CodigoTributacaoItemEntrada { get; set; }
        public int? CodFisOpeItemEntrada { get; set; }
        public string ItemCoringa { get; set; }


        /// <summary>
        /// Stores the flag inverted: 0 means IndTot is true and 1 means false. The initial 1 makes
        /// a new item start with IndTot false.
        /// </summary>
        private int _indTot = 1;
        public bool IndTot
        {
            get { return _indTot == 0; }
            set
            {
                _indTot = value ? 0 : 1;
            }
        }

        /// <summary>
        /// Returns the raw stored value: 1 by default and 0 after IndTot is set to true. Being a
        /// method, it is skipped by property-based serializers.
        /// </summary>
        public int GetIndTotInt()
        {
            return _indTot;
        }

        public int Gratuidade { get; set; }
        public int CodigoTributacaoGratuidade { get; set; }

        public string Marca { get; set; }
    }

    /// <summary>
    /// Key fields used to locate a counter item line, with lighter validation than the full model.
    /// </summary>
    public class PecPecaBalcaoChaveModel
    {
        /// <summary>
        /// The range starts at 1, so a zero company is rejected even though Required never fails on
        /// an int.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda has no limits here, unlike the 0 to 99 range used for branch in the other
        /// models.
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Nullable, and Range passes null, so a key can omit the counter service number.
        /// </summary>
        [Range(0, 9999999999)]
        public long? AtendeBalcao { get; set; }
        [Range(0, 9999999)]
        public int ItemEstoque { get; set; }
        [Range(0, 999)]
        public int? Ordem { get; set; }
        public int CodigoOrigem { get; set; }
    }
}
