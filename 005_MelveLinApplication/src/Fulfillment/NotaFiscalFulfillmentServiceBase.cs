/*
 * Turns a Base64-encoded NF-e XML from a fulfillment flow into billing records, using shared
 * helpers that a subclass's ImportarNota combines into one import. Every database step goes
 * through the single FatImportarNotaFiscal instance built in the constructor. That instance also
 * keeps the resale context that CarregarParametrosNotaFiscal selects, so that call comes before
 * the steps that need parameters. The PecParametroModel it returns, the client from
 * RegistrarClienteDeNFe and the header from CriarRegistroCapaDeNFe are then passed into the item,
 * free-description, finance and XML steps. The write steps take an optional transaction and
 * forward it unchanged, and failures mostly surface as status-500 BeltaroExceptions, many with a
 * bracketed error code in the message.
 */
using MelveLin.Application.NotaFiscal;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Financeiro.Responses;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace MelveLin.Application.Fulfillment
{
    /// <summary>
    /// Shared steps for importing fulfillment NF-e documents. Subclasses decide the order and the
    /// note type in ImportarNota. Most helpers here signal failure by throwing a BeltaroException
    /// with status 500, not by returning false.
    /// </summary>
    public abstract class NotaFiscalFulfillmentServiceBase : BaseModulo
    {
        /// <summary>
        /// Public and settable, so a caller can replace the import module after construction. Every
        /// helper reads this property at call time, so a replacement takes effect for all later
        /// steps.
        /// </summary>
        public FatImportarNotaFiscal moduloImportaNotaFiscal { get; set; }
        /// <summary>
        /// Only subclasses assign it; this class only reads it. CriarRegistroCapaDeNFe calls
        /// Replace on it, so it has to be non-null before that step. RegistrarClienteDeNFe appends
        /// it to its error message.
        /// </summary>
        protected String DescricaoContato { get; set; }
        /// <summary>
        /// Receives the note-type change message written by LogarAlteracaoTipoNota. No other member
        /// here writes to it.
        /// </summary>
        protected FulfillGerLogModulo logFulfillmentModulo { get; set; }

        /// <summary>
        /// The import module is built on the DbContext that the base constructor has already
        /// assigned, so the service and the module share that context.
        /// </summary>
        protected NotaFiscalFulfillmentServiceBase(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            moduloImportaNotaFiscal = new FatImportarNotaFiscal(DbContext);
            logFulfillmentModulo = new FulfillGerLogModulo();
        }

        public void LogarAlteracaoTipoNota(string tipoNotaFiscalMeli, string tipoNotaFiscalBeltaro)
        {
            // The check is a case-insensitive substring test, so a Beltaro type that merely
            // contains the marketplace type counts as unchanged and is not logged. Both arguments
            // must be non-null.
            if (!tipoNotaFiscalBeltaro.ToLower().Contains(tipoNotaFiscalMeli.ToLower()))
            {
                logFulfillmentModulo.GravarLogSucesso(
                    "Tipo de Nota alterado de: " + tipoNotaFiscalMeli.ToUpper() + " para: " + tipoNotaFiscalBeltaro.ToUpper()
                );
            }
        }

        /// <summary>
        /// Each subclass supplies the whole import flow and the note type. CarregarNotaFiscal
        /// decodes its argument as Base64 before parsing, so any xmlContent handed to it must be
        /// Base64 text, not raw XML.
        /// </summary>
        public abstract FulfillmentRespostaApi ImportarNota(
            string xmlContent, string TipoNota
        );

        protected TNfeProc CarregarNotaFiscal(string xmlContent)
        {
            try
            {
                // The work happens in two stages: the Base64 text is decoded to an XML string,
                // then that string is deserialized into the TNfeProc tree. A failure in either
                // stage lands in the catch below.
                return ManipularXml.DeserializarXml<TNfeProc>(
                    ManipularXml.DecodificarBase64ParaString(
                        xmlContent
                    )
                );
            }
            catch (Exception ex)
            {
                // Decoding and parse errors of any kind come back as a BeltaroException with
                // status 500. The original message is kept, but the inner exception is not.
                throw new BeltaroException(
                    ex.Message,
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }
        }

        /// <summary>
        /// A thin pass-through. Unlike the cancellation check below, it returns the module's answer
        /// instead of throwing, so the caller decides what an already imported key means.
        /// </summary>
        protected bool VerificarExistenciaNFe(string nfeChave)
        {
            return moduloImportaNotaFiscal.VerificarNotaImportada(nfeChave);
        }

        /// <summary>
        /// Never returns true. A cancelled key raises an exception and any other key yields false,
        /// so a normal return means the key was not found cancelled.
        /// </summary>
        protected bool VerificarNotaCancelada(string nfeChave)
        {
            if (moduloImportaNotaFiscal.NotaFoiCancelada(nfeChave))
            {
                throw new BeltaroException(
                    "NFe cancelada anteriomente",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            return false;
        }

        public FatMovimentoNfeCapaBaseModel BuscarNFeAutorizadaPorChave(string chave)
        {
            // Looks up the stored header by access key. A null result leads to the exception
            // below, so the method never returns null.
            var notaFiscal = moduloImportaNotaFiscal.BuscarCapaNotaFiscalPorChave(chave);

            if (notaFiscal == null)
            {
                throw new BeltaroException(
                    "[Erro belrorix0003] " +
                    "Não foi possível cancelar/encontrar a nota através da chave nf-e do XML [{0}] de cancelamento. " +
                    "Favor, verifique se a chave da tag está correta. " +
                    "Caso não, ajuste e reprocesse o arquivo XML novamente. " +
                    "Conteúdo da tag <chNFe> [{1}]." + chave,
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            return notaFiscal;
        }

        public void ProcessarCEPNotaFiscal(TNfeProc notaFiscal, IDbTransaction? transaction = null)
        {
            // The emitter CEP is imported first. If that fails, the exception is thrown before the
            // recipient CEP is tried, so a call reports at most one missing CEP.
            if (!moduloImportaNotaFiscal.ImportarCep(notaFiscal, origem: "emit", transaction))
            {
                throw new BeltaroException(
                    "[Erro FULFIL0017] O CEP do [{0}] não está cadastrado." + "emitente",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            if (!moduloImportaNotaFiscal.ImportarCep(notaFiscal, origem: "dest", transaction))
            {
                throw new BeltaroException(
                    "[Erro FULFIL0017] O CEP do [{0}] não está cadastrado." + "destinatario",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }
        }

        public PecParametroModel CarregarParametrosNotaFiscal(TNfeProc notaFiscal)
        {
            // emit.Item holds the emitter's document number from the XML. It is used here as the
            // resale CNPJ for finding the company and resale.
            string cnpjRevenda = notaFiscal.NFe.infNFe.emit.Item;

            // Selects the company and resale for that CNPJ in the import module.
            // CarregarParametrosPecasRevenda below takes no CNPJ, so it depends on the context
            // this call leaves in the module, and the two calls must stay in this order.
            if (!moduloImportaNotaFiscal.CarregarParametrosRevenda(cnpjRevenda))
            {
                throw new BeltaroException(
                    "[Erro FULFIL0015] Não foi possível encontrar Empresa e Revenda cadastrada para o CNPJ: " + cnpjRevenda,
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            var parametrosFulfillment = moduloImportaNotaFiscal.CarregarParametrosPecasRevenda();

            if (parametrosFulfillment == null)
            {
                throw new BeltaroException(
                    "[Erro FULFIL0016] Parâmetros Fulfillment não cadastrados para o CNPJ: " + cnpjRevenda,
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // The parameters reach ValidadorParametrosFulfillment only after both lookups succeed.
            // The same object is then returned and feeds the client, contact, header, item and
            // CFOP steps.
            ValidadorParametrosFulfillment.VerificarParametrosFulfill(
                parametrosFulfillment
            );

            return parametrosFulfillment;
        }

        public FatClienteModel RegistrarClienteDeNFe(
            TNfeProc notaFiscal,
            PecParametroModel parametrosNotaFiscal,
            IDbTransaction? transaction = null
        )
        {
            // ImportarCliente returns a client id. An id of 0 is treated as failure below.
            var idCliente = moduloImportaNotaFiscal.ImportarCliente(
                notaFiscal,
                parametrosNotaFiscal,
                false,
                transaction
            );

            if (idCliente == 0)
            {
                throw new BeltaroException(
                    "[Erro 2814] Não foi possível gravar o cliente do arquivo [{0}] no sistema."
                    +
                    this.DescricaoContato,
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // The client is read back by id instead of being built from the XML, so the caller
            // gets the stored record. Its Categoria is used later in the CFOP lookups.
            return moduloImportaNotaFiscal.BuscaClientePorID(idCliente);
        }

        public FatMovimentoCapaDadosModel CriarRegistroCapaDeNFe(
            TNfeProc notaFiscal,
            PecParametroModel parametrosNotaFiscal,
            CapaNotaFiscalFulfillmentRequest registroCapaNotaFiscal,
            IDbTransaction? transaction = null
        )
        {
            // The billing operation is written first and stored on the request, because
            // ImportarFormaPagamento further down needs both this operation and the general one.
            registroCapaNotaFiscal.OperacaoFaturamento =
                moduloImportaNotaFiscal.GravarOperacaoFaturamentoNotaFiscal();

            if (registroCapaNotaFiscal.OperacaoFaturamento == null)
            {
                throw new BeltaroException(
                    "[Erro FULFIL0019] Não foi possivel gravar o Faturamento da Operação.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // The general operation's description is DescricaoContato with the "NFe - " text
            // removed, so "NFe - Venda" becomes "Venda". Replace removes every occurrence of that
            // text, not only a leading one.
            registroCapaNotaFiscal.OperacaoGeral =
                moduloImportaNotaFiscal.GravarOperacaoGerNotaFiscal(this.DescricaoContato.Replace("NFe - ", ""));

            if (registroCapaNotaFiscal.OperacaoGeral == null)
            {
                throw new BeltaroException(
                    "[Erro FULFIL0020] Não foi possivel gravar o Faturmaento Geral Operação.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // IdContato and IdCliente are read from the request, so the caller has to fill them
            // before this call. RegistrarContatoDeCliente and RegistrarClienteDeNFe produce such
            // ids.
            if (!moduloImportaNotaFiscal.CriaAtendimentoOficina(
                    registroCapaNotaFiscal.IdContato,
                    registroCapaNotaFiscal.IdCliente,
                    transaction
                )
            )
            {
                throw new BeltaroException(
                    "[Erro FULFIL0032] Não foi possível criar o atendimento da oficina ",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // The header is written only after both operations and the workshop service exist. A
            // null result stops the method before payment terms and seller links are written.
            var movimentoCapaProcessado = moduloImportaNotaFiscal.GravaCapaNotaFiscal(
                notaFiscal,
                registroCapaNotaFiscal,
                transaction
            );

            if (movimentoCapaProcessado == null)
            {
                throw new BeltaroException(
                    "[Erro 2133] Erro ao gravar a capa da nota fiscal.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // Payment terms are built from the header just saved, the XML and both operations
            // stored on the request, so this step has to follow GravaCapaNotaFiscal.
            if (!moduloImportaNotaFiscal.ImportarFormaPagamento(
                    movimentoCapaProcessado,
                    notaFiscal,
                    registroCapaNotaFiscal.OperacaoGeral,
                    registroCapaNotaFiscal.OperacaoFaturamento,
                    parametrosNotaFiscal,
                    transaction
                )
            )
            {
                throw new BeltaroException(
                    "[Erro 2137] Erro ao gravar condições de pagamento da nota fiscal.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // VendedorFulfill.Value throws InvalidOperationException when the parameter has no
            // seller, and that happens after the header and payment terms are already written.
            moduloImportaNotaFiscal.InserirNotasVendedor(
                movimentoCapaProcessado,
                parametrosNotaFiscal.VendedorFulfill.Value,
                transaction
            );

            return movimentoCapaProcessado;
        }

        public bool ImportarReferenciaCruzadaNotaFiscal(FatMovimentoCapaDadosModel capaNota, PecParametroModel parametrosPeca)
        {
            // Only headers with Modalidade 'D' get a cross reference. For any other modality the
            // method returns true without calling the module.
            if (capaNota.Modalidade == 'D')
            {
                long refCruzada = 0;

                // The first lookup uses only the parts parameters. A refCruzada of 0 in its
                // response means that lookup found nothing.
                BuscaRefCruzadaResponse responseRefCruzada = 
                    moduloImportaNotaFiscal.BuscarReferenciaCruzada(
                        parametrosPeca
                    );

                refCruzada = responseRefCruzada.refCruzada;

                if (refCruzada == 0)
                {
                    // The second attempt combines the first response with the header. Whatever it
                    // returns, including 0, is passed to the update below.
                    refCruzada = moduloImportaNotaFiscal.ObterReferenciaCruzadaSeExistir(responseRefCruzada, capaNota);
                }

                // A failed update returns false instead of throwing, unlike most helpers here, so
                // the caller must check the result.
                if (!moduloImportaNotaFiscal.AtualizarReferenciaCruzada(refCruzada, capaNota))
                    return false;
            }
            return true;
        }
        public int RegistrarContatoDeCliente(
            int idCliente,
            String desContato,
            PecParametroModel parametrosNotaFiscal,
            IDbTransaction? transaction = null
        )
        {
            // All three contact parameters must be configured. The check runs before any insert,
            // so a missing value aborts the method without writing a contact.
            if (
                !parametrosNotaFiscal.FormaContatoFulfill.HasValue ||
                !parametrosNotaFiscal.TipoContatoFulfill.HasValue ||
                !parametrosNotaFiscal.SubTipoContatoFulfill.HasValue
            )
            {
                throw new BeltaroException(
                    "[Erro 2821] " +
                    "Preencha os campos (Forma de Contato, Origem de Trafego, " +
                    "Tipo de Trafego e Subtipo de Trafego) na manutenção de " +
                    "parâmetros de Oficina.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            int idContato = moduloImportaNotaFiscal.ImportarContatoNotaFiscal(
                idCliente,
                desContato,
                parametrosNotaFiscal,
                transaction
            );

            // A result of 0 from ImportarContatoNotaFiscal is treated as failure. Any other value
            // is returned as the contact id.
            if (idContato == 0)
            {
                throw new BeltaroException(
                    "[Erro 2820] Não foi possível inserir o registro na CAC_CONTATO.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            return idContato;
        }

        public void ImportarDescricaoLivreNotaFiscal(
            TNfeProc notaFiscal,
            NotaFiscalFulfillmentRequest registroNotaFiscal,
            PecParametroModel parametrosNotaFiscal,
            IDbTransaction? transaction = null
        )
        {
            // Holds one free-description row per det element, in XML order. The same list feeds
            // both the insert and the stock movement below.
            List<FatMovimentoDescLivreModel> descLiverModel = new List<FatMovimentoDescLivreModel>();
            // The extractor is built once from the request's header and reused for every item.
            var extrairDescricaoLivreNotaFiscal = new ManipularNotaFiscal.ExtrairDescricaoLivreNotaFiscal(
                registroNotaFiscal.CapaNotaFiscal
            );
            for (int i = 0; i < notaFiscal.NFe.infNFe.det.Length; i++)
            {
                // Each product is looked up by the XML product code cProd. The extractor then gets
                // the index i, so it reads the matching det element and XML segment.
                var produtoEstoque = moduloImportaNotaFiscal.BuscaProdutoCompletoPorCodigo(
                    notaFiscal.NFe.infNFe.det[i].prod.cProd
                );

                var descLivre = extrairDescricaoLivreNotaFiscal.ExtrairDescricaoLivreProdutoNotaFiscal(
                    notaFiscal,
                    produtoEstoque,
                    registroNotaFiscal.XmlNotaFiscal,
                    i
                );

                // The extracted CFOP is replaced by the lookup, using the row's transaction type,
                // the client's category, the destination UF, the ICMS rate and the tax code padded
                // to two digits; for example, 0 becomes "00" and 60 stays "60". Categoria.Value
                // and AliquotaIcms.Value throw when they are empty.
                descLivre.CodfiscalOperacao = ObterCFOPNotaFiscal(
                    descLivre.TipoTransacao,
                    parametrosNotaFiscal,
                    registroNotaFiscal.ClienteNotaFiscal.Categoria.Value,
                    notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString(),
                    descLivre.AliquotaIcms.Value,
                    descLivre.CodigoTributacao.ToString().PadLeft(2, '0')
                );

                descLiverModel.Add(descLivre);
            }

            // The list can only be empty when the XML has no det elements, because every pass of
            // the loop adds a row.
            if (descLiverModel.Count == 0)
            {
                throw new BeltaroException(
                    "Não existem produtos na nota fiscal'",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            // The rows are saved before any stock moves, and both steps use the same list, so
            // saved rows and moved quantities match item for item.
            if (!moduloImportaNotaFiscal.ImportarDescricaoLivreNotaFiscal(
                    descLiverModel,
                    registroNotaFiscal.CapaNotaFiscal,
                    transaction
                )
            )
            {
                throw new BeltaroException(
                    "Não foi possível incluir FAT_MOVIMENTO_DESC_LIVRE",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            bool notaReferenciavaRetorno = false;
            // The special return path applies only when the note has additional information and
            // the header's transaction type equals the configured return type. Every other note
            // skips straight to the ordinary movement at the end.
            if (notaFiscal.NFe.infNFe.infAdic != null && (registroNotaFiscal.CapaNotaFiscal.TipoTransacao == parametrosNotaFiscal.TipoTransacaoRetfulfill))
            {
                // Only the first obsCont entry is inspected. Contains is case-sensitive here, so a
                // lowercase "lost" would not match "LOST".
                var obsCont = notaFiscal.NFe.infNFe.infAdic.obsCont.FirstOrDefault();
                if (obsCont != null)
                {
                    notaReferenciavaRetorno = (obsCont.xTexto.Contains("WAREHOUSE_TRANSFER") ||
                                               obsCont.xTexto.Contains("LOST") ||
                                               obsCont.xTexto.Contains("INBOUND_RETURN") ||
                                               obsCont.xTexto.Contains("INBOUND_NEGATIVE") ||
                                               obsCont.xTexto.Contains("REMOVED-inbound")
                    );
                }

                // A matched return note moves stock with the fixed "FULFILLMENT" and "RETORNO"
                // values and then returns, so the request's own quantity field and sector are
                // never used for it.
                if (notaReferenciavaRetorno)
                {
                    if (!moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscal(
                            descLiverModel,
                            "FULFILLMENT",
                            "RETORNO",
                            transaction
                        )
                    )
                    {
                        throw new BeltaroException(
                            "[Erro 2032] Estoque disponível é insuficiente.",
                            "",
                            null,
                            (int)System.Net.HttpStatusCode.InternalServerError
                        );
                    }
                    return;
                }
            }

            // On the ordinary path the request decides which quantity column and which sector are
            // moved. A false result is reported as insufficient stock.
            if (!moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscal(
                    descLiverModel,
                    registroNotaFiscal.CampoQuantidadeMovimentacaoItem,
                    registroNotaFiscal.OpcaoSetorMovimetacaoItem,
                    transaction
                )
            )
            {
                throw new BeltaroException(
                    "[Erro 2032] Estoque disponível é insuficiente.",
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }
        }

        public List<FatMovimentoItemModel> ExtrairProdutosNotaFiscalVendaDevolucao(
            TNfeProc notaFiscal,
            FatMovimentoCapaDadosModel capaNotaFiscal,
            FatClienteModel clienteNotaFiscal,
            PecParametroModel parametrosPeca,
            string xmlContent
        )
        {
            // Builds one FatMovimentoItemModel per det element, in XML order, with values taken
            // from the XML, the header, the client and the stored item costs.
            var movimentoItemModel = new List<FatMovimentoItemModel>();
            var extrairDescricaoLivreNotaFiscal = new ManipularNotaFiscal.ExtrairDescricaoLivreNotaFiscal(
                capaNotaFiscal
            );


            for (int i = 0; i < notaFiscal.NFe.infNFe.det.Length; i++)
            {
                var produtoEstoque = moduloImportaNotaFiscal.BuscaProdutoCompletoPorCodigo(
                    notaFiscal.NFe.infNFe.det[i].prod.cProd
                );

                // Starts empty. For transaction types other than the return and NF parameters it
                // stays empty, so the PIS and COFINS fields of the item get their defaults.
                var impostos = new OutrosImpostosNfeModel();

                // The ICMS group is read once from the det element. It then feeds the tax code,
                // the base, the rate, the value and the ST fields.
                var icms = FatFuncoesXmlNotaFiscalUtils.ObtemICMSNF(notaFiscal.NFe.infNFe.det[i]);

                // The demand-update and conference flags depend only on the header's transaction
                // type, so every item of one note gets the same two flags.
                var readerTipoTransacao = new FatTipoTransacaoModulo();
                var readerInfDemanda = readerTipoTransacao.ObterAtualizaDemandaTransacao(capaNotaFiscal.TipoTransacao);
                var readerConferencia = readerTipoTransacao.ObterConferenciaTransacao(capaNotaFiscal.TipoTransacao);

                decimal valBaseIcmsUfDest = 0;
                decimal valIcmsPartilUfDest = 0;

                // The destination-state ICMS base and share are read only when the header is not
                // the return type. For a return type, or when ICMSUFDest is absent, both stay 0.
                // Values are parsed with the invariant culture.
                if (parametrosPeca.TipoTransacaoDevfulfill != capaNotaFiscal.TipoTransacao)
                {
                    valBaseIcmsUfDest = notaFiscal.NFe.infNFe.det[i].imposto.ICMSUFDest != null ?
                        decimal.Parse(notaFiscal.NFe.infNFe.det[i].imposto.ICMSUFDest?.vBCUFDest, System.Globalization.CultureInfo.InvariantCulture) : 0;

                    valIcmsPartilUfDest = notaFiscal.NFe.infNFe.det[i].imposto.ICMSUFDest != null ?
                        decimal.Parse(notaFiscal.NFe.infNFe.det[i].imposto.ICMSUFDest?.vICMSUFDest, System.Globalization.CultureInfo.InvariantCulture) : 0;
                }

                // Return notes take IPI, PIS and COFINS from the raw XML text at index i. NF notes
                // read PIS and COFINS from the parsed det element instead.
                if (parametrosPeca.TipoTransacaoDevfulfill == capaNotaFiscal.TipoTransacao)
                {
                    impostos = extrairDescricaoLivreNotaFiscal.ExtrairImpostosIpiPisCofins(xmlContent, i);
                }
                else if (parametrosPeca.TipoTransacaoNffulfill == capaNotaFiscal.TipoTransacao)
                {
                    // When either lookup comes back null, the matching field stays null, and the
                    // item initializer turns that into default values.
                    var pis = FatFuncoesXmlNotaFiscalUtils.ObterPisAliqDaNF(notaFiscal.NFe.infNFe.det[i]);
                    var cofins = FatFuncoesXmlNotaFiscalUtils.ObterCofinsAliqDaNF(notaFiscal.NFe.infNFe.det[i]);

                    impostos = new OutrosImpostosNfeModel()
                    {
                        Pis =
                           pis != null ?
                            new Pis()
                            {
                                CST = pis.Cst.ToString(),
                                vBC = pis.VBc,
                                pPIS = pis.PPis,
                                vPIS = pis.VPis
                            } : null
                        ,
                        Cofins =
                            cofins != null ?
                            new Cofins()
                            {
                                CST = cofins.Cst.ToString(),
                                vBC = cofins.VBc,
                                pCOFINS = cofins.PCofins,
                                vCOFINS = cofins.VCofins
                            } : null
                    };
                }

                // Fetches unit costs for the item at the header's company and resale. Each cost
                // below is multiplied by the XML quantity qCom, which is parsed with the invariant
                // culture.
                var infoCustoItem = PecItemRevendaModulo.ObtemInfoCustoItem(
                    capaNotaFiscal.Empresa,
                    capaNotaFiscal.Revenda,
                    produtoEstoque.ItemEstoque,
                    capaNotaFiscal.Usuario.Value,
                    true
                );

                // For example, an average cost without retained ICMS of 12.50 and a qCom of
                // "4.0000" give 50.0. A missing cost gives 0. The product is computed as a double
                // and converted to decimal when the item is built.
                double dValCustoMedioSemIcmsretido = infoCustoItem.CustoMedioSemIcmsRetido.HasValue
                    ? (double)infoCustoItem.CustoMedioSemIcmsRetido.Value * (Convert.ToDouble(notaFiscal.NFe.infNFe.det[i].prod.qCom, CultureInfo.InvariantCulture))
                    : 0;
                double dValCustoMedioTerceiros = infoCustoItem.CustoMedioTerceiros.HasValue
                    ? (double)infoCustoItem.CustoMedioTerceiros.Value * (Convert.ToDouble(notaFiscal.NFe.infNFe.det[i].prod.qCom, CultureInfo.InvariantCulture))
                    : 0;
                double dValCustoMedio = infoCustoItem.CustoMedio.HasValue
                    ? (double)infoCustoItem.CustoMedio.Value * (Convert.ToDouble(notaFiscal.NFe.infNFe.det[i].prod.qCom, CultureInfo.InvariantCulture))
                    : 0;
                double dValCustoReposicao = infoCustoItem.CustoReposicao.HasValue
                    ? (double)infoCustoItem.CustoReposicao.Value * (Convert.ToDouble(notaFiscal.NFe.infNFe.det[i].prod.qCom, CultureInfo.InvariantCulture))
                    : 0;

                // Ordem is the 1-based loop position, while OrdemTransacao keeps the XML nItem.
                // CodtributacaoItem joins the ICMS origin with the CST padded to two digits, so
                // origin 0 with CST 60 gives the text "060" before conversion. ValDeveria is vProd
                // minus vDesc when vDesc is present, so 100.00 and 10.00 give 90.00; otherwise it
                // is vProd. CodfiscalOperacao starts as the header's operation and is overwritten
                // just below.
                var descLivre = new FatMovimentoItemModel
                {
                    Empresa = capaNotaFiscal.Empresa,
                    Revenda = capaNotaFiscal.Revenda,
                    TipoTransacao = capaNotaFiscal.TipoTransacao,
                    NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                    SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
                    Contador = capaNotaFiscal.Contador,
                    Ordem = i + 1,
                    OrdemTransacao = notaFiscal.NFe.infNFe.det[i].nItem.ToInt(),
                    ItemEstoque = produtoEstoque.ItemEstoque,
                    Ncm = Int64.Parse(notaFiscal.NFe.infNFe.det[i].prod.NCM),
                    Quantidade = Convert.ToDouble(notaFiscal.NFe.infNFe.det[i].prod.qCom, CultureInfo.InvariantCulture),
                    ValTotalNotaItem = Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vProd, CultureInfo.InvariantCulture),
                    ValTotalRealItem = Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vProd, CultureInfo.InvariantCulture),
                    CodfiscalOperacao = (int)capaNotaFiscal.Operacao.Value, // CFO
                    CodtributacaoItem = ($"{icms.Orig}{icms.Cst:D2}").ToInt(), // CST
                    ValFrete = Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vFrete, CultureInfo.InvariantCulture),
                    ValSeguro = Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vSeg, CultureInfo.InvariantCulture),
                    ValEncargosFinanceiros = 0.00M,
                    ValDesconto =
                        !String.IsNullOrWhiteSpace(notaFiscal.NFe.infNFe.det[i].prod.vDesc) ?
                        Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vDesc, CultureInfo.InvariantCulture) : 0.00M,
                    PerDesconto = 0.00,
                    ValDeveria =
                        !String.IsNullOrWhiteSpace(notaFiscal.NFe.infNFe.det[i].prod.vDesc) ?
                        (Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vProd, CultureInfo.InvariantCulture) -
                        Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vDesc, CultureInfo.InvariantCulture))
                        : Convert.ToDecimal(notaFiscal.NFe.infNFe.det[i].prod.vProd, CultureInfo.InvariantCulture),
                    ValIpi = 0.00M,
                    BaseIcms = icms.VBC,
                    AliquotaIcms = icms.PIcms,
                    ValIcms = icms.VIcms,
                    ValBcicmsUfDest = valBaseIcmsUfDest,
                    ValIcmsPartilUfDest = valIcmsPartilUfDest,
                    BasePis = impostos.Pis != null ? impostos.Pis.vBC : default,
                    PctPis = impostos.Pis != null ? impostos.Pis.pPIS : default,
                    ValPis = impostos.Pis != null ? impostos.Pis.vPIS : default,
                    BaseCofins = impostos.Cofins != null ? impostos.Cofins.vBC : default,
                    PctCofins = impostos.Cofins != null ? impostos.Cofins.pCOFINS : default,
                    ValCofins = impostos.Cofins != null ? impostos.Cofins.vCOFINS : default,
                    Calculado = 'F',
                    AtualizaDemanda = readerInfDemanda.ToChar(),
                    Conferencia = readerConferencia.ToChar(),
                    ValCustoMedioSemIcmsret = Convert.ToDecimal(dValCustoMedioSemIcmsretido),
                    ValCustoMedioTerceiros = Convert.ToDecimal(dValCustoMedioTerceiros),
                    ValCustoMedio = Convert.ToDecimal(dValCustoMedio),
                    ValCustoReposicao = Convert.ToDecimal(dValCustoReposicao),
                    AliqIcmsRetido = Convert.ToDouble(icms.PIcmsST),
                    ValIcmsRetido = icms.VIcmsST,
                    ValBaseIcmRetido = Convert.ToDecimal(icms.VBCST),
                    PctMargemLucroItem= Convert.ToDouble(icms.PMVAST),
                };
               
                // Replaces the header-level CFOP with the per-item lookup. The tax code is padded
                // to two digits, as in ImportarDescricaoLivreNotaFiscal.
                descLivre.CodfiscalOperacao = ObterCFOPNotaFiscal(
                    descLivre.TipoTransacao,
                    parametrosPeca,
                    clienteNotaFiscal.Categoria.Value,
                    notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString(),
                    (double)descLivre.AliquotaIcms,
                    descLivre.CodtributacaoItem.ToString()!.PadLeft(2, '0')
                );

                // The operation type decides which total receives the item value: 2 fills
                // ValIsento, 3 fills ValOutros, and any other result leaves both unset.
                int tipoOperacao = ObterOperacaoNotaFiscal(descLivre.Empresa, descLivre.CodtributacaoItem.Value, parametrosPeca);

                if (tipoOperacao == 2)
                {
                    descLivre.ValIsento = descLivre.ValTotalNotaItem;
                }
                else if (tipoOperacao == 3)
                {
                    descLivre.ValOutros = descLivre.ValTotalNotaItem;
                }

                movimentoItemModel.Add(descLivre);


            }

            // The list can only be empty when det has no elements, because each pass of the loop
            // adds one item.
            if (!movimentoItemModel.Any())
            {
                throw new BeltaroException(
                    "[Erro FULFIL0021] Não existem produtos na nota fiscal [{0}]" + notaFiscal,
                    "",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            return movimentoItemModel;
        }

        public int ObterCFOPNotaFiscal(
            string tipoTransacao,
            PecParametroModel parametrosPeca,
            int categoriaCliente,
            string ufEntrega,
            double aliquotaIcms,
            string cstProduto
        )
        {
            int codFiscalOpcao = 0;

            // The first lookup uses the product's own tax code. A positive result is returned as
            // is and skips both fallbacks.
            codFiscalOpcao = moduloImportaNotaFiscal.ObterCfoNotaFiscal(
                tipoTransacao,
                ufEntrega,
                cstProduto,
                aliquotaIcms,
                categoriaCliente
            );

            if (codFiscalOpcao <= 0)
            {
                // First fallback: the same lookup, with the configured fulfillment fiscal code
                // passed in the tax-code position.
                codFiscalOpcao = moduloImportaNotaFiscal.ObterCfoNotaFiscal(
                    tipoTransacao,
                    ufEntrega,
                    parametrosPeca.CodFiscalOperFilfull.ToString(),
                    aliquotaIcms,
                    categoriaCliente
                );
            }

            if (codFiscalOpcao <= 0)
            {
                // Last fallback: the configured value itself is returned. For example, lookups
                // that give 0 and then -1 with a configured 1234 return 1234. Value throws
                // InvalidOperationException when the parameter is unset.
                codFiscalOpcao = parametrosPeca.CodFiscalOperFilfull.Value;
            }

            return codFiscalOpcao;
        }

        public int ObterOperacaoNotaFiscal(
            int empresa,
            int codigoTributacao,
            PecParametroModel parametrosPeca
        )
        {
            // Follows the same three-step pattern as ObterCFOPNotaFiscal. It tries the item's tax
            // code, then the configured TributaFulfill as the code, and finally returns
            // TributaFulfill itself.
            int codFiscalOpcao = moduloImportaNotaFiscal.ObterOperacaoFiscal(empresa, codigoTributacao);

            if (codFiscalOpcao <= 0)
            {
                codFiscalOpcao = moduloImportaNotaFiscal.ObterOperacaoFiscal(empresa, parametrosPeca.TributaFulfill.Value);
            }

            if (codFiscalOpcao <= 0)
            {
                codFiscalOpcao = parametrosPeca.TributaFulfill.Value;
            }

            return codFiscalOpcao;
        }

        public void IntegrarFinanceiroContabilDeNFe(
            TNfeProc notaFiscal, FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction? transaction = null
        )
        {
            // Any failure in the finance and accounting posting is rethrown as a BeltaroException
            // with status 500. Only the original message is kept.
            try
            {
                moduloImportaNotaFiscal.IntegrarFinanceiroContabil(capaNotaFiscal, transaction);
            }
            catch (Exception e)
            {
                throw new BeltaroException(
                    e.Message,
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }
        }

        public bool GravaNotaFiscalMontadora(FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction? transaction = null)
        {
            // Unlike GravaXmlNotaFiscal, a false result is handed back to the caller instead of
            // being thrown.
            return moduloImportaNotaFiscal.InserirNotaFiscalMontadora(capaNotaFiscal, transaction);
        }

        public bool GravaXmlNotaFiscal(string xml, FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction? transaction = null)
        {
            // A false result throws, so this method either returns true or raises an exception. It
            // never returns false.
            if (!moduloImportaNotaFiscal.GravarXmlFatMovimentoNfe(
                xml, capaNotaFiscal, transaction
            ))
            {
                throw new BeltaroException(
                    "[Erro FULFIL0022] Não é possível gravar o XML",
                    null,
                    (int)System.Net.HttpStatusCode.InternalServerError
                );
            }

            return true;
        }
    }
}
