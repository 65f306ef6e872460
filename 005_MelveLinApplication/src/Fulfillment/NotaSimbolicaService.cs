/*
 * Imports a symbolic NF-e, the type that DeterminarTipoNota can also reroute notes to. It logs the
 * change from the requested type, rejects keys already imported, and registers CEP, client,
 * contact and a header of the Retfulfill transaction type in one transaction. It then stores the
 * XML and imports free-description items moved in the NEGOCIACAO_FULFILLMEN quantity field and the
 * FULFILLMENT sector. After the commit it logs success and runs the financial integration; any
 * exception rolls back and is rethrown with status 500.
 */
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.Application.Fulfillment
{
    public class NotaSimbolicaService : NotaFiscalFulfillmentServiceBase
    {
        public NotaSimbolicaService() : this(null) { }
        public NotaSimbolicaService(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            DescricaoContato = EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_SIMBOLICA.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // Parsing stays outside the try, so a malformed XML skips this method's rollback and
            // error log.
            TNfeProc notaFiscal = CarregarNotaFiscal(xmlContent);
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // The XML is decoded up front because it is stored and sent in the item request
                // later on.
                string xmlNotaFiscal = ManipularXml.DecodificarBase64ParaString(xmlContent);
                PecParametroModel parametrosNotaFiscal = CarregarParametrosNotaFiscal(notaFiscal);

                logFulfillmentModulo.CarregaModuloLog(xmlContent, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""), EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_SIMBOLICA, parametrosNotaFiscal);
                // Records the type the caller asked for next to the symbolic type, since the
                // factory may have rerouted it.
                LogarAlteracaoTipoNota(TipoNota, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_SIMBOLICA.ToString());

                // The duplicate check uses the access key, the infNFe Id without its "NFe" prefix.
                if (VerificarExistenciaNFe(notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", "")))
                    throw new BeltaroException($"[Erro 2811] O arquivo XML [{notaFiscal.NFe.infNFe.Id}] já foi importado anteriormente.");

                //Campos adicionais na nota fiscal de entrada da montadora
                ProcessarCEPNotaFiscal(notaFiscal, transaction);

                var clienteNotaFiscal = RegistrarClienteDeNFe(notaFiscal, parametrosNotaFiscal, transaction);

                int idContato = RegistrarContatoDeCliente(clienteNotaFiscal.Cliente, DescricaoContato, parametrosNotaFiscal, transaction);

                // Retfulfill selects this service's transaction type, unlike the Remfulfill type
                // used for transfers.
                var capaNotaFiscalRequest = new CapaNotaFiscalFulfillmentRequest()
                {
                    IdCliente = clienteNotaFiscal.Cliente,
                    IdContato = idContato,
                    TipoTransacao = parametrosNotaFiscal.TipoTransacaoRetfulfill
                };

                var capaNotaFiscal = CriarRegistroCapaDeNFe(notaFiscal, parametrosNotaFiscal, capaNotaFiscalRequest, transaction);

                GravaXmlNotaFiscal(xmlNotaFiscal, capaNotaFiscal, transaction);

                // Items are moved in the NEGOCIACAO_FULFILLMEN quantity field rather than the
                // FULFILLMENT field used by transfers, while the sector stays FULFILLMENT.
                var request = new NotaFiscalFulfillmentRequest()
                {
                    XmlNotaFiscal = xmlNotaFiscal,
                    CapaNotaFiscal = capaNotaFiscal,
                    ClienteNotaFiscal = clienteNotaFiscal,
                    CampoQuantidadeMovimentacaoItem = "NEGOCIACAO_FULFILLMEN",
                    OpcaoSetorMovimetacaoItem = "FULFILLMENT"
                };

                ImportarDescricaoLivreNotaFiscal(notaFiscal, request, parametrosNotaFiscal, transaction);

                // Success is logged after the commit and before the financial integration call,
                // which receives the committed transaction.
                DbContext.CommitTransaction(transaction);
                logFulfillmentModulo.GravarLogSucesso($"[Info FULFIL0001] Importação Realizada com Sucesso!");

                IntegrarFinanceiroContabilDeNFe(notaFiscal, capaNotaFiscal, transaction);
                return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");
            }
            catch (Exception ex)
            {
                // Any exception, including one from the integration after the commit, reaches this
                // rollback and is logged under the access key before the rethrow with status 500.
                DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro($"[Erro FULFIL0002] Ocorreu um erro na importação {DescricaoContato}", ex.Message, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_SIMBOLICA, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""));
                throw new BeltaroException(ex.Message, "", null, 500);
            }
        }

    }
}
