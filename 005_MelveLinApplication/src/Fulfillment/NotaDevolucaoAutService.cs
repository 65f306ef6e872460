/*
 * Imports an authorized return NF-e. ImportarNota parses the XML and rejects it if its key was
 * already imported. It then requires that the referenced sale note was imported earlier and is not
 * cancelled. Inside one database transaction it registers the client, the contact and a header of
 * the Devfulfill transaction type, stores the XML, processes the items through
 * ProcessaDevolucaoItens and writes the montadora record. It commits only after all of these
 * steps, rolls back on any exception, and runs the financial integration after the commit.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fulfillment
{
    public class NotaDevolucaoAutService : NotaFiscalFulfillmentServiceBase
    {
        /// <summary>
        /// The parameterless form passes a null context to the base constructor.
        /// </summary>
        public NotaDevolucaoAutService() : this(null) { }
        public NotaDevolucaoAutService(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // DescricaoContato is used as the contact description when the client contact is
            // registered, and inside the error log text.
            DescricaoContato = EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_RECOM_AUT.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // Parsing happens outside the try, so a failure here skips this method's rollback and
            // error logging.
            TNfeProc notaFiscal = CarregarNotaFiscal(xmlContent);
            IDbTransaction transaction = DbContext.BeginTrasaction();
            // Starts at 500 and is set to 412 just before each precondition failure, so the catch
            // rethrows with the matching status.
            int statusErro = 500;
            try
            {
                PecParametroModel parametrosNotaFiscal = CarregarParametrosNotaFiscal(notaFiscal);

                // Removing the "NFe" prefix from the infNFe Id gives the access key that is used
                // here and in the duplicate check.
                logFulfillmentModulo.CarregaModuloLog(xmlContent, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""), EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_RECOM_AUT, parametrosNotaFiscal);

                if (VerificarExistenciaNFe(notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", "")))
                    throw new BeltaroException($"[Erro 2811] O arquivo XML [{notaFiscal.NFe.infNFe.Id}] já foi importado anteriormente.");

                // Obtém o número da nota fiscal de venda de origem para realizar a devolução
                string notaDevolvida = string.Empty;
                // The key is filled only when finNFe is Item4 and references exist. With several
                // references, the loop keeps the last one's Item. Otherwise the key stays empty
                // and the existence check below runs with it.
                if (notaFiscal.NFe.infNFe.ide.finNFe.ToString().Equals("Item4") && notaFiscal.NFe.infNFe.ide.NFref != null)
                {
                    foreach (TNFeInfNFeIdeNFref refer in notaFiscal.NFe.infNFe.ide.NFref)
                    {
                        notaDevolvida = refer.Item.ToString();
                    }
                }

                // A return is accepted only if the referenced sale note is already in the system;
                // otherwise it fails with 412.
                if (!VerificarExistenciaNFe(notaDevolvida))
                {
                    statusErro = 412;
                    throw new BeltaroException("Para transação do tipo \"Devolução\" deve ser realizada a importação da nota fiscal de venda.", "", null, 412);
                }

                // Busca os dados da nota fiscal de venda realizada anteriormente
                FatMovimentoNfeCapaBaseModel capaNotaFiscalDevolvida = BuscarNFeAutorizadaPorChave(notaDevolvida);

                // The sale header's ChaveNfe is overwritten with the access key from the entry
                // data before the header is passed to ProcessaDevolucaoItens.
                NotaFiscalEntradaModel notaFiscalEntradaModel = moduloImportaNotaFiscal.BuscaDadosNfePorCapa(capaNotaFiscalDevolvida);
                capaNotaFiscalDevolvida.ChaveNfe = notaFiscalEntradaModel.ChaveAcesso;

                // An entry with status 'C' is treated as cancelled and rejected with 412.
                if (notaFiscalEntradaModel.Status == 'C')
                {
                    statusErro = 412;
                    throw new BeltaroException("Nota Fiscal cancelada.", "", null, 412);
                }

                // Campos adicionais na nota fiscal de entrada da montadora
                ProcessarCEPNotaFiscal(notaFiscal, transaction);

                // The client, contact, header and XML writes all join the open transaction, so an
                // error in a later step undoes them too.
                FatClienteModel clienteNotaFiscal = RegistrarClienteDeNFe(notaFiscal, parametrosNotaFiscal, transaction);

                int idContato = RegistrarContatoDeCliente(clienteNotaFiscal.Cliente, DescricaoContato, parametrosNotaFiscal, transaction);

                // The header uses the Devfulfill transaction type from the loaded parameters; the
                // transfer and symbolic services use other fields.
                CapaNotaFiscalFulfillmentRequest capaNotaFiscalRequest = new CapaNotaFiscalFulfillmentRequest()
                {
                    IdCliente = clienteNotaFiscal.Cliente,
                    IdContato = idContato,
                    TipoTransacao = parametrosNotaFiscal.TipoTransacaoDevfulfill
                };

                FatMovimentoCapaDadosModel capaNotaFiscalDevolucao = CriarRegistroCapaDeNFe(notaFiscal, parametrosNotaFiscal, capaNotaFiscalRequest, transaction);


                // Gravação do XML da nota fiscal
                String xmlNotaFiscal = ManipularXml.DecodificarBase64ParaString(xmlContent);
                GravaXmlNotaFiscal(xmlNotaFiscal, capaNotaFiscalDevolucao, transaction);

                // Gravação dos itens da nota fiscal autorizada
                ProcessaDevolucaoItens(notaFiscal, capaNotaFiscalDevolucao, capaNotaFiscalDevolvida, clienteNotaFiscal, parametrosNotaFiscal, xmlNotaFiscal, transaction);

                // Grava os dados da nota fiscal no sistema da montadora, próximo a finalização da operação.
                GravaNotaFiscalMontadora(capaNotaFiscalDevolucao, transaction);

                // The commit comes before the financial integration, which receives null instead
                // of the transaction.
                DbContext.CommitTransaction(transaction);

                // Integração para geração de títulos a receber e conta corrente
                IntegrarFinanceiroContabilDeNFe(notaFiscal, capaNotaFiscalDevolucao, null);

                logFulfillmentModulo.GravarLogSucesso($"[Info FULFIL0001] Importação Realizada com Sucesso!");
                return new FulfillmentRespostaApi(200, "[Info FULFIL0001] Importação Realizada com Sucesso!");
            }
            catch (Exception ex)
            { 
                // Any exception rolls back the writes and is logged under the note key. It is then
                // rethrown with only its message and the current statusErro.
                DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro($"[Erro FULFIL0002] Ocorreu um erro na importação {DescricaoContato}", ex.Message, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_RECOM_AUT, notaFiscal.NFe.infNFe.Id.ToString().Replace("NFe", ""));
                throw new BeltaroException(ex.Message, "", null, statusErro);
            }
        }

        /// <summary>
        /// Writes the return items and links their movement to the original sale header and key. It
        /// is called by ImportarNota inside its transaction.
        /// </summary>
        public void ProcessaDevolucaoItens(TNfeProc notaFiscal, FatMovimentoCapaDadosModel capaNotaFiscalDevolucao, FatMovimentoNfeCapaBaseModel capaNotaFiscalDevolvida, FatClienteModel clienteNotaFiscal, PecParametroModel parametrosNotaFiscal, string xmlNotaFiscal, IDbTransaction transaction)
        {
            // Re-derives the referenced sale key the same way ImportarNota does, keeping the last
            // NFref Item.
            string notaDevolvida = string.Empty;
            if (notaFiscal.NFe.infNFe.ide.finNFe.ToString().Equals("Item4") && notaFiscal.NFe.infNFe.ide.NFref != null)
            {
                foreach (TNFeInfNFeIdeNFref refer in notaFiscal.NFe.infNFe.ide.NFref)
                {
                    notaDevolvida = refer.Item.ToString();
                }
            }

            try
            {

                // Builds the item models from the return XML using the new return header, client
                // and parameters.
                List<FatMovimentoItemModel> itensNotaFiscal = ExtrairProdutosNotaFiscalVendaDevolucao(notaFiscal, capaNotaFiscalDevolucao, clienteNotaFiscal, parametrosNotaFiscal, xmlNotaFiscal);

                // This call receives no transaction argument, unlike the next two.
                moduloImportaNotaFiscal.ImportarNotaFiscalVenda(itensNotaFiscal);
                // Updates the header's item totals using the ICMSTot totals block of the XML.
                moduloImportaNotaFiscal.AtualizaQuantidadeTotalItensCapaNotaFiscal(itensNotaFiscal, capaNotaFiscalDevolucao, notaFiscal.NFe.infNFe.total.ICMSTot, transaction);

                // Moves the returned items against the sale header and its key.
                moduloImportaNotaFiscal.MovimentaDevolucaoItensFulfillment(capaNotaFiscalDevolucao, capaNotaFiscalDevolvida, notaDevolvida, itensNotaFiscal, transaction);
            }
            catch
            {
                // Any failure in the steps above is replaced by error 2814, and the original
                // message is discarded.
                throw new BeltaroException($"[Erro 2814] Não foi possível gravar o cliente do arquivo [{notaFiscal}] no sistema.");
            }
        }
    }
}
