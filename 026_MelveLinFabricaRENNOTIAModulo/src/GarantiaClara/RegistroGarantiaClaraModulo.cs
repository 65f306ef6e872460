/*
 * Queries the remote API for a vehicle's warranty registration. The request combines the caller's
 * model with the inherited UID, is serialized to JSON and posted through the base helper. On
 * success the deserialized reply is returned; on failure the per-field error text is logged and
 * thrown.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using RestSharp;
using System.Text;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    public class RegistroGarantiaClaraModulo : RennotiaSGClaraBaseModulo
    {
        public RegistroGarantiaClaraModulo(int empresa, int revenda)
            :base(empresa, revenda)
        { }

        public RegistroGarantiaClaraResponse ConsultaRegistroGarantiaClara(RennotiaClaraConsultaRegistroVeiculoModel model)
        {
            RegistroGarantiaClaraRequest request;
            request = new RegistroGarantiaClaraRequest();
            request.UserId = UID;
            request.FinOrVin = model.FinOrVin;
            request.RetailAccountGsId = model.RetailAccountGsId;

            string route = $"war_oa2/v1.0/warrantyregistration";
            var serializeObject = JsonConvert.SerializeObject(request);
            var response = ConsumirApiClaraRennotia(serializeObject, route, Method.POST, 7);

            if (response.IsSuccessful)
            {
                // A body holding the JSON literal null deserializes to null, which is returned
                // unchanged.
                RegistroGarantiaClaraResponse? data = JsonConvert.DeserializeObject<RegistroGarantiaClaraResponse>(response.Content);
                return data;
            }
            else
            {
                StringBuilder TextoDetalhesErro = new StringBuilder();
                {
                    var erros = JsonConvert.DeserializeObject<RennotiaClaraClaimErrorResponse>(response.Content);
                    
                    // The null-conditional checks let a body without a detail list still reach the
                    // log and the exception, with empty detail text.
                    if (erros?.ListaDetalhesErros?.Count > 0)
                    {
                        foreach (ClaimErrorModel erro in erros.ListaDetalhesErros)
                        {
                            // Each error adds one line, so two errors give two field-dash-message
                            // lines.
                            TextoDetalhesErro.AppendLine($"{erro.CampoErro} - {erro.Mensagem} ");
                        }
                    }
                }

                // The log is written before the throw, so it records the details whatever the
                // caller does with the exception.
                GravarLogInformacao(99, $"Erro ao transmitir o registro de garantia. {TextoDetalhesErro}");
                throw new BeltaroException($"Erro ao transmitir o Registro garantia Clara. {TextoDetalhesErro}", "", null, 412, "", null);
            }
        }
    }
}
