/*
 * Imports a transfer NF-e. After parsing and the duplicate check by access key, it registers the
 * CEP, client, contact and a header of the Remfulfill transaction type inside one transaction. It
 * stores the decoded XML and then imports the free-description items through a request that moves
 * quantities in the FULFILLMENT field and sector. The transaction is committed before the
 * financial integration. Any exception rolls back, is logged under the note key and is rethrown
 * with status 500.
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
    public class NotaFulfillmentTransferenciaService : NotaFiscalFulfillmentServiceBase
    {
        public NotaFulfillmentTransferenciaService() : this(null) { }
        public NotaFulfillmentTransferenciaService(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            DescricaoContato = EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_TRANSFERENCIA.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // Parsing happens before the transaction starts and outside the try, so a parse
            // failure is not logged by this method.
            TNfeProc notaFiscal = CarregarNotaFiscal(xmlContent);
            var transaction = DbContext.BeginTrasaction();
            try
            {
                PecParametroModel parametrosNotaFiscal = CarregarParametrosNotaFiscal(notaFiscal);

                // The access key, without the "NFe" prefix, identifies this import in the module
                // log and in the duplicate check below.
                logFulfillmentModulo.CarregaModuloLog(xmlContent, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""), EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_TRANSFERENCIA, parametrosNotaFiscal);

                if (VerificarExistenciaNFe(notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", "")))
                    throw new BeltaroException($"[Erro 2811] O arquivo XML [{notaFiscal.NFe.infNFe.Id}] já foi importado anteriormente.");

                // Campos adicionais na nota fiscal de entrada da montadora"
                ProcessarCEPNotaFiscal(notaFiscal, transaction);

                // The client and contact are registered inside the transaction, so a later failure
                // undoes them as well.
                var clienteNotaFiscal = RegistrarClienteDeNFe(notaFiscal, parametrosNotaFiscal, transaction);

                int idContato = RegistrarContatoDeCliente(clienteNotaFiscal.Cliente, DescricaoContato, parametrosNotaFiscal, transaction);

                var capaNotaFiscalRequest = new CapaNotaFiscalFulfillmentRequest()
                {
                    IdCliente = clienteNotaFiscal.Cliente,
                    IdContato = idContato,
                    TipoTransacao = parametrosNotaFiscal.TipoTransacaoRemfulfill
                };

                var capaNotaFiscal = CriarRegistroCapaDeNFe(notaFiscal, parametrosNotaFiscal, capaNotaFiscalRequest, transaction);

                // Gravação do XML da nota fiscal
                string xmlNotaFiscal = ManipularXml.DecodificarBase64ParaString(xmlContent);
                GravaXmlNotaFiscal(xmlNotaFiscal, capaNotaFiscal, transaction);

                // The request carries the stored XML, header and client. FULFILLMENT is used as
                // both the quantity field and the sector for item movements.
                NotaFiscalFulfillmentRequest request = new NotaFiscalFulfillmentRequest()
                {
                    XmlNotaFiscal = xmlNotaFiscal,
                    CapaNotaFiscal = capaNotaFiscal,
                    ClienteNotaFiscal = clienteNotaFiscal,
                    CampoQuantidadeMovimentacaoItem = "FULFILLMENT",
                    OpcaoSetorMovimetacaoItem = "FULFILLMENT"
                };

                // Imports the items as free-description lines using this request, inside the same
                // transaction as the header.
                ImportarDescricaoLivreNotaFiscal(notaFiscal, request, parametrosNotaFiscal, transaction);
                DbContext.CommitTransaction(transaction);

                // This runs after the commit but still receives the committed transaction object.
                IntegrarFinanceiroContabilDeNFe(notaFiscal, capaNotaFiscal, transaction);
                logFulfillmentModulo.GravarLogSucesso($"[Info FULFIL0001] Importação Realizada com Sucesso!");

                return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");
            }
            catch (Exception ex)
            {
                // On any failure the rollback, the error log keyed by access key and the rethrow
                // with status 500 run in that order.
                DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro($"[Erro FULFIL0002] Ocorreu um erro na importação {DescricaoContato}", ex.Message, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_TRANSFERENCIA, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""));
                throw new BeltaroException(ex.Message, "", null, 500);
            }

        }
    }
}
