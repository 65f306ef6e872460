using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.Renault.Modulo
{
    /// <summary>
    /// Renault online scheduling (agenda online): keeps the salesperson registered in the agenda in step
    /// with FAT_VENDEDOR. The credentials and URL come from REN_PARAMETRO (RenParametroModulo.GetAgendaOnline).
    /// </summary>
    public class AgendamentoRenaultModulo : BaseModulo
    {
        public AgendamentoRenaultModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext) { }

        /// <summary>
        /// Requests the access token of the agenda (OAuth password grant: user name, and password followed by
        /// the security token).
        /// </summary>
        public TokenAgendamentoRenaultModel ObterTokenAgendaRenault(AgendaOnlineModel agendaOnline)
        {
            var client = new RestClient(agendaOnline.UrlAgendaOnline.TrimEnd('/'));
            var request = new RestRequest("services/oauth2/token", Method.POST);
            request.AddParameter("grant_type", "password");
            request.AddParameter("client_id", agendaOnline.ClienteIdAgendaOnline);
            request.AddParameter("client_secret", agendaOnline.ClienteSecretAgendaOnline);
            request.AddParameter("username", agendaOnline.UsuaruioAgendaOnline);
            request.AddParameter("password", agendaOnline.SenhaAgendaOnline + agendaOnline.TokenAgendaOnline);

            IRestResponse response = client.Execute(request);
            var token = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<TokenAgendamentoRenaultModel>(response.Content);
            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                throw new BeltaroException("Agenda online Renault: não foi possível obter o token de acesso. " +
                    (token?.error_description ?? response.ErrorMessage ?? response.StatusDescription));
            }
            return token;
        }

        /// <summary>
        /// Sends the salesperson's name, CPF and active flag to the online agenda of the dealer (numeroDN),
        /// for the salesperson code the agenda knows him by (codigoAgendaOnline).
        /// </summary>
        public void AtualizaVendedorAgendaRenault(string numeroDN, string codigoAgendaOnline, string nome, string cpf, char? ativo, int empresa, int revenda)
        {
            AgendaOnlineModel agendaOnline = new RenParametroModulo().GetAgendaOnline(empresa, revenda);
            if (agendaOnline == null || string.IsNullOrEmpty(agendaOnline.UrlAgendaOnline))
            {
                throw new BeltaroException("Agenda online Renault: URL não parametrizada (REN_PARAMETRO).");
            }

            TokenAgendamentoRenaultModel token = ObterTokenAgendaRenault(agendaOnline);

            var client = new RestClient(token.instance_url ?? agendaOnline.UrlAgendaOnline.TrimEnd('/'));
            var request = new RestRequest("services/apexrest/vendedor/{codigo}", Method.PATCH);
            request.AddUrlSegment("codigo", codigoAgendaOnline);
            request.AddHeader("Authorization", $"{token.token_type ?? "Bearer"} {token.access_token}");
            request.AddJsonBody(new
            {
                numeroDN,
                codigo = codigoAgendaOnline,
                nome,
                cpf,
                ativo = ativo != 'N'
            });

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Agenda online Renault: falha ao atualizar o vendedor [{codigoAgendaOnline}]. " +
                    (string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content));
            }
        }
    }
}
