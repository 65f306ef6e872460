/*
 * Reads an uploaded card-settlement file and turns its lines into credit rows plus a summary with
 * totals. ObterInicialImportacao looks up the bank, resets the shared counters and picks a parser
 * by the request's Layout number. The configurable path first reads every line into a
 * LayoutOutrosModel, using the 1-based start and end positions held in a FinLayoutCartaoModel, and
 * then records each parsed line. The instance fields are shared state: vQtdImporta gates the
 * summary, Sequencia gates the total, Operacao gates the discount recalculation, and ObterGrids is
 * the row list that GridModel exposes.
 */
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Financeiro;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        #region Private Fields

        /// <summary>
        /// Only its sign is read in this class: ObterTotal fills the credited total only when it is
        /// above zero. Each import resets it to zero first.
        /// </summary>
        private int Sequencia;
        /// <summary>
        /// Count of imported items. When it is zero, ObterResumo builds no summary, and
        /// ImportaRedeCard and ValidacaoFinalEquals throw.
        /// </summary>
        private int vQtdImporta;
        /// <summary>
        /// ImportaOutros adds one to this for each line it skips because the line's identification
        /// equals IdDetalhe. Any value above zero makes RecalculaDescontoOutros run
        /// RecalculaDesconto.
        /// </summary>
        private int Operacao;
        private int Lancamento;
        private string Historico_Titulo;
        private readonly FinTituloModulo FinTituloModulo = new FinTituloModulo();
        private readonly FinBancoModulo FinBancoModulo = new FinBancoModulo();
        /// <summary>
        /// Rows gathered by the parsers. GridModel.CartoesCreditoModel is pointed at this same list
        /// object, and ObterResumo and ObterTotal read from it.
        /// </summary>
        private readonly List<CartoesCreditoModel> ObterGrids = new List<CartoesCreditoModel>();
        /// <summary>
        /// The result that ObterInicialImportacao returns. It is not readonly because
        /// RecalculaDescontoOutros replaces it with the models that RecalculaDesconto and Recalcula
        /// return.
        /// </summary>
        private ObterGridModel GridModel = new ObterGridModel();
        /// <summary>
        /// Filled by ObterResumo with the text form of each positive row discount, but only when
        /// the request asks to consider antecipação.
        /// </summary>
        private readonly List<string> ValoresDesc = new List<string>();
        private readonly List<string> LstHistorico = new List<string>();
        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public ImportaCartaoCreditoModulo()
            : this(null)
        {
        }

        #endregion Constructor

        #region Public Constructors

        public ImportaCartaoCreditoModulo(IMelveLinDbContext? dbContext)
           : base(dbContext)
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Returns GridModel untouched when Banco is null or empty. Otherwise it runs one parser
        /// and then builds the summary and total from the shared fields.
        /// </summary>
        public ObterGridModel ObterInicialImportacao(InicialImportacaoRequest request)
        {
            if (!string.IsNullOrEmpty(request.Banco))
            {
                // Only the first bank returned for these filiais and this code is used.
                List<ObterBancoModel> banco = FinBancoModulo!.ObterBanco(request.Filiais, request.Banco);
                if (banco.Count > 0)
                {
                    ObterBancoModel valBanco = banco.FirstOrDefault()!;
                    // The counters are instance fields, so they are reset here to keep a later
                    // call on the same instance from adding to the counts of an earlier one.
                    Operacao = 0;
                    Sequencia = 0;
                    vQtdImporta = 0;
                    // Layout 0 goes to the Cielo path, 1 to ImportaRedeCard, 3 and 5 to
                    // ImportaEquals and 4 to ImportaBeltaroPayCV. Layout 2, and any number not
                    // listed, takes the configurable path.
                    if (request.Layout == 0)
                    {
                        RegCieloHeaderModel cielo = ValidacoesCielo(request);
                        ImportaCielo(cielo, request, valBanco);
                    }
                    else if (request.Layout == 1)
                    {
                        ImportaRedeCard(request, valBanco);
                    }
                    else if (request.Layout == 3 || request.Layout == 5)
                    {
                        ImportaEquals(request);
                        // This runs after parsing and throws when nothing was imported. The
                        // message differs for layout 5 and layout 3.
                        ValidacaoFinalEquals(request);
                    }
                    else if (request.Layout == 4)
                    {
                        ImportaBeltaroPayCV(request);
                    }
                    else
                    {
                        if (valBanco != null)
                        {
                            // The layout definition is looked up by the bank's Administradora. A
                            // null result is rejected by ValidacoesOutros before any line is read.
                            FinLayoutCartaoModel param = new FinLayoutCartaoModulo().GetItemLayoutCartao(valBanco.Administradora);
                            ValidacoesOutros(request, param);
                            ImportaOutros(request, param, valBanco);
                        }
                    }
                }
                // This also runs when the bank lookup returns nothing. In that case the counters
                // keep whatever values the instance already held.
                List<LstResumoModel> lstResumo = [];
                ResumoModel resumo = null!;
                resumo = ObterResumo(request, lstResumo, resumo);
                ObterTotal();
                // The ??= keeps a list that a parser already assigned, and falls back to
                // ObterGrids only when none was set.
                GridModel.CartoesCreditoModel ??= ObterGrids;
                GridModel.ResumoModel = resumo;
            }
            return GridModel;
        }

        private void ImportaRedeCard(InicialImportacaoRequest request,
                                        ObterBancoModel c)
        {
            vQtdImporta = 0;
            Sequencia = 0;
            Operacao = 0;
            // The first line is read here, and the same reader and first line go to the three
            // methods in turn. By StreamReader semantics, any lines one method reads are no longer
            // available to the next, so their order matters.
            StreamReader Linhas = new StreamReader(request.Arquivo!.OpenReadStream());
            string registro = Linhas.ReadLine()!;
            ImportaRedeEEVD(request, c, Linhas, registro);
            ImportaRedeEEVC(request, c, Linhas, registro);
            ImportaRedeEEFI(request, c, Linhas, registro);
            // Checked only after all three record types have been processed, so the file is
            // rejected only when none of them imported anything.
            if (vQtdImporta == 0)
            {
                throw new BeltaroException("Arquivo [{0}] zerado, não será processado.");
            }
        }

        private void ObterTotal()
        {
            decimal ValCreditoTotal = 0;
            // When no sequence was assigned, ValorTotalCreditado is left as it was. Example: rows
            // crediting 100 and 50 give 150.
            if (Sequencia > 0)
            {
                ValCreditoTotal = ObterGrids.Sum(x => x.ValCredito);
                GridModel.ValorTotalCreditado = ValCreditoTotal;
            }
        }

        private ResumoModel ObterResumo(InicialImportacaoRequest request, List<LstResumoModel> lstResumo, ResumoModel resumo)
        {
            if (vQtdImporta > 0)
            {
                // The loop walks a copy of the list made by ToList, so it does not enumerate
                // ObterGrids itself.
                foreach (CartoesCreditoModel item in ObterGrids.ToList())
                {
                    if (item.ValDesconto > 0)
                    {
                        // A discount is collected only when it is positive and
                        // ConsiderarAntecipacao is true. A null flag counts as false.
                        if (request.ConsiderarAntecipacao.GetValueOrDefault(false))
                        {
                            if (request.ConsiderarAntecipacao.GetValueOrDefault(false))
                            {
                                ValoresDesc.Add(item.ValDesconto.ToString());
                            }
                        }
                    }
                    LstResumoModel rsm = new LstResumoModel()
                    {
                        Sequencia = item.Sequencia,
                        Revenda = item.Revenda,
                        ResumoVenda = item.ResumoVenda,
                        Estabelecimento = item.Estabelecimento,
                        Titulo = item.Titulo,
                        Parcela = item.Duplicata,
                        ValorCredito = item.ValCredito,
                        ValorTitulo = item.ValTitulo,
                        ValorAcrescimo = item.ValAcrescimo,
                        ValorDesconto = item.ValDesconto,
                        ValorLiquido = item.ValLiquido,
                        Banco = item.Banco,
                        NomeBanco = item.NomeBanco
                    };
                    lstResumo.Add(rsm);
                }
                // Each total is the sum of that column over the mapped rows. Example: two rows
                // with ValorDesconto 2 and 3 give ValorDescontoTotal 5.
                resumo = new()
                {
                    ResumoModels = lstResumo,
                    ValorCreditoTotal = lstResumo.Sum(x => x.ValorCredito),
                    ValorTituloTotal = lstResumo.Sum(x => x.ValorTitulo),
                    ValorAcrescimoTotal = lstResumo.Sum(x => x.ValorAcrescimo),
                    ValorDescontoTotal = lstResumo.Sum(x => x.ValorDesconto),
                    ValorLiquidoTotal = lstResumo.Sum(x => x.ValorLiquido)
                };
            }

            // When nothing was imported, the incoming resumo is returned, which is null from the
            // only caller.
            return resumo;
        }

        /// <summary>
        /// True when the line is not of the IdDetalhe2 type (or IdDetalhe2 is empty) and at least
        /// one identifier is configured. Example: with IdDetalhe "1" and IdDetalhe2 "2", a line
        /// identified "2" gives false and a line identified "1" gives true.
        /// </summary>
        private bool ValidaOutros(FinLayoutCartaoModel param, LayoutOutrosModel item)
        {
            return (param.IdDetalhe2 == "" || item.Identificacao != param.IdDetalhe2)
                && (!string.IsNullOrEmpty(param.IdDetalhe) || !string.IsNullOrEmpty(param.IdDetalhe2));
        }

        private bool ValidaGetNet(FinLayoutCartaoModel param, GravaAntecipacaoModel model, LayoutOutrosModel item)
        {
            // Needs a non-empty IdDetalhe2, a line identified as either configured type, and a
            // status other than "AC". The status is read from the model, which SeparaRegistro may
            // already have replaced.
            return param.IdDetalhe2 != ""
                && (item.Identificacao == param.IdDetalhe || item.Identificacao == param.IdDetalhe2) && model.ValStatus != "AC"
                && (!string.IsNullOrEmpty(model.ValResumoVenda) || !string.IsNullOrEmpty(param.IdDetalhe2));
        }
        private bool OutrosValDescValCred(FinLayoutCartaoModel param)
        {
            // When this holds, ImportaOutros forces the model's discount to zero before any
            // further processing.
            return param.DetalheValDesconto == 1 && param.DetalheValCredito == 2;
        }

        private void ImportaOutros(InicialImportacaoRequest request,
                                    FinLayoutCartaoModel param,
                                    ObterBancoModel c)
        {
            // Two passes follow: the first parses every line into lstOutros, and the second builds
            // and records one model per parsed line.
            StreamReader Linhas = new StreamReader(request.Arquivo!.OpenReadStream());
            string registro = Linhas.ReadLine()!;
            List<LayoutOutrosModel> lstOutros = [];
            // The loop ends when ReadLine returns null at the end of the stream.
            while (registro != null)
            {
                LayoutOutrosModel layout = new()
                {
                    Operadora = registro.Copy(47, 7).Trim()
                };
                // All four extractors read the same raw line. A configured position past the end
                // of the line makes Substring throw, except for the discount, which falls back to
                // 0.
                ValidaParamsOutros(param, registro, layout);
                ValidaParams1Outros(param, registro, layout);
                ValidaParams2Outros(param, registro, layout);
                ValidaParams3Outros(param, registro, layout);
                lstOutros.Add(layout);

                registro = Linhas.ReadLine()!;
            }
            foreach (var item in lstOutros)
            {
                GravaAntecipacaoModel model = new()
                {
                    ValEstabelecimento = item.Estabelecimento,
                    ValStatus = item.Status,
                    ValStatusResumoVenda = item.StatusResumoVenda,
                    ValDocumento = "0",
                    ValNSU = item.Nsu,
                    ValParcela = item.Parcela,
                    ValData = item.DataCredito,
                    ValDataEmissao = item.DataEmissao,
                    ValResumoVenda = item.ResumoVenda,
                    ValDesconto = item.ValDesconto,
                    ValValor = item.ValCredito
                };
                if (OutrosValDescValCred(param))
                {
                    model.ValDesconto = 0;
                }
                if (ValidaOutros(param, item))
                {
                    // SeparaRegistro takes the model by ref and may replace it, so the checks
                    // below see the updated model.
                    SeparaRegistro(item, param, request, c.Estabelecimento, c.TaxaAdministradora, ref model!);
                }
                if (ValidaGetNet(param, model, item))
                {
                    // Lines of the IdDetalhe type are only counted and are not recorded. The count
                    // later triggers RecalculaDesconto.
                    if (item.Identificacao == param.IdDetalhe)
                    {
                        Operacao++;
                        continue;
                    }
                    else if (param.IdDetalhe != "" || param.IdDetalhe2 != "")
                    {
                        // Lines of the IdDetalhe2 type were excluded by ValidaOutros above, so
                        // this is where they go through SeparaRegistro.
                        SeparaRegistro(item, param, request, c.Estabelecimento, c.TaxaAdministradora, ref model!);
                    }
                }
                OutrosGravaAnteRegi(request, param, model, item);
            }
            // The grid is pointed at the row list before the recalculation, which works on
            // GridModel.
            GridModel.CartoesCreditoModel = ObterGrids;
            RecalculaDescontoOutros(request, param);
        }

        private void RecalculaDescontoOutros(InicialImportacaoRequest request, FinLayoutCartaoModel param)
        {
            // RecalculaDesconto runs first and Recalcula second, each replacing GridModel.
            // Recalcula runs only when the layout has an NSU start position, and a null param
            // skips it.
            if (Operacao > 0)
            {
                GridModel = RecalculaDesconto(GridModel);
            }
            if (param?.IniNSU > 0)
            {
                GridModel = Recalcula(GridModel, request, false, 0, 0, false, "btnIniciaImportacao");
            }
        }

        private void OutrosGravaAnteRegi(InicialImportacaoRequest request,
                                            FinLayoutCartaoModel param,
                                            GravaAntecipacaoModel model, LayoutOutrosModel item)
        {
            // A model is recorded when its document is not "0" or its resumo de venda differs from
            // the empty string. A null resumo also passes this test.
            if (model.ValDocumento.Trim() != "0" || model.ValResumoVenda != "")
            {
                // A line whose resumo status holds the layout's configured status is recorded as an
                // advance ("A"), with no payment-difference allowance. Otherwise it is recorded as
                // a receivable ("R"), using the requested difference tolerance.
                if (param?.IniStatusResumoVenda > 0 && model.ValStatusResumoVenda.Contains(param.StatusResumoVenda!))
                {
                    // Here param cannot be null, because the lifted comparison
                    // param?.IniStatusResumoVenda > 0 is true only for a non-null param.
                    GravaAntecipacaoRegistroOutros(param.IniDtaEmissao.GetValueOrDefault(), param.FimDtaEmissao.GetValueOrDefault(), param.IniNSU.GetValueOrDefault(), request, model, "A", 0);
                }
                else
                {
                    // A null param gives zero for every position, and a missing difference
                    // tolerance defaults to 0.
                    GravaAntecipacaoRegistroOutros(param?.IniDtaEmissao ?? 0, param?.FimDtaEmissao ?? 0, param?.IniNSU ?? 0, request, model, "R", request.ValDifPagamentoDesconto.GetValueOrDefault(0));
                }
            }
        }

        /// <summary>
        /// Each field is taken only when both its start and end positions are set. Positions are
        /// 1-based and inclusive, so start 10 and end 15 give Substring(9, 6), which is characters
        /// 10 through 15.
        /// </summary>
        private static void ValidaParams3Outros(FinLayoutCartaoModel param, string registro, LayoutOutrosModel layout)
        {
            if (param.IniStatusCredito != null)
            {
                if (param.FimStatusCredito != null)
                {
                    layout.Status = registro.Substring((int)param.IniStatusCredito - 1, (int)param.FimStatusCredito - (int)param.IniStatusCredito + 1);

                }
            }
            if (param.IniTransacao != null)
            {
                if (param.FimTransacao != null)
                {
                    layout.Transacao = registro.Substring((int)param.IniTransacao - 1, (int)param.FimTransacao - (int)param.IniTransacao + 1);

                }
            }
            if (param.IniEmpresa != null)
            {
                if (param.FimEmpresa != null)
                {
                    layout.Estabelecimento = registro.Substring((int)param.IniEmpresa - 1, (int)param.FimEmpresa - (int)param.IniEmpresa + 1);

                }
            }
            if (param.IniResumoVenda != null)
            {
                if (param.FimResumoVenda != null)
                {
                    layout.ResumoVenda = registro.Substring((int)param.IniResumoVenda - 1, (int)param.FimResumoVenda - (int)param.IniResumoVenda + 1);

                }
            }
            if (param.IniStatusResumoVenda != null)
            {
                if (param.FimStatusResumoVenda != null)
                {
                    layout.StatusResumoVenda = registro.Substring((int)param.IniStatusResumoVenda - 1, (int)param.FimStatusResumoVenda - (int)param.IniStatusResumoVenda + 1);
                }
            }
            if (param.IniValcredResumoVenda != null)
            {
                if (param.FimValcredResumoVenda != null)
                {
                    // The last DecValCredResumoVenda characters of the field are the decimals.
                    // Example: start 1, end 10, two decimals, text "0000012345": the integer part
                    // is "00000123" = 123 and the decimal part is "45".
                    decimal vlr1 = Convert.ToDecimal(registro.Substring((int)param.IniValcredResumoVenda - 1, (int)param.FimValcredResumoVenda - (int)param.IniValcredResumoVenda + 1 - (int)param.DecValCredResumoVenda!));
                    decimal vlr2 = Convert.ToDecimal(registro.Substring((int)param.FimValcredResumoVenda - (int)param.DecValCredResumoVenda, (int)param.DecValCredResumoVenda));
                    // Joined as "123,45" and parsed again. This depends on the current culture
                    // reading the comma as the decimal separator. PadLeft restores a leading zero,
                    // so decimals "05" stay "05" rather than becoming "5".
                    layout.ValCreditoResumoVenda = Convert.ToDecimal(vlr1 + "," + vlr2.ToString().PadLeft((int)param.DecValCredResumoVenda, '0'));
                }
            }
        }

        private static void ValidaParams2Outros(FinLayoutCartaoModel param, string registro, LayoutOutrosModel layout)
        {
            if (param.IniDtaEmissao != null)
            {
                if (param.FimDtaEmissao != null)
                {
                    if (!string.IsNullOrEmpty(param.FormatoDtaEmissao))
                    {
                        // The format string marks the year with A, the month with M and the day
                        // with D. The first index and the count of each letter give that part's
                        // offset and length within the date field.
                        int iAno = param.FormatoDtaEmissao.ToUpper().IndexOf('A');
                        int qdAno = param.FormatoDtaEmissao.ToUpper().Count(x => x.Equals('A'));
                        int iMes = param.FormatoDtaEmissao.ToUpper().IndexOf('M');
                        int qdMes = param.FormatoDtaEmissao.ToUpper().Count(x => x.Equals('M'));
                        int iDia = param.FormatoDtaEmissao.ToUpper().IndexOf('D');
                        int qdDia = param.FormatoDtaEmissao.ToUpper().Count(x => x.Equals('D'));
                        string txt = registro.Substring((int)param.IniDtaEmissao - 1, (int)param.FimDtaEmissao - (int)param.IniDtaEmissao + 1);
                        // Example: format "DDMMAAAA" gives day at offset 0, month at offset 2 and
                        // year at offset 4, with lengths 2, 2 and 4.
                        int dia = Convert.ToInt32(txt.Substring(iDia, qdDia));
                        int mes = Convert.ToInt32(txt.Substring(iMes, qdMes));
                        int ano = Convert.ToInt32(txt.Substring(iAno, qdAno));
                        // A year of up to two digits, yy, becomes 20yy, unless that is later than
                        // the current year, in which case it becomes 19yy.
                        if (ano.ToString().Length <= 2)
                        {
                            int anothan = Convert.ToInt32("20" + ano.ToString().PadLeft(2, '0'));
                            if (anothan > DateTime.Now.Year)
                            {
                                ano = Convert.ToInt32("19" + ano);
                            }
                            else
                            {
                                ano = anothan;
                            }
                        }
                        // The time is fixed at 01:01:01 UTC, so only the date part carries
                        // information.
                        layout.DataEmissao = new(ano, mes, dia, 1, 1, 1, DateTimeKind.Utc);
                    }
                }
            }
            if (param.IniValCredito != null)
            {
                if (param.FimValCredito != null)
                {
                    // Same split-and-join decimal rule as the resumo value. A malformed credit
                    // value throws here, unlike the discount below.
                    decimal vlr1 = Convert.ToDecimal(registro.Substring((int)param.IniValCredito - 1, (int)param.FimValCredito - (int)param.IniValCredito + 1 - (int)param.DecValCredito!));
                    decimal vlr2 = Convert.ToDecimal(registro.Substring((int)param.FimValCredito - (int)param.DecValCredito, (int)param.DecValCredito));
                    layout.ValCredito = Convert.ToDecimal(vlr1 + "," + vlr2.ToString().PadLeft((int)param.DecValCredito, '0'));
                }
            }
            if (param.IniValDesconto != null)
            {
                if (param.FimValDesconto != null)
                {
                    // Any failure while parsing the discount, including a slice past the end of
                    // the line, leaves the discount at 0 instead of aborting the import.
                    try
                    {
                        decimal vlr1 = Convert.ToDecimal(registro.Substring((int)param.IniValDesconto - 1, (int)param.FimValDesconto - (int)param.IniValDesconto + 1 - (int)param.DecValDesconto!));
                        decimal vlr2 = Convert.ToDecimal(registro.Substring((int)param.FimValDesconto - (int)param.DecValDesconto, (int)param.DecValDesconto));
                        layout.ValDesconto = Convert.ToDecimal(vlr1 + "," + vlr2.ToString().PadLeft((int)param.DecValDesconto, '0'));
                    }
                    catch
                    {
                        layout.ValDesconto = 0;
                    }
                }
            }
        }

        private static void ValidaParams1Outros(FinLayoutCartaoModel param, string registro, LayoutOutrosModel layout)
        {
            // Parses the credit date with the same letter-position format rule and two-digit year
            // handling as the emission date.
            if (param.IniDtaCredito != null)
            {
                if (param.FimDtaCredito != null)
                {
                    if (!string.IsNullOrEmpty(param.FormatoDtaCredito))
                    {
                        int iAno = param.FormatoDtaCredito.ToUpper().IndexOf('A');
                        int qdAno = param.FormatoDtaCredito.ToUpper().Count(x => x.Equals('A'));
                        int iMes = param.FormatoDtaCredito.ToUpper().IndexOf('M');
                        int qdMes = param.FormatoDtaCredito.ToUpper().Count(x => x.Equals('M'));
                        int iDia = param.FormatoDtaCredito.ToUpper().IndexOf('D');
                        int qdDia = param.FormatoDtaCredito.ToUpper().Count(x => x.Equals('D'));
                        string txt = registro.Substring((int)param.IniDtaCredito - 1, (int)param.FimDtaCredito - (int)param.IniDtaCredito + 1);
                        int dia = Convert.ToInt32(txt.Substring(iDia, qdDia));
                        int mes = Convert.ToInt32(txt.Substring(iMes, qdMes));
                        int ano = Convert.ToInt32(txt.Substring(iAno, qdAno));
                        if (ano.ToString().Length <= 2)
                        {
                            int anothan = Convert.ToInt32("20" + ano.ToString().PadLeft(2, '0'));
                            if (anothan > DateTime.Now.Year)
                            {
                                ano = Convert.ToInt32("19" + ano);
                            }
                            else
                            {
                                ano = anothan;
                            }
                        }
                        layout.DataCredito = new(ano, mes, dia, 1, 1, 1, DateTimeKind.Utc);
                    }
                }
            }
        }

        private static void ValidaParamsOutros(FinLayoutCartaoModel param, string registro, LayoutOutrosModel layout)
        {
            if (param.IniDetalhe != null)
            {
                if (param.FimDetalhe != null)
                {
                    // The identification read here is what ValidaOutros and ValidaGetNet compare
                    // with IdDetalhe and IdDetalhe2.
                    layout.Identificacao = registro.Substring((int)param.IniDetalhe! - 1, (int)param.FimDetalhe! - (int)param.IniDetalhe + 1);
                }
            }
            if (param.IniDocumento != null)
            {
                if (param.FimDocumento != null)
                {
                    layout.Documento = registro.Substring((int)param.IniDocumento - 1, (int)param.FimDocumento - (int)param.IniDocumento + 1);
                }
            }
            if (param.IniNSU != null)
            {
                if (param.FimNSU != null)
                {
                    layout.Nsu = registro.Substring((int)param.IniNSU - 1, (int)param.FimNSU - (int)param.IniNSU + 1);
                }
            }
            if (param.IniParcela != null)
            {
                if (param.FimParcela != null)
                {
                    layout.Parcela = registro.Substring((int)param.IniParcela - 1, (int)param.FimParcela - (int)param.IniParcela + 1);
                }
            }
        }

        /// <summary>
        /// Must run before ImportaOutros, which dereferences param without checking it and reads
        /// the file.
        /// </summary>
        private static void ValidacoesOutros(InicialImportacaoRequest request, FinLayoutCartaoModel param)
        {
            if (param == null)
            {
                throw new BeltaroException("[Erro 2283] Parâmetro de conciliação de extrato não configurado.");
            }
            // An empty upload is rejected before any line is read.
            if (request.Arquivo!.Length == 0)
            {
                throw new BeltaroException("Arquivo [{0}] zerado, não será processado.");
            }
        }

        /// <summary>
        /// Called after ImportaEquals has run, so it judges the whole file rather than a single
        /// record.
        /// </summary>
        private void ValidacaoFinalEquals(InicialImportacaoRequest request)
        {
            if (vQtdImporta == 0)
            {
                if (request.Layout == 5)
                {
                    throw new BeltaroException("Sem dados de pagamento no arquivo.");
                }
                else
                {
                    throw new BeltaroException("Sem dados de pagamento no arquivo. Webservice retornou o arquivo sem dados, confira no conciliador este período.");
                }

            }
        }

        /// <summary>
        /// Walks each summary record and each of its comprovantes. TipoArquivo 0 and 1 import the
        /// comprovante itself, and TipoArquivo 2 imports its antecipação entries.
        /// </summary>
        private void ImportaCielo(RegCieloHeaderModel cielo,
                                    InicialImportacaoRequest request,
                                    ObterBancoModel c)
        {
            Operacao = 0;
            // RegistroComprovante and RegistroAntecipacao are dereferenced without a null check,
            // so each must be a list, even an empty one.
            foreach (RegCieloDetalheResumoModel d in cielo.RegistroDetalhe)
            {
                foreach (RegCieloDetalheComprovanteModel reg2 in d.RegistroComprovante!)
                {
                    ObterCieloReg2Capa1(request, c, d, reg2);
                    if (reg2.Reg == 2)
                    {
                        if (request.TipoArquivo == 2)
                        {
                            foreach (var item in reg2.RegistroAntecipacao!)
                            {
                                ImportaCVCieloReg2Capa6(d, reg2, item, request, c.Estabelecimento);
                            }
                        }
                    }
                }
            }
            // The grid is pointed at the row list before Recalcula runs on it.
            GridModel.CartoesCreditoModel = ObterGrids;
            Recalcula(GridModel, request, false, 0, 0, false, "btnIniciaImportacao");
        }

        private void ObterCieloReg2Capa1(InicialImportacaoRequest request, ObterBancoModel c, RegCieloDetalheResumoModel detalhe, RegCieloDetalheComprovanteModel comp)
        {
            // Only record type 2 is imported, and only for TipoArquivo 0 or 1. Type 2 with
            // TipoArquivo 2 is handled by the antecipação loop in ImportaCielo.
            if (comp.Reg == 2)
            {
                if (request.TipoArquivo == 1 || request.TipoArquivo == 0)
                {
                    ImportarCVCieloReg2Capa1(detalhe, comp, request, c.Estabelecimento);
                }
            }
        }

        private static RegCieloHeaderModel ValidacoesCielo(InicialImportacaoRequest request)
        {
            // An empty upload is rejected before the header is built.
            if (request.Arquivo!.Length == 0)
            {
                throw new BeltaroException("Arquivo [{0}] zerado, não será processado.");
            }
            // The file is parsed into a header model with the "C" layout. The header's extract
            // option and layout version are then checked against the requested file type.
            RegCieloHeaderModel cielo = CriaTempLayout("C", request.Arquivo);
            string val = ValidaHeaderCielo(cielo.OpcExt!, cielo.VerLayout!, request.TipoArquivo!);
            // ValidaHeaderCielo reports a problem by returning a non-empty message, which is
            // raised as a BeltaroException. An empty or null result lets the import continue.
            if (!string.IsNullOrEmpty(val))
            {
                throw new BeltaroException(val);
            }

            return cielo;
        }
        #endregion Public Methods
    }
}
