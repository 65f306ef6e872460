/*
 * Totals and validates a commission note before it is issued and, for reversal adjustments,
 * rebuilds it from a referenced note. TotalizaNotaComissaoFI opens a transaction on DbContext and
 * loads the note's details. It then either updates the referential value directly or calls
 * VerificaNF, checks item quantities, asks whether to print, and checks the freight, insurance,
 * packaging and financial-charge splits. VerificaNF looks up the note's electronic data and may
 * update the referential value, fetch import-document data, or call ImportaNotaAjusteEstorno.
 * ImportaNotaAjusteEstorno rewrites the note header and replaces its items with copies of the
 * referenced note's items under newly resolved fiscal codes. Questions for the user are thrown as
 * BeltaroException carrying a yes/no dialog, and the caller answers by setting fields on the
 * request and calling again.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Veiculo.Modulo.Transacoes.Saidas;
using System.Data;
using FaturamentoModulo = MelveLin.Faturamento.Modulo;
using GeralModulos = MelveLin.Geral.Modulos;
using PecasModulos = MelveLin.Pecas.Modulos;

namespace MelveLin.Application.Veiculos
{
    /// <summary>
    /// Application-level coordinator over several data modules. It gets DbContext from BaseModulo,
    /// and TotalizaNotaComissaoFI begins its transaction there; the module fields below are shared
    /// by every method of an instance.
    /// </summary>
    public class NotaComissaoFIApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Each module field is built with its parameterless constructor when this object is
        /// created; none of them receives the dbContext given to this class's constructor. Database
        /// work reaches the transaction only where a method is passed it explicitly.
        /// </summary>
        readonly FaturamentoModulo.FatMovimentoCapaModulo fatMovimentoCapaModulo = new();
        readonly PecasModulos.PecParametroModulo pecParametroModulo = new();
        readonly FaturamentoModulo.FatClienteModulo fatClienteModulo = new();
        /// <summary>
        /// Instance used for note details, the third-party remittance lookup and import-document
        /// data, while ValidationParameter is called statically on the same type.
        /// </summary>
        readonly NotaComissaoFIModulo notaComissaoFIModulo = new();
        /// <summary>
        /// GetTipoTransacao is called with no arguments in both places it is used, so nothing from
        /// the request selects which transaction type it returns.
        /// </summary>
        readonly FatTipoTransacao fatTipoTransacao = new();
        readonly FaturamentoModulo.FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo = new();
        readonly FaturamentoModulo.FatCodfiscalOperacaoModulo fatCodfiscalOperacaoModulo = new();
        readonly MelveLin.CRM.Modulo.CacContatoModulo cacContatoModulo = new();

        /// <summary>
        /// Message of every exception that carries a yes/no dialog; the question itself travels in
        /// the dialog model, not in this text.
        /// </summary>
        private const string strOperacaoConfirmacao = "Operação necessita de confirmação";
        /// <summary>
        /// Thrown by both public methods when TipoTransacao is null, empty or whitespace.
        /// </summary>
        private const string strTipoTransacao = "Nenhum tipo de transação informado!";
        /// <summary>
        /// Thrown by both public methods when SerieNotaFiscal is null, empty or whitespace.
        /// </summary>
        private const string strSerieNotaFiscal = "Nenhuma série nota fiscal informada!";
        public NotaComissaoFIApplicationModulo() : this(null)
        {
        }
        /// <summary>
        /// Hands the context to BaseModulo, whose DbContext is later asked for the transaction that
        /// wraps TotalizaNotaComissaoFI.
        /// </summary>
        public NotaComissaoFIApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Validates the note and client, resolves the referential note, checks item quantities,
        /// decides whether to print, and checks the four charge splits. It returns captions and
        /// flags for the caller. Questions for the user arrive as BeltaroException with a dialog
        /// model, and the caller answers by calling again.
        /// </summary>
        public TotalizaNotaComissaoFIResponseModel TotalizaNotaComissaoFI(TotalizaNotaComissaoFIRequestModel pFiltro)
        {
            // Checks the note keys and, unlike the call in VerificaNF, also the client. It runs
            // before any transaction is opened, so a rejection here needs no rollback.
            NotaComissaoFIModulo.ValidationParameter(new ValidationParameterRequestModel
            {
                Contador = pFiltro.Contador,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                Cliente = pFiltro.Cliente,
            });

            // Series and transaction type are checked here, outside ValidationParameter; a blank
            // value stops the call before the database is touched.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException(strSerieNotaFiscal);

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException(strTipoTransacao);

            // Starts with default values, so ImprimeNotaFiscal stays false and the captions stay
            // unset unless a branch below assigns them.
            TotalizaNotaComissaoFIResponseModel totalizaNotaComissaoFIResponse = new TotalizaNotaComissaoFIResponseModel();

            // Modalidade containing C, P or N skips the whole referential-value block below. For
            // example, Modalidade "M" contains none of these letters, so that block runs.
            char[] caracteresUtilizados = new char[] { 'C', 'P', 'N' };
            // Modalidade containing C, P, M or T, together with subtype D or S, sends the note
            // into the referential-note branch. Any other Modalidade that reached it goes to the
            // reversal check instead.
            char[] caracteresUtilizados2 = new char[] { 'C', 'P', 'M', 'T' };
            // Modalidade containing C, P or M is exempt from the zero-quantity error on items.
            char[] caracteresUtilizados3 = new char[] { 'C', 'P', 'M' };

            // Set only when the reversal checkbox and referential data allow it. It matters only
            // in the NfAjuste "N" branch, where true means neither the referential update nor
            // VerificaNF runs.
            bool wlAjusteEstorno = false;

            // Every step below runs in one transaction. Any exception rolls back the
            // referential-value updates made earlier in this call, and that includes the
            // confirmation prompts thrown as BeltaroException. Each prompt round trip therefore
            // starts again from unchanged data and repeats the whole flow.
            IDbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                // A missing client skips the irregularity check; the flow goes on without client
                // data.
                var dtsCliente = fatClienteModulo.GetFatCliente(pFiltro.Cliente);

                if (dtsCliente is not null)
                {
                    // An irregular client ends the call here; the catch below rolls back the
                    // transaction even though nothing has been written yet.
                    if (dtsCliente.SituacaoIrregular.ToString() == "S")
                    {
                        throw new BeltaroException("Cliente com Situação Irregular no Sefaz ou Receita Federal.", "", null, 500);
                    }
                }

                // Becomes 'S' when any item of the note has a quantity below one.
                char wLiTemSaldo = 'N';

                // Details of the note being totalled. Its referential fields, its debit/credit and
                // adjustment flags, and the four charge splits checked at the end all come from
                // this one read.
                var mStrDadosComplementaresCaption = notaComissaoFIModulo.DetalheNotasFiscaisComissaoFI(new DetalheNotasFiscaisComissaoFIRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contador = pFiltro.Contador,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao
                });

                // A null referential number stays null, and Nullable's ToString then gives "",
                // which fails the emptiness tests that follow.
                long? wlNfReferencialNota = mStrDadosComplementaresCaption.NfReferencialNota is not null ? mStrDadosComplementaresCaption.NfReferencialNota : null;
                // A null series is turned into "", so the series tests below fail on an empty
                // string, not on null.
                string? wlNfReferencialSerie = mStrDadosComplementaresCaption.NfReferencialSerie is not null ? mStrDadosComplementaresCaption.NfReferencialSerie : "";
                 // A null referential type becomes the '\0' character, since the later code works
                 // with a char, not a nullable string.
                 char wlNtReferencialTransacao = mStrDadosComplementaresCaption.NfReferencialTransacao is not null ? Convert.ToChar(mStrDadosComplementaresCaption.NfReferencialTransacao) : '\0';
                 // As with the number, a null counter renders as "" in the emptiness tests.
                 int? wlNfReferencialContador = mStrDadosComplementaresCaption.NfReferencialContador is not null ? mStrDadosComplementaresCaption.NfReferencialContador : null;

                // ChkAjusteEstorno must be "S"; then either all four referential fields or a
                // 44-character NfeReferencia set wlAjusteEstorno. NfeReferencia must not be
                // null when reached, because Length is read directly.
                if (pFiltro.ChkAjusteEstorno.ToString()  == "S" && ((!string.IsNullOrEmpty(wlNfReferencialNota.ToString()) &&
                    !string.IsNullOrEmpty(wlNfReferencialSerie.ToString()) &&
                    !string.IsNullOrEmpty(wlNtReferencialTransacao.ToString()) &&
                    !string.IsNullOrEmpty(wlNfReferencialContador.ToString())) || pFiltro.NfeReferencia.Length == 44))
                {
                    // Example: ChkAjusteEstorno "S" with a 44-character NfeReferencia sets this
                    // even when the referential fields are empty.
                    wlAjusteEstorno = true;
                }

                // ContemCaracteres is called once per letter, so this asks whether Modalidade
                // contains C, P or N. If it contains none of them, the referential block runs.
                if (!caracteresUtilizados.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString())))
                {
                    // Debit/credit notes, notes already flagged as adjustment, and requests with
                    // chkNFAjusta set leave the referential value untouched.
                    if (mStrDadosComplementaresCaption.NfDebitoCredito.ToString() != "S" &&
                        mStrDadosComplementaresCaption.NfAjuste.ToString() != "S" &&
                        !pFiltro.chkNFAjusta)
                    {
                        // Read once here and passed on to VerificaCFOPRetornoDevolucao, so both
                        // the branch choice and the CFOP check see the same subtype.
                        var dtsTipoTransacao = fatTipoTransacao.GetTipoTransacao();

                        // Both parts must hold: Modalidade contains C, P, M or T, and the subtype
                        // is D or S. Example: Modalidade "T" with subtype "S" enters; Modalidade
                        // "T" with subtype "X" goes to the reversal check in the else branch.
                        if (caracteresUtilizados2.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString())) &&
                            (dtsTipoTransacao.SubtipoTransacao.ToString() == "D" || dtsTipoTransacao.SubtipoTransacao.ToString() == "S"))
                        {
                            // NfAjuste is already known not to be "S" here. Exactly "N" takes the
                            // detailed path; any other value, including null, goes straight to the
                            // referential update in the else branch.
                            if (mStrDadosComplementaresCaption.NfAjuste.ToString() == "N")
                            {
                                if (!wlAjusteEstorno)
                                {
                                    // Subtype S with no item whose CFOP is flagged as
                                    // return/devolution updates the referential value directly.
                                    // Subtype D, or S with such an item, falls to the remittance
                                    // check. The && keeps VerificaCFOPRetornoDevolucao from being
                                    // called for subtype D.
                                    if (dtsTipoTransacao.SubtipoTransacao.ToString() == "S" && !VerificaCFOPRetornoDevolucao(pFiltro, dtsTipoTransacao))
                                    {
                                        // Runs inside this call's transaction, so a later prompt
                                        // or error in this call undoes it.
                                        fatMovimentoCapaModulo.AlteraValorNfReferencial(new FatMovimentoCapaBaseModel
                                        {
                                            Empresa = pFiltro.Empresa,
                                            Revenda = pFiltro.Revenda,
                                            Contador = pFiltro.Contador,
                                            NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                            SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                            TipoTransacao = pFiltro.TipoTransacao
                                        }, transaction);
                                    }
                                    else
                                    {
                                        /*'-------------------------------**-----------------------------------------*/
                                        /*'II - Verifica se existe registro na table 088/064 em notas que venha de depósitos *►*'*/
                                        /*'terceiros , apenas a partir do D.A de Peças 01.00.00.01 *►*'*/

                                        var obterRemessaTerceiro = notaComissaoFIModulo.ObterRemessaTerceiro(new ObterRemessaTerceiroRequestModel
                                        {
                                            Empresa = pFiltro.Empresa,
                                            NroRequisicaoServ = 0,
                                            Revenda = pFiltro.Revenda
                                        });

                                        // VerificaNF is reached only when a third-party remittance
                                        // record exists and the referential note and counter have
                                        // values.
                                        if (obterRemessaTerceiro is not null &&
                                            wlNfReferencialNota is not null &&
                                            wlNfReferencialSerie is not null &&
                                            !string.IsNullOrWhiteSpace(wlNtReferencialTransacao.ToString()) &&
                                            wlNfReferencialContador is not null)
                                        {
                                            if (mStrDadosComplementaresCaption is not null)
                                            {
                                                // VerificaNF receives the referential number,
                                                // series, type and counter resolved above as its
                                                // referential fields. The answers to the import and grain
                                                // prompts are taken from Configuracao.
                                                var verificaNFResponse = VerificaNF(new VerificaNFRequestModel
                                                {
                                                    Empresa = pFiltro.Empresa,
                                                    Revenda = pFiltro.Revenda,
                                                    ChkAjusteEstorno = pFiltro.ChkAjusteEstorno,
                                                    Configuracao = pFiltro.Configuracao,
                                                    Contador = pFiltro.Contador,
                                                    Contato = pFiltro.Contato,
                                                    Modalidade = pFiltro.Modalidade,
                                                    NfReferencialContador = wlNfReferencialContador,
                                                    NfReferencialNota = wlNfReferencialNota,
                                                    NfReferencialSerie = wlNfReferencialSerie,
                                                    NfReferencialTransacao = wlNtReferencialTransacao.ToString(),
                                                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                                    RespostaImportarNota = pFiltro.Configuracao.RespostaImportarNota,
                                                    RespostaNotaGraos = pFiltro.Configuracao.RespostaNotaGraos,
                                                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                                    TipoTransacao = pFiltro.TipoTransacao,
                                                    Usuario = pFiltro.Configuracao.Usuario
                                                }, transaction);

                                                // Only the caption, its colour and the
                                                // import-document data are copied into this
                                                // response; VerificaNF's other outputs are not
                                                // passed on.
                                                if (verificaNFResponse is not null)
                                                {
                                                    totalizaNotaComissaoFIResponse.LblLogNFComplementarCaption = verificaNFResponse.LblLogNFComplementarCaption;
                                                    totalizaNotaComissaoFIResponse.LblLogNFComplementarFontColor = verificaNFResponse.LblLogNFComplementarFontColor;
                                                    totalizaNotaComissaoFIResponse.DadosDocImport = verificaNFResponse.DadosDocImport;
                                                }
                                            }
                                            else
                                            {
                                                totalizaNotaComissaoFIResponse.LblLogNFComplementarFontColor = "";
                                                totalizaNotaComissaoFIResponse.LblLogNFComplementarCaption = "Nota Fiscal não Encontrada";
                                                totalizaNotaComissaoFIResponse.TabComplementoAtivo = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // NfAjuste is neither "S" nor "N" here, so the referential value
                                // is updated without looking at remittances or reversal state.
                                fatMovimentoCapaModulo.AlteraValorNfReferencial(new FatMovimentoCapaBaseModel
                                {
                                    Empresa = pFiltro.Empresa,
                                    Revenda = pFiltro.Revenda,
                                    Contador = pFiltro.Contador,
                                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                    TipoTransacao = pFiltro.TipoTransacao
                                }, transaction);
                            }
                        }
                        else
                        {
                            // Modalidade outside C, P, M and T, or a subtype other than D or S,
                            // leads here. The referential value is updated unless the note is
                            // marked as an adjustment reversal; ImportaNotaAjusteEstorno sets that
                            // mark to 'S', so a rebuilt note skips this update on later calls.
                            if (mStrDadosComplementaresCaption?.NfAjusteEstorno.ToString() != "S")
                            {

                                fatMovimentoCapaModulo.AlteraValorNfReferencial(new FatMovimentoCapaBaseModel
                                {
                                    Empresa = pFiltro.Empresa,
                                    Revenda = pFiltro.Revenda,
                                    Contador = pFiltro.Contador,
                                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                    TipoTransacao = pFiltro.TipoTransacao
                                }, transaction);
                            }
                        }
                    }
                }

                // Reads the note's items for the quantity check. This read does not receive the
                // transaction, although updates made earlier in this call do.
                var itensNotaFiscal = fatMovimentoDescLivreModulo.ObterListaItensNaNotaFiscal(new FatMovimentoDescLivreBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    Contador = pFiltro.Contador,
                    Ordem = 0,
                    TipoTransacao = pFiltro.TipoTransacao
                });

                // Stops at the first item below one. Example: quantities 3 and 0 give 'S' on the
                // second item; quantities 3 and 2 leave 'N'.
                foreach (var itemNotaFiscal in itensNotaFiscal)
                {
                    if (itemNotaFiscal.Quantidade < 1)
                    {
                        wLiTemSaldo = 'S';
                        break;
                    }
                }

                // A note with a zero-quantity item is rejected unless Modalidade contains C, P or
                // M. Throwing here rolls back any referential update made above.
                if (wLiTemSaldo == 'S' && !caracteresUtilizados3.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString())))
                    throw new BeltaroException("[Erro 2340] Quantidade de peça(s) informada(s) igual a zeros!");

                // The print decision is made at most once per request object. Perguntou is written
                // on the caller's object before any prompt, so reusing that same object on the
                // next call skips this block and leaves ImprimeNotaFiscal false.
                if (pFiltro.Perguntou != 'S')
                {
                    pFiltro.Perguntou = 'S';

                    // For these two menu codes printing is chosen without asking the user.
                    if (pFiltro.CodigoMenuChamado == 81000 || pFiltro.CodigoMenuChamado == 86110)
                    {
                        totalizaNotaComissaoFIResponse.ImprimeNotaFiscal = true;
                    }
                    else
                    {
                        // An empty answer means the question has not been asked yet: a yes/no
                        // dialog is thrown and the caller resends the request with
                        // PerguntouEmitiuNota filled.
                        if (string.IsNullOrEmpty(pFiltro.PerguntouEmitiuNota))
                        {
                            var mensagem = "Emitir (Imprimir) Nota Fiscal?";

                            BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                            // Caught by this method's own catch, so every referential update made
                            // earlier in this call is rolled back before the prompt reaches the
                            // caller.
                            throw new BeltaroException(strOperacaoConfirmacao, "", beltaroConfirmation: beltaroDialogConfirmation);
                        }

                        // Only "S" turns printing on; any other non-empty answer turns it off.
                        if (pFiltro.PerguntouEmitiuNota == "S")
                        {
                            totalizaNotaComissaoFIResponse.ImprimeNotaFiscal = true;
                        }
                        else
                        {
                            totalizaNotaComissaoFIResponse.ImprimeNotaFiscal = false;
                        }
                    }
                }

                // The four charge checks run only when the note is not being printed. A null
                // ValFrete compares as false and skips the check. If any of the three parts is
                // null, the lifted sum is null and Value throws InvalidOperationException, which
                // is also rolled back.
                if (mStrDadosComplementaresCaption.ValFrete > 0 && !totalizaNotaComissaoFIResponse.ImprimeNotaFiscal)
                {
                    // A positive freight value needs a fiscal code before its split is compared.
                    if (!mStrDadosComplementaresCaption.CfopIcmsFrete.HasValue)
                        throw new BeltaroException("Necessário informar o código fiscal do frete.");

                    decimal toleranciaFrete = 0.0001m;
                    // Example: freight 100.00 split as base 60.00, other 30.00 and exempt 10.00
                    // sums to 100.00 and passes. With an exempt value of 9.99 the sum is 99.99,
                    // CompareValues returns -1, and the error is thrown.
                    decimal totalFrete = (mStrDadosComplementaresCaption.BaseIcmsFrete + mStrDadosComplementaresCaption.ValIcmsOutrosFrete + mStrDadosComplementaresCaption.ValIcmsIsentoFrete).Value;

                    if (CompareValues(totalFrete, mStrDadosComplementaresCaption.ValFrete.Value, toleranciaFrete) != 0)
                        throw new BeltaroException("Base ICMS/Outros/Isento de frete não fecham com o valor do frete.");
                }

                // Same rule as freight, applied to insurance: a positive value needs a fiscal
                // code, and base plus other plus exempt must match it within 0.0001.
                if (mStrDadosComplementaresCaption.ValSeguro > 0 && !totalizaNotaComissaoFIResponse.ImprimeNotaFiscal)
                {
                    if (!mStrDadosComplementaresCaption.CfopIcmsSeguro.HasValue)
                        throw new BeltaroException("Necessário informar o código fiscal do seguro.");

                    decimal toleranciaSeguro = 0.0001m;
                    // Example: insurance 50.00 with base 50.00 and zero other and exempt passes;
                    // base 49.90 leaves a gap of 0.10 and fails.
                    decimal totalSeguro = (mStrDadosComplementaresCaption.BaseIcmsSeguro + mStrDadosComplementaresCaption.ValIcmsOutrosSeguro + mStrDadosComplementaresCaption.ValIcmsIsentoSeguro).Value;

                    if (CompareValues(totalSeguro, mStrDadosComplementaresCaption.ValSeguro.Value, toleranciaSeguro) != 0)
                        throw new BeltaroException("Base ICMS/Outros/Isento de seguro não fecham com o valor do seguro.");
                }

                // Same rule for packaging, using the packaging fiscal code and the three packaging
                // parts.
                if (mStrDadosComplementaresCaption.ValEmbalagem > 0 && !totalizaNotaComissaoFIResponse.ImprimeNotaFiscal)
                {
                    if (!mStrDadosComplementaresCaption.CfopIcmsEmbalagem.HasValue)
                        throw new BeltaroException("Necessário informar o código fiscal da embalagem.");

                    decimal toleranciaEmbalagem = 0.0001m;
                    // Example: packaging 20.00 split as base 0, other 0 and exempt 20.00 passes,
                    // because only the sum of the three is compared.
                    decimal totalEmbalagem = (mStrDadosComplementaresCaption.BaseIcmsEmbalagem + mStrDadosComplementaresCaption.ValIcmsOutrosEmbalagem + mStrDadosComplementaresCaption.ValIcmsIsentoEmbalagem).Value;

                    if (CompareValues(totalEmbalagem, mStrDadosComplementaresCaption.ValEmbalagem.Value, toleranciaEmbalagem) != 0)
                        throw new BeltaroException("Base ICMS/Outros/Isento de embalagem não fecham com o valor da embalagem.");
                }

                // Same rule for financial charges; its fiscal code field is CfopIcmsEncFinanceiro
                // and its value field is ValEncargosFinanceiros.
                if (mStrDadosComplementaresCaption.ValEncargosFinanceiros > 0 && !totalizaNotaComissaoFIResponse.ImprimeNotaFiscal)
                {
                    if (!mStrDadosComplementaresCaption.CfopIcmsEncFinanceiro.HasValue)
                        throw new BeltaroException("Necessário informar o código fiscal do encargo financeiro.");

                    decimal toleranciaEncFinanceiro = 0.0001m;
                    // Example: charges of 12.00 with parts summing to 12.00005 differ by 0.00005,
                    // which is within the tolerance, so they pass.
                    decimal totalEncFinanceiro = (mStrDadosComplementaresCaption.BaseIcmsEncFinanceiro + mStrDadosComplementaresCaption.ValIcmsOutrosEncFinanceiro + mStrDadosComplementaresCaption.ValIcmsIsentoEncFinanceiro).Value;

                    if (CompareValues(totalEncFinanceiro, mStrDadosComplementaresCaption.ValEncargosFinanceiros.Value, toleranciaEncFinanceiro) != 0)
                        throw new BeltaroException("Base ICMS/Outros/Isento de encargo financeiro não fecham com o valor do encargo financeiro.");
                }
            }
            catch
            {
                // Every exception from the try block, confirmation prompts included, undoes this
                // call's writes. The bare throw then passes the same exception on to the caller.
                transaction.Rollback();
                throw;
            }

            // Reached only when no step threw, so the referential updates and any rebuild done
            // through VerificaNF are kept together.
            transaction.Commit();

            return totalizaNotaComissaoFIResponse;
        }

        /// <summary>
        /// Checks the note's own fields and the referential fields it was given. It fills the
        /// caption and colour shown to the user and, depending on the note, updates the referential
        /// value, imports a reversal note, or loads import-document data. The transaction is
        /// optional and is passed to AlteraValorNfReferencial and ImportaNotaAjusteEstorno.
        /// </summary>
        public VerificaNFResponseModel? VerificaNF(VerificaNFRequestModel pFiltro, IDbTransaction? transaction = null)
        {
            // Unlike the call in TotalizaNotaComissaoFI, this check does not receive the client.
            NotaComissaoFIModulo.ValidationParameter(new ValidationParameterRequestModel
            {
                Contador = pFiltro.Contador,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal
            });

            // Checked before any lookup, so a blank series or type fails without touching the
            // database.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                throw new BeltaroException(strSerieNotaFiscal);

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
                throw new BeltaroException(strTipoTransacao);

            // Defaults leave every flag false and every caption unset until a branch below fills
            // them.
            VerificaNFResponseModel verificaNFResponse = new VerificaNFResponseModel();

            // The referential fields come from the request as given; TotalizaNotaComissaoFI passes
            // the values it read from the note details.
            long? wlNfReferencialNota = pFiltro.NfReferencialNota is not null ? pFiltro.NfReferencialNota : null;
            // A null series becomes "", which makes the four-field test below fail.
            string? wlNfReferencialSerie = pFiltro.NfReferencialSerie is not null ? pFiltro.NfReferencialSerie : "";
            // A null referential type becomes the '\0' character.
            char wlNtReferencialTransacao = pFiltro.NfReferencialTransacao is not null ? Convert.ToChar(pFiltro.NfReferencialTransacao) : '\0';
            int? wlNfReferencialContador = pFiltro.NfReferencialContador is not null ? pFiltro.NfReferencialContador : null;

            // Modalidade containing C, P or M allows the import-document lookup for notes with
            // imported products.
            char[] caracteresUtilizados = new char[] { 'C', 'P', 'M' };

            // The rest of the method runs only when the number, series, type and counter all
            // render as non-empty text. A null number or counter renders as "" and takes the else
            // branch, which clears the caption and colour.
            if (!string.IsNullOrEmpty(wlNfReferencialNota.ToString()) &&
                    !string.IsNullOrEmpty(wlNfReferencialSerie.ToString()) &&
                    !string.IsNullOrEmpty(wlNtReferencialTransacao.ToString()) &&
                    !string.IsNullOrEmpty(wlNfReferencialContador.ToString()))
            {
                // Looks up the electronic data of the note being checked, keyed by its own number,
                // series, type and counter, not by the referential fields.
                var dadosNfe = fatMovimentoCapaModulo.ObterDadosNFE(new FatMovimentoCapaBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contador = pFiltro.Contador,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao
                });

                if (dadosNfe is not null)
                {
                    // A note flagged "S" for EL integration either gets its referential value
                    // updated after the user has confirmed, or raises the grain-note prompt.
                    if (dadosNfe.NfIntegracaoEl.ToString() == "S")
                    {
                        // "S" means the user already confirmed the grain-note prompt on an earlier
                        // round trip.
                        if (pFiltro.RespostaNotaGraos.ToString() == "S")
                        {
                            fatMovimentoCapaModulo.AlteraValorNfReferencial(new FatMovimentoCapaBaseModel
                            {
                                Empresa = pFiltro.Empresa,
                                Revenda = pFiltro.Revenda,
                                Contador = pFiltro.Contador,
                                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                TipoTransacao = pFiltro.TipoTransacao
                            }, transaction);
                        }
                        else
                        {
                            var mensagem = "Nota de Grãos: Devolução deve ser feita pelo parceiro EL.";

                            BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                            // From TotalizaNotaComissaoFI this rolls back the outer transaction. A
                            // direct call without a transaction has nothing to roll back here.
                            throw new BeltaroException(strOperacaoConfirmacao, "", beltaroConfirmation: beltaroDialogConfirmation);
                        }
                    }
                    else
                    {
                        // A note found without EL integration is reported as found and exposes its
                        // access key and operation for the caller.
                        verificaNFResponse.LblLogNFComplementarCaption = "Nota Fiscal Encontrada";
                        // Color.ToString gives "Color [Blue]" for a named colour, so the stored
                        // text is "color [blue]".
                        verificaNFResponse.LblLogNFComplementarFontColor = System.Drawing.Color.Blue.ToString().ToLower();

                        verificaNFResponse.BPvNFComplementar = true;
                        verificaNFResponse.NfeChaveAcesso = dadosNfe.NfeChaveAcesso;
                        verificaNFResponse.FatOperacaoOriginal = dadosNfe.FatOperacao;

                        // For a reversal adjustment the note's data are imported only after the
                        // user answers "S" to the import question; otherwise the question is
                        // thrown.
                        if (pFiltro.ChkAjusteEstorno.ToString() == "S")
                        {
                            if (pFiltro.RespostaImportarNota.ToString() == "S")
                            {
                                // Receives this method's transaction, so when called from
                                // TotalizaNotaComissaoFI the header rewrite and item copies commit
                                // or roll back with the rest of that call.
                                verificaNFResponse.ImportaNotaAjusteEstorno = ImportaNotaAjusteEstorno(new ImportaNotaAjusteEstornoRequestModel
                                {
                                    Empresa = pFiltro.Empresa,
                                    Revenda = pFiltro.Revenda,
                                    Contador = pFiltro.Contador,
                                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                                    TipoTransacao = pFiltro.TipoTransacao,
                                    Contato = pFiltro.Contato,
                                    Usuario = pFiltro.Usuario,
                                    ChkAjusteEstorno = pFiltro.ChkAjusteEstorno,
                                    Configuracao = pFiltro.Configuracao
                                }, transaction);
                            }
                            else
                            {
                                var beltaroMensagemConfirmacao = "Importar os dados desta nota?";

                                BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(beltaroMensagemConfirmacao);

                                throw new BeltaroException(strOperacaoConfirmacao, "", beltaroConfirmation: beltaroDialogConfirmation);
                            }
                        }
                        else if (caracteresUtilizados.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString())))
                        {
                            // Import-document data are loaded only when the found note is flagged
                            // as carrying an imported product.
                            if (dadosNfe.NotaProdutoImportado.ToString() == "S")
                            {
                                // The casts depend on the four-field check above, which passes
                                // only when both the referential number and the counter have
                                // values.
                                verificaNFResponse.DadosDocImport = ObterDadosDocImport(
                                    new ObterDadosDocImportRequestModel
                                    {
                                        Empresa = pFiltro.Empresa,
                                        Revenda = pFiltro.Revenda,
                                        NfReferencialContador = (int)pFiltro.NfReferencialContador,
                                        NfReferencialNota = (long)pFiltro.NfReferencialNota,
                                        NfReferencialSerie = pFiltro.NfReferencialSerie,
                                        NfReferencialTransacao = pFiltro.NfReferencialTransacao,
                                    });
                                verificaNFResponse.BPvNotaProdImportado = true;
                            }
                        }
                    }
                }
                else
                {
                    // With Color.ToString the stored text is "color [red]".
                    verificaNFResponse.LblLogNFComplementarCaption = "Nota Fiscal não Encontrada";
                    verificaNFResponse.LblLogNFComplementarFontColor = System.Drawing.Color.Red.ToString().ToLower();
                }
            }
            else
            {
                // Incomplete referential data clear the caption and colour instead of reporting
                // not found.
                verificaNFResponse.LblLogNFComplementarCaption = "";
                verificaNFResponse.LblLogNFComplementarFontColor = "";
            }

            return verificaNFResponse;
        }

        /// <summary>
        /// Rebuilds the note as a reversal adjustment. It re-reads the note's details, stops with a
        /// prompt if the note is already reversed, then overwrites header fields from the source
        /// note. Finally it deletes the note's items and recreates them from the items of the note
        /// named in the details' referential fields. Writes receive the given transaction.
        /// </summary>
        private ImportaNotaAjusteEstornoResponseModel? ImportaNotaAjusteEstorno(ImportaNotaAjusteEstornoRequestModel pFiltro, IDbTransaction? transaction = null)
        {
            // Compared with the source note's Valdesconto: exactly 1 sets RadioTipoDesconto, and
            // any other value clears it.
            const int GEDAtivo = 1;

            ImportaNotaAjusteEstornoResponseModel importaNotaAjusteEstornoResponse = new ImportaNotaAjusteEstornoResponseModel();

            // This details object is edited field by field below and written back as the new
            // header, so any field not assigned keeps the value read here.
            var dadosComplementaresGet = notaComissaoFIModulo.DetalheNotasFiscaisComissaoFI(new DetalheNotasFiscaisComissaoFIRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contador = pFiltro.Contador,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao
            });

            // A record found here is treated as proof that the note was already reversed, as the
            // prompt text states.
            var dbNotaImportada = fatMovimentoCapaModulo.ObterImportaNotaAjusteEstorno(new FatMovimentoCapaBaseModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao,
                Contador = pFiltro.Contador
            });


            if (dbNotaImportada is not null)
            {
                // This method is reached only under ChkAjusteEstorno "S", and no answer field is
                // read here, so a found record always ends the import with this prompt.
                if (pFiltro.ChkAjusteEstorno.ToString() == "S")
                {
                    string mensagem = string.Format("Atenção! Nota Fiscal informada já foi estornada no SEFAZ pela N.F. nro.: [{0}] de Série: [{1}] Tipo de Transação: [{2}] do Dia: [{3}] !",
                        dbNotaImportada.NumeroNotaFiscal, dbNotaImportada.SerieNotaFiscal, dbNotaImportada.TipoTransacao, dbNotaImportada.DtaEntradaSaida);

                    BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                    throw new BeltaroException(strOperacaoConfirmacao, "", beltaroConfirmation: beltaroDialogConfirmation);
                }
            }

            // Set before the source note is read, so the flag is true even when no source note is
            // found and nothing is written.
            importaNotaAjusteEstornoResponse.BPvNotaImportada = true;

            // Source record whose values are copied into the header below.
            var dbNotaFiscal = fatMovimentoCapaModulo.ObterNotaImporta(new FatMovimentoCapaBaseModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao,
                Contador = pFiltro.Contador
            });

            // Dealer UF, compared with the client's UF for the tax copy and passed to RetornaCFO
            // for every item.
            string wUFRevenda = GeralModulos.GerRevendaModulo.GetUF(pFiltro.Empresa, pFiltro.Revenda);

            // Without a source note the method returns with only BPvNotaImportada set; nothing is
            // written.
            if (dbNotaFiscal is not null)
            {
                if (dbNotaFiscal.Valdesconto == GEDAtivo)
                {
                    importaNotaAjusteEstornoResponse.RadioTipoDesconto = true;
                }
                else
                {
                    importaNotaAjusteEstornoResponse.RadioTipoDesconto = false;
                }

                // Client UF; when it differs from the dealer's UF the tax fields are zeroed rather
                // than copied.
                string UFClienteRemetente = MelveLin.Geral.FuncoesGerais.RetornaUFCLiente(pFiltro.Empresa, pFiltro.Revenda, dbNotaFiscal.Cliente);
                int wFonte = dbNotaFiscal.Departamento;
                int wClifor = dbNotaFiscal.Cliente;
                string wTransacao = pFiltro.TipoTransacao;

                // A request without a contact gets a new one, created from the dealer's contact
                // parameters. The Contato assigned here on the request object is also written into
                // the header below.
                if (pFiltro.Contato == 0)
                {
                    var parametrosNovoContato = pecParametroModulo.GetParametrosNovoContato(pFiltro.Empresa, pFiltro.Revenda);

                    // Missing contact parameters are passed as 0 for type, subtype and form. The
                    // source note's department is passed where the contact's source is expected.
                    pFiltro.Contato = cacContatoModulo.NovoContato("F",
                                    "DIGITACAO NF ENTRADA", "P", "E",
                                    wFonte,
                                    parametrosNovoContato?.TipoContato is null ? 0 : (long)parametrosNovoContato.TipoContato,
                                    parametrosNovoContato?.SubtipoContato is null ? 0 : (long)parametrosNovoContato?.SubtipoContato,
                                    pFiltro.Usuario,
                                    pFiltro.Usuario,
                                    wClifor,
                                    parametrosNovoContato?.FormaContato is null ? 0 : (int)parametrosNovoContato?.FormaContato,
                                    parametrosNovoContato?.OrigemTrafego,
                                    pFiltro.Empresa,
                                    pFiltro.Revenda,
                                    0);

                    if (!pFiltro.Configuracao.ImprimeNota && pFiltro.NumeroNotaFiscal > 0 && string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
                    {
                        dadosComplementaresGet.NumeroNotaFiscal = dbNotaFiscal.NumeroNotaFiscal;
                        dadosComplementaresGet.SerieNotaFiscal = dbNotaFiscal.SerieNotaFiscal;
                    }
                }

                // Local server time becomes the entry/exit date of the rebuilt note.
                dadosComplementaresGet.DtaEntradaSaida = DateTime.Now;

                // Vai ao DataModule e descobre o tipo de transa‡Æo
                var wrTransacao = fatTipoTransacao.GetTipoTransacao();

                // Subtype "T" keeps the source note's document date and merchandise total; any
                // other subtype, or a null lookup, uses the current time and a zero total.
                if (wrTransacao?.SubtipoTransacao.ToString() == "T")
                {
                    dadosComplementaresGet.DtaDocumento = dbNotaFiscal.DtaDocumento;
                    dadosComplementaresGet.TotMercadoria = dbNotaFiscal.TotMercadoria;
                }
                else
                {
                    dadosComplementaresGet.DtaDocumento = DateTime.Now;
                    dadosComplementaresGet.TotMercadoria = 0;
                }

                dadosComplementaresGet.Modalidade = dbNotaFiscal.Modalidade;
                // Marks the rebuilt header as an adjustment reversal. TotalizaNotaComissaoFI
                // checks this flag and skips its referential update on later calls for the same
                // note.
                dadosComplementaresGet.Status = 'A';
                dadosComplementaresGet.NfAjusteEstorno = 'S';
                dadosComplementaresGet.ViaTransporte = dbNotaFiscal.ViaTransporte;

                // Only for returns is the source note's operation kept as the original operation.
                if (pFiltro.Configuracao.Devolucao)
                    dadosComplementaresGet.FatoperacaoOriginal = dbNotaFiscal.Fatoperacao;

                dadosComplementaresGet.Cliente = wClifor;
                dadosComplementaresGet.Departamento = dbNotaFiscal.Departamento;

                // A zero or negative source Fonte leaves the value read from the note details in
                // place.
                if (dbNotaFiscal.Fonte > 0)
                {
                    dadosComplementaresGet.Fonte = dbNotaFiscal.Fonte;
                }

                dadosComplementaresGet.Contato = pFiltro.Contato;

                // These totals start from zero on the rebuilt header.
                dadosComplementaresGet.TotCustoMedio = 0;
                dadosComplementaresGet.TotNotaFiscal = 0;
                dadosComplementaresGet.Valdesconto = dbNotaFiscal.Valdesconto;
                dadosComplementaresGet.TotCustoReposicao = 0;

                // The access key is copied for every subtype except "D"; a null lookup also copies
                // it.
                if (wrTransacao?.SubtipoTransacao.ToString() != "D")
                {
                    dadosComplementaresGet.NfeChaveAcesso = dbNotaFiscal.NfeChaveAcesso;
                }

                // Tax and charge values are copied only when the subtype is not "T" and the client
                // and dealer share a UF. Example: subtype "S" with both in the same UF copies
                // them; subtype "T", or different UFs, zeroes all nineteen fields.
                if (wrTransacao?.SubtipoTransacao.ToString() != "T" && UFClienteRemetente == wUFRevenda)
                {
                    dadosComplementaresGet.ValBaseIpi = dbNotaFiscal.ValBaseIpi;
                    dadosComplementaresGet.TotIpi = dbNotaFiscal.TotIpi;
                    dadosComplementaresGet.ValBaseIcms = dbNotaFiscal.ValBaseIcms;
                    dadosComplementaresGet.ValIcms = dbNotaFiscal.ValIcms;
                    dadosComplementaresGet.ValIsento = dbNotaFiscal.ValIsento;
                    dadosComplementaresGet.ValOutrosIcms = dbNotaFiscal.ValOutrosIcms;
                    dadosComplementaresGet.ValdescontoMo = dbNotaFiscal.ValdescontoMo;
                    dadosComplementaresGet.ValBaseIss = dbNotaFiscal.ValBaseIss;
                    dadosComplementaresGet.ValIss = dbNotaFiscal.ValIss;
                    dadosComplementaresGet.ValFrete = dbNotaFiscal.ValFrete;
                    dadosComplementaresGet.ValSeguro = dbNotaFiscal.ValSeguro;
                    dadosComplementaresGet.ValFretePf = dbNotaFiscal.ValFretePf;
                    dadosComplementaresGet.ValIcmsFretePf = dbNotaFiscal.ValIcmsFretePf;
                    dadosComplementaresGet.ValBaseIcmRetido = dbNotaFiscal.ValBaseIcmRetido;
                    dadosComplementaresGet.ValIcmsRetido = dbNotaFiscal.ValIcmsRetido;
                    dadosComplementaresGet.Fatura = dbNotaFiscal.Fatura;
                    dadosComplementaresGet.ValIcmsOperPropria = dbNotaFiscal.ValIcmsOperPropria;
                    dadosComplementaresGet.TotCustoMedioSemIcmsret = dbNotaFiscal.TotCustoMedioSemIcmsret;
                    dadosComplementaresGet.DiferencaIcmsReduzido = dbNotaFiscal.DiferencaIcmsReduzido;
                }
                else
                {
                    dadosComplementaresGet.ValBaseIpi = 0;
                    dadosComplementaresGet.TotIpi = 0;
                    dadosComplementaresGet.ValBaseIcms = 0;
                    dadosComplementaresGet.ValIcms = 0;
                    dadosComplementaresGet.ValIsento = 0;
                    dadosComplementaresGet.ValOutrosIcms = 0;
                    dadosComplementaresGet.ValdescontoMo = 0;
                    dadosComplementaresGet.ValBaseIss = 0;
                    dadosComplementaresGet.ValIss = 0;
                    dadosComplementaresGet.ValFrete = 0;
                    dadosComplementaresGet.ValSeguro = 0;
                    dadosComplementaresGet.ValFretePf = 0;
                    dadosComplementaresGet.ValIcmsFretePf = 0;
                    dadosComplementaresGet.ValBaseIcmRetido = 0;
                    dadosComplementaresGet.ValIcmsRetido = 0;
                    dadosComplementaresGet.Fatura = 0;
                    dadosComplementaresGet.ValIcmsOperPropria = 0;
                    dadosComplementaresGet.TotCustoMedioSemIcmsret = 0;
                    dadosComplementaresGet.DiferencaIcmsReduzido = 0;
                }

                // The split fields of freight, insurance, packaging and financial charges are
                // reset in every case, while the summing and coupon fields further down are copied
                // from the source note.
                dadosComplementaresGet.ValIcmsFrete = 0;
                dadosComplementaresGet.ValIcmsSeguro = 0;
                dadosComplementaresGet.ValIcmsEmbalagem = 0;
                dadosComplementaresGet.ValIcmsEncFinanceiro = 0;
                dadosComplementaresGet.BaseIcmsFrete = 0;
                dadosComplementaresGet.AliqIcmsFrete = 0;
                dadosComplementaresGet.ValIcmsOutrosFrete = 0;
                dadosComplementaresGet.ValIcmsIsentoFrete = 0;
                dadosComplementaresGet.BaseIcmsSeguro = 0;
                dadosComplementaresGet.AliqIcmsSeguro = 0;
                dadosComplementaresGet.ValIcmsOutrosSeguro = 0;
                dadosComplementaresGet.ValIcmsIsentoSeguro = 0;
                dadosComplementaresGet.BaseIcmsEmbalagem = 0;
                dadosComplementaresGet.AliqIcmsEmbalagem = 0;
                dadosComplementaresGet.ValIcmsOutrosEmbalagem = 0;
                dadosComplementaresGet.ValIcmsIsentoEmbalagem = 0;
                dadosComplementaresGet.BaseIcmsEncFinanceiro = 0;
                dadosComplementaresGet.AliqIcmsEncFinanceiro = 0;
                dadosComplementaresGet.ValIcmsOutrosEncFinanceiro = 0;
                dadosComplementaresGet.ValIcmsIsentoEncFinanceiro = 0;
                dadosComplementaresGet.ValIssRetido = 0;
                dadosComplementaresGet.SomaIcmsRetido = dbNotaFiscal.SomaIcmsRetido;
                dadosComplementaresGet.ValBasePisSubtributa = 0;
                dadosComplementaresGet.ValPisSubstTributaria = 0;
                dadosComplementaresGet.ValBaseCofinsSubtributa = 0;
                dadosComplementaresGet.ValCofinsSubstTributa = 0;
                dadosComplementaresGet.SomaPisCofins = dbNotaFiscal.SomaPisCofins;
                dadosComplementaresGet.NotaReferenteCupom = dbNotaFiscal.NotaReferenteCupom;
                dadosComplementaresGet.NumeroCupom = dbNotaFiscal.NumeroCupom;
                dadosComplementaresGet.ValCupom = dbNotaFiscal.ValCupom;
                dadosComplementaresGet.ValEncargosFinanceiros = 0;
                dadosComplementaresGet.ValImpostoRenda = 0;
                dadosComplementaresGet.BaseInss = 0;
                dadosComplementaresGet.ValInssRetido = 0;
                dadosComplementaresGet.ValMoeda1 = 0;
                dadosComplementaresGet.ValMoeda2 = 0;
                dadosComplementaresGet.ValMoeda3 = 0;
                dadosComplementaresGet.TotQuantidades = 0;
                dadosComplementaresGet.CalcularIpi = dbNotaFiscal.CalcularIpi;
                dadosComplementaresGet.SomaIpiBaseIcms = dbNotaFiscal.SomaIpiBaseIcms;
                dadosComplementaresGet.SomaIcmretCusto = dbNotaFiscal.SomaIcmretCusto;
                dadosComplementaresGet.BaseIcmsAuxOutros = dbNotaFiscal.BaseIcmsAuxOutros;
                dadosComplementaresGet.ValorIcmsAuxOutros = dbNotaFiscal.ValorIcmsAuxOutros;

                if (!string.IsNullOrWhiteSpace(dbNotaFiscal.EmpresaOrigem.ToString()))
                {
                    dadosComplementaresGet.EmpresaOrigem = 0;
                }
                if (!string.IsNullOrWhiteSpace(dbNotaFiscal.RevendaOrigem.ToString()))
                {
                    dadosComplementaresGet.RevendaOrigem = 0;
                }

                // Writes the edited details over the current header, keyed by the request's note,
                // inside the given transaction.
                fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(dadosComplementaresGet, new FatMovimentoCapaBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao,
                    Contador = pFiltro.Contador
                }, transaction, false);

                // The note's current items are removed before the copies are created, so the note
                // ends up with only the items read from the referenced note.
                fatMovimentoDescLivreModulo.DeletaRegistroFatMovimentoDescLivre(new DeletaRegistroFatMovimentoDescLivreRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao,
                    Contador = pFiltro.Contador
                }, transaction);

                // Reads the referenced note's items through the referential fields held in the
                // details. A missing number or counter is looked up as 0. This read does not
                // receive the transaction.
                var dadosItens = fatMovimentoDescLivreModulo.ObterListaItensNaNotaFiscal(new FatMovimentoDescLivreBaseModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = dadosComplementaresGet.NfReferencialNota.HasValue == false ? 0 : (long)dadosComplementaresGet.NfReferencialNota,
                    SerieNotaFiscal = dadosComplementaresGet.NfReferencialSerie,
                    TipoTransacao = dadosComplementaresGet.NfReferencialTransacao,
                    Contador = dadosComplementaresGet.NfReferencialContador.HasValue == false ? 0 : (int)dadosComplementaresGet.NfReferencialContador
                });

                // A null or empty item list leaves the note with its items deleted and none
                // recreated.
                if (dadosItens is not null && dadosItens.Count > 0)
                {
                    foreach (var itemNfSaidaFPRecord in dadosItens)
                    {
                        // The item's own tax code is used for the fiscal-code lookup unless
                        // UtilizaNovaRefCTCFOP returns false, in which case the contributor-return
                        // code is used. Either way, the stored CodigoTributacao is the
                        // contributor-return code.
                        var wlCodfiscalTributacao = itemNfSaidaFPRecord.CodigoTributacao;
                        var wlCodTributacaoRetContribuinte = FuncoesGerais.RetornaCodTributacao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.TipoTransacao, itemNfSaidaFPRecord.CodigoTributacao, wClifor);

                        if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                        {
                            wlCodfiscalTributacao = wlCodTributacaoRetContribuinte;
                        }

                        // Resolves the operation fiscal code from the dealer UF, the request's
                        // transaction type, the source client and the chosen tax code.
                        var wCodigoFiscal = GeralModulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(pFiltro.Empresa,
                            pFiltro.Revenda,
                            wUFRevenda,
                            wTransacao,
                            wClifor,
                            wlCodfiscalTributacao,
                            "P",
                            "",
                            null);

                        // A -1 result stops the import. Inside TotalizaNotaComissaoFI, its catch
                        // rolls back the header rewrite and item deletion already made in this
                        // call.
                        if (wCodigoFiscal == -1)
                            throw new BeltaroException($"[Erro 2109] Erro em RetornaCFO para o item [{itemNfSaidaFPRecord.Ordem}].");


                        // Each copied item is stored under the rebuilt note's keys with the source
                        // item's Ordem, marked Calculado 'N', with own-operation ICMS reset to 0.
                        // A blank TipoItem is stored as null, and any CalcularPisstCofinsstCsll
                        // value other than 'S' or 'N', null included, becomes 'N'; for example 'X'
                        // is stored as 'N'.
                        fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(
                                new FatMovimentoDescLivreModel
                                {
                                    Empresa = dadosComplementaresGet.Empresa,
                                    Revenda = dadosComplementaresGet.Revenda,
                                    NumeroNotaFiscal = dadosComplementaresGet.NumeroNotaFiscal,
                                    SerieNotaFiscal = dadosComplementaresGet.SerieNotaFiscal,
                                    TipoTransacao = dadosComplementaresGet.TipoTransacao,
                                    Contador = dadosComplementaresGet.Contador,
                                    Ordem = itemNfSaidaFPRecord.Ordem,
                                    Quantidade = itemNfSaidaFPRecord.Quantidade,
                                    ValTotalNotaItem = itemNfSaidaFPRecord.ValTotalNotaItem,
                                    CodfiscalOperacao = wCodigoFiscal,
                                    CodigoItem = itemNfSaidaFPRecord.CodigoItem,
                                    Calculado = 'N',
                                    Tipo = itemNfSaidaFPRecord.Tipo,
                                    TipoItem = string.IsNullOrWhiteSpace(itemNfSaidaFPRecord.TipoItem.ToString()) ? null : itemNfSaidaFPRecord.TipoItem,

                                    Descricao = itemNfSaidaFPRecord.Descricao,
                                    IncideIrrf = itemNfSaidaFPRecord.IncideIrrf,
                                    ValDesconto = itemNfSaidaFPRecord.ValDesconto,
                                    PerDesconto = itemNfSaidaFPRecord.PerDesconto,

                                    ValFrete = itemNfSaidaFPRecord.ValFrete,
                                    ValSeguro = itemNfSaidaFPRecord.ValSeguro,
                                    ValFretePf = itemNfSaidaFPRecord.ValFretePf,
                                    ValIsento = itemNfSaidaFPRecord.ValIsento,
                                    ValOutros = itemNfSaidaFPRecord.ValOutros,

                                    BaseIcms = itemNfSaidaFPRecord.BaseIcms,
                                    AliquotaIcms = itemNfSaidaFPRecord.AliquotaIcms,
                                    ValIcms = itemNfSaidaFPRecord.ValIcms,

                                    ValBaseIcmRetido = itemNfSaidaFPRecord.ValBaseIcmRetido,
                                    ValIcmsRetido = itemNfSaidaFPRecord.ValIcmsRetido,

                                    ValBaseIpi = itemNfSaidaFPRecord.ValBaseIpi,
                                    ValIpi = itemNfSaidaFPRecord.ValIpi,

                                    BaseInss = itemNfSaidaFPRecord.BaseInss,

                                    ValDescontoIrrf = itemNfSaidaFPRecord.ValDescontoIrrf,

                                    AliquotaIssqn = itemNfSaidaFPRecord.AliquotaIssqn,
                                    BaseIssqn = itemNfSaidaFPRecord.BaseIssqn,
                                    ValIssqn = itemNfSaidaFPRecord.ValIssqn,
                                    ValCsll = itemNfSaidaFPRecord.ValCsll,

                                    ValPisSubtributaria = itemNfSaidaFPRecord.ValPisSubtributaria,
                                    ValCofinsSubtributaria = itemNfSaidaFPRecord.ValCofinsSubtributaria,
                                    ValBasePcc = itemNfSaidaFPRecord.ValBasePcc,

                                    ValIssRetido = itemNfSaidaFPRecord.ValIssRetido,
                                    Categoria = itemNfSaidaFPRecord.Categoria,

                                    ValEmbalagem = itemNfSaidaFPRecord.ValEmbalagem,
                                    CodMunicipalServico = itemNfSaidaFPRecord.CodMunicipalServico,
                                    ValEncargosFinanceiros = itemNfSaidaFPRecord.ValEncargosFinanceiros,
                                    NroOsNfesv = itemNfSaidaFPRecord.NroOsNfesv,
                                    ChassiOsNfesv = itemNfSaidaFPRecord.ChassiOsNfesv,
                                    BasePis = itemNfSaidaFPRecord.BasePis,
                                    PosicaoFiscal = itemNfSaidaFPRecord.PosicaoFiscal,
                                    BaseCofins = itemNfSaidaFPRecord.BaseCofins,
                                    SecaoOficina = itemNfSaidaFPRecord.SecaoOficina,
                                    ValPis = itemNfSaidaFPRecord.ValPis,
                                    ValCofins = itemNfSaidaFPRecord.ValCofins,

                                    BaseIcmsAuxOutros = itemNfSaidaFPRecord.BaseIcmsAuxOutros,
                                    ValorIcmsAuxOutros = itemNfSaidaFPRecord.ValorIcmsAuxOutros,
                                    AliqIcmsAuxOutros = itemNfSaidaFPRecord.AliqIcmsAuxOutros,

                                    CodigoTributacao = wlCodTributacaoRetContribuinte,
                                    ValIcmsOperPropria = 0,
                                    DiferencaIcmsReduzido = itemNfSaidaFPRecord.DiferencaIcmsReduzido,

                                    BaseIcmsFsee = itemNfSaidaFPRecord.BaseIcmsFsee,
                                    ValIsentoFsee = itemNfSaidaFPRecord.ValIsentoFsee,
                                    ValOutrosFsee = itemNfSaidaFPRecord.ValOutrosFsee,
                                    DiferIcmsReduzFsee = itemNfSaidaFPRecord.DiferIcmsReduzFsee,
                                    ValIcmsFreteSeguro = itemNfSaidaFPRecord.ValIcmsFreteSeguro,

                                    BcOperPropria = itemNfSaidaFPRecord.BcOperPropria,
                                    PctBaseInss = itemNfSaidaFPRecord.PctBaseInss,
                                    CalcularPisstCofinsstCsll = (itemNfSaidaFPRecord.CalcularPisstCofinsstCsll == null) || (itemNfSaidaFPRecord.CalcularPisstCofinsstCsll.ToString() != "S" && itemNfSaidaFPRecord.CalcularPisstCofinsstCsll.ToString() != "N") ? 'N' : itemNfSaidaFPRecord.CalcularPisstCofinsstCsll,

                                    PrefCodMunicipal = itemNfSaidaFPRecord.PrefCodMunicipal,
                                    DesPrefCodMunicipal = itemNfSaidaFPRecord.DesPrefCodMunicipal,
                                    UnidadeMedida = itemNfSaidaFPRecord.UnidadeMedida,
                                    CodigoCnae = itemNfSaidaFPRecord.CodigoCnae,
                                    DesCodigoCnae = itemNfSaidaFPRecord.DesCodigoCnae,
                                    OrigemItem = itemNfSaidaFPRecord.OrigemItem,
                                    NfeLocalDesembaraco = itemNfSaidaFPRecord.NfeLocalDesembaraco,
                                    NfeUfDesembaraco = itemNfSaidaFPRecord.NfeUfDesembaraco,
                                    NfeNumeroDi = itemNfSaidaFPRecord.NfeNumeroDi,
                                    NfeCodExportador = itemNfSaidaFPRecord.NfeCodExportador,
                                    NfeCoditemFabricante = itemNfSaidaFPRecord.NfeCoditemFabricante,
                                    NfeNumeroAdicao = itemNfSaidaFPRecord.NfeNumeroAdicao,
                                    NfeSeqAdicao = itemNfSaidaFPRecord.NfeSeqAdicao,
                                    NfeDataDi = itemNfSaidaFPRecord.NfeDataDi,
                                    NfeDataDesembaraco = itemNfSaidaFPRecord.NfeDataDesembaraco,
                                    NfeValDescAdicao = itemNfSaidaFPRecord.NfeValDescAdicao,
                                    CodProdutoAnp = itemNfSaidaFPRecord.CodProdutoAnp,

                                    AliquotaDiferencaIcms = itemNfSaidaFPRecord.AliquotaDiferencaIcms,
                                    ValBaseIssqnRetido = itemNfSaidaFPRecord.ValBaseIssqnRetido,
                                    ValDeducao = itemNfSaidaFPRecord.ValDeducao

                                }, transaction);
                    }
                }
            }

            // Returns the response even when no source note was found, with only BPvNotaImportada
            // set.
            return importaNotaAjusteEstornoResponse;
        }

        /// <summary>
        /// True when any character of input appears in caracteresDesejados. The call sites pass one
        /// letter as input and Modalidade as the second argument, so it tests whether Modalidade
        /// contains that letter. An empty input returns false.
        /// </summary>
        private static bool ContemCaracteres(string input, string caracteresDesejados)
        {
            return input.Any(c => caracteresDesejados.Contains(c));
        }

        /// <summary>
        /// True at the first item whose fiscal code is flagged "S" for return/devolution. Items are
        /// read only for subtype "S"; any other subtype returns false without reading. An item with
        /// a null CodfiscalOperacao makes Value throw.
        /// </summary>
        private bool VerificaCFOPRetornoDevolucao(TotalizaNotaComissaoFIRequestModel pFiltro, FatTipoTransacaoModel dtsTipoTransacao)
        {
            bool wAchou = false;

            if (dtsTipoTransacao.SubtipoTransacao.ToString() == "S")
            {
                var dsItem = fatMovimentoDescLivreModulo.ObterListaItensNaNotaFiscal(new FatMovimentoDescLivreBaseModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao,
                    Contador = pFiltro.Contador
                });

                foreach (var itemNfSaidaFPRecord in dsItem)
                {
                    if (fatCodfiscalOperacaoModulo.BuscaRetornoDevolucao(pFiltro.Empresa, pFiltro.Revenda, itemNfSaidaFPRecord.CodfiscalOperacao.Value).ToString() == "S")
                    {
                        wAchou = true;

                        break;
                    }
                }
            }

            return wAchou;
        }

        /// <summary>
        /// Passes the request straight to the module, so a null result there reaches the caller as
        /// null.
        /// </summary>
        private ObterDadosDocImportResponseModel? ObterDadosDocImport(ObterDadosDocImportRequestModel pFiltro)
        {
            return notaComissaoFIModulo.ObterDadosDocImport(pFiltro);
        }

        /// <summary>
        /// Three-way comparison that treats differences up to tolerance as equal. Example with
        /// tolerance 0.0001: a = 100.00005 and b = 100 gives 0; a = 99.99 and b = 100 gives -1; a =
        /// 100.01 and b = 100 gives 1. The charge checks need only the zero case.
        /// </summary>
        private static int CompareValues(decimal a, decimal b, decimal tolerance)
        {
            decimal difference = a - b;

            if (Math.Abs(difference) <= tolerance)
            {
                return 0; // Equal within tolerance
            }
            else if (difference < 0)
            {
                return -1; // a is less than b
            }
            else
            {
                return 1; // a is greater than b
            }
        }

    }
}
