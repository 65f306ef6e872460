/*
 * Imports an authorized-sale NF-e, sent as base64 XML, into billing inside one database
 * transaction. ImportarNota parses the note and loads the revenda parameters. It then requires
 * that the referenced symbolic note was already imported and that this note was not. After that it
 * registers the CEP, client and contact, creates the header, stores the decoded XML and hands the
 * items to ProcessaItensNFVenda. After the commit it runs the financial and accounting integration
 * and logs success. Any exception raised after the transaction opens is rolled back, logged with
 * the note key and rethrown as a 500.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Geral;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Application.Fulfillment
{
    public class NotaFulfillmentVendaAutService : NotaFiscalFulfillmentServiceBase
    {
        public NotaFulfillmentVendaAutService()
            : this(null)
        { }

        public NotaFulfillmentVendaAutService(IMelveLinDbContext _dbContext)
            : base(_dbContext)
        {
            // DescricaoContato is used as the contact description when the client contact is
            // registered and in the error log text of the catch block.
            this.DescricaoContato = EnumListaOperacoesFulfillment.IMPORTACAO_VENDA_AUTORIZADA.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // The note is parsed before the transaction opens, so a malformed payload fails with
            // nothing to roll back, and the catch block below can rely on notaFiscal being set.
            TNfeProc notaFiscal = this.CarregarNotaFiscal(xmlContent);
            NotaFiscalFulfillmentRequest notaFiscalFulfillment = new NotaFiscalFulfillmentRequest();

            var transaction = this.DbContext.BeginTrasaction();
            try
            {
                PecParametroModel parametros = this.CarregarParametrosNotaFiscal(notaFiscal);
                // The access key is the infNFe Id with its NFe prefix removed; the same stripped
                // key is used for the duplicate check and the error log.
                logFulfillmentModulo.CarregaModuloLog(xmlContent, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""), EnumListaOperacoesFulfillment.IMPORTACAO_VENDA_AUTORIZADA, parametros);

                string chaveNFSimbolica = string.Empty;
                // A key is taken only when finNFe renders as Item1 and references exist; with
                // several references the loop keeps the last one, and otherwise the key stays
                // empty.
                if (notaFiscal.NFe.infNFe.ide.finNFe.ToString().Equals("Item1") && notaFiscal.NFe.infNFe.ide.NFref != null)
                {
                    foreach (var NFref in notaFiscal.NFe.infNFe.ide.NFref)
                    {
                        chaveNFSimbolica = NFref.Item.ToString();
                    }
                }
                // The referenced symbolic note must already be imported; this 412, like the
                // duplicate error below, is caught by the catch block and resurfaces as a 500 with
                // the same message.
                if (!this.VerificarExistenciaNFe(chaveNFSimbolica))
                {
                    throw new BeltaroException(@"Para transação do tipo ""Venda Autorizada"" deve ser realizada a importação da nota fiscal Simbolica.", "", null, StatusCodes.Status412PreconditionFailed);
                }

                if (this.VerificarExistenciaNFe(notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", "")))
                {
                    throw new BeltaroException(string.Format("[Erro 2811] O arquivo XML [{0}] já foi importado anteriormente.", notaFiscal.NFe.infNFe.Id.ToString()), "", null, StatusCodes.Status500InternalServerError);
                }

                ProcessarCEPNotaFiscal(notaFiscal, transaction);
                var cliente = this.RegistrarClienteDeNFe(notaFiscal, parametros, transaction);

                // A non-positive contact id reaches the else branch, whose throw sends control to
                // the catch block, which rolls back the CEP and client already written through
                // this transaction.
                int contatoCliente = RegistrarContatoDeCliente(cliente.Cliente, DescricaoContato, parametros, transaction);
                if (contatoCliente > 0)
                {
                    CapaNotaFiscalFulfillmentRequest capaNfFulfilment = new CapaNotaFiscalFulfillmentRequest()
                    {
                        IdCliente = cliente.Cliente,
                        IdContato = contatoCliente,
                        TipoTransacao = parametros.TipoTransacaoNffulfill
                    };

                    FatMovimentoCapaDadosModel capaNota = this.CriarRegistroCapaDeNFe(notaFiscal, parametros, capaNfFulfilment, transaction);
                    // xmlContent arrives base64-encoded; the decoded text is what gets stored with
                    // the header and passed on to item extraction.
                    string xmlRetransmissao = ManipularXml.DecodificarBase64ParaString(xmlContent);
                    this.GravaXmlNotaFiscal(xmlRetransmissao, capaNota, transaction);

                    // CONTABIL and FULFILLMENT are the quantity field and sector that
                    // ProcessaItensNFVenda later hands to the stock movement.
                    notaFiscalFulfillment = new NotaFiscalFulfillmentRequest()
                    {
                        CapaNotaFiscal = capaNota,
                        ClienteNotaFiscal = cliente,
                        XmlNotaFiscal = xmlRetransmissao,
                        CampoQuantidadeMovimentacaoItem = "CONTABIL",
                        OpcaoSetorMovimetacaoItem = "FULFILLMENT"
                    };
                    ProcessaItensNFVenda(notaFiscal, notaFiscalFulfillment, parametros, transaction);

                    GravaNotaFiscalMontadora(capaNota, transaction);

                    // The commit comes before the financial and accounting integration, so the
                    // header, items and stock movement are persisted before
                    // IntegrarFinanceiroContabilDeNFe runs.
                    this.DbContext.CommitTransaction(transaction);

                    IntegrarFinanceiroContabilDeNFe(notaFiscal, capaNota, transaction);

                    logFulfillmentModulo.GravarLogSucesso("[Info FULFIL0001] Importação Realizada com Sucesso!");
                    return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");
                }
                else
                {
                    throw new ArgumentException("Erro ao registrar contato de cliente");
                }
            }
            catch (Exception ex)
            {
                this.DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro("[Erro FULFIL0002] Ocorreu um erro na importação " + DescricaoContato, ex.Message, EnumListaOperacoesFulfillment.ERRO_IMPORTACAO_VENDA_AUTORIZADA, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""));
                throw new BeltaroException(ex.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Extracts the NF-e items, inserts them, updates the header totals from ICMSTot and moves
        /// stock, in that order. Any false result or exception is rethrown as Erro 2134 with the
        /// inner message appended, so an insufficient-stock error reaches the caller with that
        /// prefix.
        /// </summary>
        public void ProcessaItensNFVenda(TNfeProc notaFiscal, NotaFiscalFulfillmentRequest registroNotaFiscal, PecParametroModel parametrosPeca, System.Data.IDbTransaction transaction)
        {
            try
            {
                var listaItensNotaFiscal = ExtrairProdutosNotaFiscalVendaDevolucao(notaFiscal, registroNotaFiscal.CapaNotaFiscal, registroNotaFiscal.ClienteNotaFiscal, parametrosPeca, registroNotaFiscal.XmlNotaFiscal);

                var importaNota = this.moduloImportaNotaFiscal.ImportarNotaFiscalVenda(listaItensNotaFiscal);
                if (!importaNota) throw new BeltaroException("Não foi possível incluir FAT_MOVIMENTO_ITEM", "", null, StatusCodes.Status500InternalServerError);

                this.moduloImportaNotaFiscal.AtualizaQuantidadeTotalItensCapaNotaFiscal(listaItensNotaFiscal, registroNotaFiscal.CapaNotaFiscal, notaFiscal.NFe.infNFe.total.ICMSTot, transaction);

                bool movimentaEstoque = this.moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscalVenda(listaItensNotaFiscal, registroNotaFiscal.CampoQuantidadeMovimentacaoItem, registroNotaFiscal.OpcaoSetorMovimetacaoItem, transaction);
                if (!movimentaEstoque)
                    throw new BeltaroException("[Erro 2032] Estoque disponível é insuficiente.", "", null, StatusCodes.Status500InternalServerError);
            }
            catch (Exception e)
            {
                throw new BeltaroException("[Erro 2134] Erro ao gravar item da nota fiscal.: " + e.Message, " ", null, StatusCodes.Status500InternalServerError);
            }
        }
    }
}
