/*
 * Sends customer data, invoices, cancelled invoices and service orders to an external API, and
 * reads customer data from it page by page. Each public method first resolves the dealer
 * parameters by passing the DN or BIR code through BuscaCodigoDnPeloBir into
 * renParametroModulo.ObterRenParametro. It then maps its input into a request, calls
 * ExecutarRequest and keeps only the first element returned by MapResponseSuccess. When a send
 * method fails, it logs the received payload with GravarLogEntradaDados under the resolved Empresa
 * and Revenda and rethrows the exception. The invoice and service order sends retry once with a
 * placeholder email when the API's error is recognised as an email error.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Mobile;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel;

namespace MelveLin.Application.Fabrica.Renault.IntegracaoLgpdDmsdi
{
    public class RenIntegracaoLgpdDmsdiApplicationModulo : RenIntegracaoLgpdDmsdiBase
    {
        /// <summary>
        /// The customer payload arrives as JSON in AwsMsg. The mapping step also returns IsPf and
        /// JustificativaConsentimentoPf, which are handed to MapResponse together with the API
        /// response.
        /// </summary>
        public ResponseDto EnviaDadosCliente(CustomerPostDtoRequest customerDTO)
        {
            // Starts as an empty model so the catch block can read Empresa and Revenda even when
            // the parameter lookup itself throws.
            RenParametroModel parametros = new RenParametroModel();

            try
            {
                parametros = renParametroModulo.ObterRenParametro(BuscaCodigoDnPeloBir(customerDTO.NumeroDn));

                var stringPayloadDto = (CustomerDtoMessage)JsonConvert.DeserializeObject(customerDTO.AwsMsg, typeof(CustomerDtoMessage));

                var (Request, IsPf, JustificativaConsentimentoPf) = MapDadosClienteRequest(stringPayloadDto);


                var descricao = $"Envio de dados do customer {stringPayloadDto.NomCliente}";

                var retorno = ExecutarRequest(request: Request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosCliente, method: Method.POST, parametros: parametros, descricaoEnvioApi: descricao);

                var response = this.MapResponseSuccess<PostResponse>(retorno)[0];

                return MapResponse(response, IsPf, JustificativaConsentimentoPf);
            }
            catch (Exception)
            {
                // Logs the whole incoming DTO, not the mapped request. The bare throw keeps the
                // original stack trace.
                GravarLogEntradaDados(parametros.Empresa, parametros.Revenda, EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosCliente, "Payload recebido do integrador", customerDTO);

                throw;
            }
        }

        /// <summary>
        /// All pages are gathered by the recursive helper, which starts with no bag and skip 0.
        /// </summary>
        public List<CustomerGetDtoResponse> ConsultaDadosCliente(CustomerPostDtoRequest customerDTO)
        {
            var parametros = renParametroModulo.ObterRenParametro(BuscaCodigoDnPeloBir(customerDTO.NumeroDn));

            var responseMessages = new List<CustomerGetDtoResponse>();
            var responseMessageMapList = ConsultaDadosClienteRecursivo(parametros);
            responseMessages.AddRange(responseMessageMapList);
            return responseMessages;
        }

        /// <summary>
        /// Fetches one page of 10 records per call. Results accumulate in resultBag, which is
        /// shared across the recursive calls, and skip advances by limit on each call. The
        /// recursion depth equals the number of pages read.
        /// </summary>
        private List<CustomerGetDtoResponse> ConsultaDadosClienteRecursivo(RenParametroModel parametros, List<CustomerGetDtoResponse> resultBag = null, int skip = 0)
        {
            int limit = 10;

            resultBag = resultBag ?? new List<CustomerGetDtoResponse>();

            var queryParams = new Dictionary<string, string>()
            {
                { "limit", limit.ToString() },
                { "skip", skip.ToString() }
            };

            // The page number is derived from the offset: skip 20 with limit 10 gives page 3.
            var descricao = $"Consulta de dados do customer. Página {((skip / limit) + 1)}";

            var retorno = ExecutarRequest(null, EnumListaOperacoesRenaultLgpdDmsdi.ConsultaDadosCliente, Method.GET, parametros, descricao, queryParams);

            var response = this.MapResponseSuccess<CustomerGetResponseMessage>(retorno)[0];

            // A null or empty Data list ends the paging, whatever the pagination fields report.
            if (response.Message.Data != null && response.Message.Data.Count > 0)
            {
                resultBag.AddRange(MapDadosClienteGetResponse(response));

                // For example, with CurrentPage 2 and TotalPages 3, the next call uses skip + 10.
                // It stops once CurrentPage reaches TotalPages.
                if (response.Message.Pagination.CurrentPage < response.Message.Pagination.TotalPages)
                {
                    return ConsultaDadosClienteRecursivo(parametros, resultBag, skip + limit);
                }

                return resultBag;
            }
            else
            {
                return resultBag;
            }
        }

        public ResponseDto EnviaDadosNotasFiscais(InvoicesPostDtoRequest invoiceDTO)
        {
            // Left null until the lookup succeeds; the catch block replaces it with an empty model
            // before logging.
            RenParametroModel parametros = null;
            try
            {

                // A blank XML is rejected with status 412 before any lookup, so the log in the
                // catch block gets empty parameters.
                if (string.IsNullOrWhiteSpace(invoiceDTO.NFe))
                {
                    throw new BeltaroException("O XML de nota fiscal não foi enviado para o processamento.", null, (int)HttpStatusCode.PreconditionFailed);
                }

                parametros = renParametroModulo.ObterRenParametro(BuscaCodigoDnPeloBir(invoiceDTO.CodigoBir));

                // Deserialises the invoice XML into the nfeProc structure that both the request
                // mapping and the description read.
                var nfeProc = SerializarInvoices(invoiceDTO.NFe);

                var request = MapDadosNotaFiscalRequest(invoiceDTO, nfeProc);

                // The null-conditional chain keeps the description from throwing when the XML
                // lacks any of these nodes.
                var descricao = $"Envio de dados da nota fiscal: {nfeProc?.NFe?.InfNFe?.Ide?.NNF}";

                var retorno = string.Empty;
                // A BeltaroException from the first call is caught here and retried only for an
                // email error. Other exception types go to the outer catch.
                try
                {
                    retorno = ExecutarRequest(request: request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosInvoices, method: Method.POST, parametros: parametros, descricaoEnvioApi: descricao);
                }
                catch (BeltaroException ex)
                {
                    // Strips the fixed prefix from the exception text and turns "]." into "]", so
                    // that RetornaErroApiRenault receives only the API's error content.
                    ResponseErrorDefault errorReponseDefault = RetornaErroApiRenault(ex.Message.Replace("Falha ao comunicar com API externa - StatusCode [BadRequest] ErrorMessage ", "").Replace("].", "]"));
                    if (errorReponseDefault != null && RetornaPossuiErroEmail(errorReponseDefault))
                    {
                        // Replaces the recipient email on the first invoice with a placeholder and
                        // resends once. A failure on the retry reaches the outer catch.
                        request.Invoice[0].InfInv.Dest.Email = "vazio@renault.com.br";
                        retorno = ExecutarRequest(request: request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosInvoices, method: Method.POST, parametros: parametros, descricaoEnvioApi: descricao);
                    }
                }

                var response = this.MapResponseSuccess<PostResponse>(retorno)[0];

                return MapResponse(response, false, "");
            }
            catch (Exception)
            {
                // Covers a failure that happens before parametros is assigned, such as the
                // blank-XML check or a failed lookup.
                parametros = parametros ?? new RenParametroModel();
                GravarLogEntradaDados(parametros.Empresa, parametros.Revenda, EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosInvoices, "Payload recebido do integrador", invoiceDTO);

                throw;
            }
        }

        /// <summary>
        /// Accepts either a cancellation event XML in NFe or the original invoice XML in
        /// NFeOriginal.
        /// </summary>
        public ResponseDto EnviaDadosNotasFiscaisCanceladas(InvoicesPostDtoRequest invoiceDTO)
        {
            RenParametroModel parametros = new RenParametroModel();

            try
            {
                // Rejects the input only when both XML fields are blank.
                if (string.IsNullOrWhiteSpace(invoiceDTO.NFe) && string.IsNullOrWhiteSpace(invoiceDTO.NFeOriginal))
                {
                    throw new BeltaroException("O XML de nota fiscal cancelada não foi enviado para o processamento.", null, (int)HttpStatusCode.PreconditionFailed);
                }

                parametros = renParametroModulo.ObterRenParametro(BuscaCodigoDnPeloBir(invoiceDTO.CodigoBir));

                CanceledInvoices.ProcEventoNFe procEventoNFe = null;
                NfeProc nfeProc = null;

                // NFe takes precedence when both are present, so only one of procEventoNFe or
                // nfeProc is filled before mapping.
                if (!string.IsNullOrEmpty(invoiceDTO.NFe))
                {
                    procEventoNFe = SerializarCanceledInvoices(invoiceDTO.NFe);
                }
                else if (!string.IsNullOrEmpty(invoiceDTO.NFeOriginal))
                {
                    nfeProc = SerializarInvoices(invoiceDTO.NFeOriginal);
                }

                var request = MapDadosNotaFiscalCanceladaRequest(invoiceDTO, procEventoNFe, nfeProc);

                // Unlike the other sends, this call passes no description to ExecutarRequest.
                var retorno = ExecutarRequest(request: request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosCancelledInvoices, method: Method.POST, parametros: parametros);

                var response = this.MapResponseSuccess<PostResponse>(retorno)[0];

                return MapResponse(response, false, "");
            }
            catch (Exception)
            {
                // parametros is still the empty model here if the failure came before the lookup.
                GravarLogEntradaDados(parametros.Empresa, parametros.Revenda, EnumListaOperacoesRenaultLgpdDmsdi.EnviaDadosCancelledInvoices, "Payload recebido do integrador", invoiceDTO);

                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as the invoice send, including the single retry with a
        /// placeholder email.
        /// </summary>
        public ResponseDto EnviaOrdemServico(ServiceOrdersPostDtoRequest osDto)
        {
            RenParametroModel parametros = null;
            try
            {
                parametros = renParametroModulo.ObterRenParametro(BuscaCodigoDnPeloBir(osDto.CodigoBir));

                var request = MapOrdemServicoRequest(osDto);

                // Reads the order number from the mapped request, so this line throws if the
                // mapping leaves ServiceOrder or Ide null.
                var descricao = $"Envio de dados da ordem de serviço: {request.ServiceOrder.Ide.Num}";

                var retorno = string.Empty;
                try
                {
                    retorno = ExecutarRequest(request: request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.OrdemServico, method: Method.POST, parametros: parametros, descricaoEnvioApi: descricao);
                }
                catch (BeltaroException ex)
                {
                    ResponseErrorDefault errorReponseDefault = RetornaErroApiRenault(ex.Message.Replace("Falha ao comunicar com API externa - StatusCode [BadRequest] ErrorMessage ", "").Replace("].", "]"));
                    if (errorReponseDefault != null && RetornaPossuiErroEmail(errorReponseDefault))
                    {
                        // Replaces the client's email with the placeholder and resends once with
                        // the same description.
                        request.ServiceOrder.Client.Email = "vazio@renault.com.br";
                        retorno = ExecutarRequest(request: request, operacao: EnumListaOperacoesRenaultLgpdDmsdi.OrdemServico, method: Method.POST, parametros: parametros, descricaoEnvioApi: descricao);
                    }
                }

                var response = this.MapResponseSuccess<PostResponse>(retorno)[0];

                return MapResponse(response, false, "");
            }
            catch (Exception)
            {
                // Same guard as in the invoice send: it covers failures raised before the
                // parameter lookup completes.
                parametros = parametros ?? new RenParametroModel();
                GravarLogEntradaDados(parametros.Empresa, parametros.Revenda, EnumListaOperacoesRenaultLgpdDmsdi.OrdemServico, "Payload recebido do integrador", osDto);

                throw;
            }
        }
    }
}
