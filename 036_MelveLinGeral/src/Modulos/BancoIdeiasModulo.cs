/*
 * Posts an idea submission as JSON through RestSharp after reading the CNPJ of the GER_REVENDA row
 * for the model's Empresa and Revenda; the HTTP response goes back to the caller unchanged.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using RestSharp;
using System.Globalization;

namespace MelveLin.Geral.Modulos
{
    public class BancoIdeiasModulo
    {
        public IRestResponse PostBancoIdeias(BancoIdeiasModel bancoIdeias)
        {           
            // Converting to long first means only numbers reach the SQL text; a non-numeric code
            // throws FormatException here.
            long empresa = Convert.ToInt64(bancoIdeias.Empresa, CultureInfo.InvariantCulture);
            long revenda = Convert.ToInt64(bancoIdeias.Revenda, CultureInfo.InvariantCulture);
            string comandoSqlBuscaCnpjRevenda = string.Format(CultureInfo.InvariantCulture, "SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = {0} AND REVENDA = {1}", empresa, revenda);

            // Reads the first row of the first table; if no row matches, indexing Rows[0] throws.
            string cnpjRevenda = Conexao.GetInstance().GetData(comandoSqlBuscaCnpjRevenda).Tables[0].Rows[0]["CNPJ"].ToString();


            RestClient client = new RestClient("https://ideas-service.example/api/BancoIdeias");
            client.Timeout = -1;
            RestRequest request = new RestRequest(Method.POST);

            // Data is the server's local time at the moment the request is built.
            var retorno = new
            {
                CnpjRevenda = cnpjRevenda,
                Concessionaria = bancoIdeias.Concessionaria,
                CodUsuario = bancoIdeias.CodUsuario,
                NomeUsuario = bancoIdeias.NomeUsuario,
                Assunto = bancoIdeias.Assunto,
                Mensagem = bancoIdeias.Mensagem,
                Data = DateTime.Now
            };

            request.AddJsonBody(retorno);

            return client.Execute(request);
        }
    }
}
