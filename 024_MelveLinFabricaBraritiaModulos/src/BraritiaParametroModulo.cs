/*
 * Keeps the IVE_PARAMETRO row for an empresa and revenda pair in step with a workshop mapping held
 * by a remote API Gateway. Database reads and writes go through DbContext and accept an optional
 * transaction. Every gateway call follows the same steps: validate the record, exchange the
 * caller's JWT for a gateway token through GetApiGatewayToken, then send a bearer-authenticated
 * request to a path under UrlApiGateway. Insert and update write the row first and post the
 * mapping afterwards. Any non-success HTTP response becomes a BeltaroException whose message is
 * the response body.
 */
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.DTO.Models.Fabrica.Braritia;
using System.Data.Common;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Requests.Fabrica.Braritia;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Text;
using static System.Net.Mime.MediaTypeNames;
using System.IdentityModel.Tokens.Jwt;

namespace MelveLin.Fabrica.Braritia.Modulos;

/// <summary>
/// Module built on BaseModulo, whose DbContext runs the SQL below with named placeholders bound
/// from object properties.
/// </summary>
public class BraritiaParametroModulo : BaseModulo
{
	public BraritiaParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
	{
	}
	/// <summary>
	/// Reads the row for both keys. AlteraRegistroIveParametro treats a null result as a missing
	/// record.
	/// </summary>
	public IveParametroModel? ObterRegistroIveParametro(int empresa,
		   int revenda,
		   DbTransaction? transaction = null)
	{
		var sql = @"SELECT 
						    EMPRESA Empresa
						    ,REVENDA Revenda
						    ,CUSTO_REP_SEM_IMPOSTOS CustoRepSemImpostos
						    ,URL_API_GATEWAY UrlApiGateway
						    ,SAP_WORKSHOP SapWorkshop
						    ,URL_API_WORKSHOP UrlApiWorkshop
					    FROM IVE_PARAMETRO
						WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda ";

		var dp = new
		{
			Empresa = empresa,
			Revenda = revenda,
		};
		var parametro = DbContext.Obter<IveParametroModel>(sql, dp, transaction);
		return parametro;
	}

	/// <summary>
	/// The newly stored SapWorkshop is also sent as codigoSapOriginal when the mapping is posted.
	/// </summary>
	public string CriaRegistroIveParametro(string melveLinToken, IveParametroModel registro,
		DbTransaction? transaction = null)
	{
		string sql = @"INSERT INTO IVE_PARAMETRO (
                            EMPRESA
					        ,REVENDA
					        ,CUSTO_REP_SEM_IMPOSTOS
					        ,URL_API_GATEWAY
					        ,SAP_WORKSHOP
					        ,URL_API_WORKSHOP )
					    VALUES (
					        :Empresa
					        ,:Revenda
					        ,:CustoRepSemImpostos
					        ,:UrlApiGateway
					        ,:SapWorkshop
					        ,:UrlApiWorkshop ) ";

		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);

		var execSql = DbContext.Execute(sql, registro, transaction);

		// Zero affected rows means nothing was stored, so the gateway is never called and the
		// method throws.
		if (execSql > 0)
		{
			try
			{
				SalvarMapeamentoApiGateway(registro.SapWorkshop, melveLinToken, registro);
			}
			catch
			{
				// A caller-supplied transaction is left for the caller to roll back. Without one,
				// the insert has already taken effect, so it is deleted here before the gateway
				// error is rethrown, and no row is left without a mapping.
				if (transaction == null)
					DbContext.Execute(@"DELETE FROM IVE_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ", registro, transaction);
				throw;
			}

			return "Registro gravado com sucesso";
		}
		throw new BeltaroException("Nenhum registro foi gravado");

	}

	public string AlteraRegistroIveParametro(string melveLinToken, IveParametroModel registro, DbTransaction? transaction = null)
	{

		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);

		// The current row is loaded before the update so its old values can be compared afterwards
		// and its old SAP code sent to the gateway.
		var registroInicial = ObterRegistroIveParametro(registro.Empresa, registro.Revenda, transaction);

		if (registroInicial == null)
			throw new BeltaroException("Registro não encontrado");

		string sql = @"UPDATE IVE_PARAMETRO SET 
						    CUSTO_REP_SEM_IMPOSTOS = :CustoRepSemImpostos
						    ,URL_API_GATEWAY = :UrlApiGateway
						    ,SAP_WORKSHOP = :SapWorkshop
						    ,URL_API_WORKSHOP = :UrlApiWorkshop
					    WHERE
						    EMPRESA = :Empresa
					        AND REVENDA = :Revenda ";

		int execSql = DbContext.Execute(sql, registro, transaction);
		if (execSql > 0)
		{
			// Verifica se os dados do API Gateway foram alterados antes de realizar a requisição
			if (!(registroInicial.UrlApiGateway ?? "").Equals(registro.UrlApiGateway, StringComparison.InvariantCultureIgnoreCase)
					|| !(registroInicial.SapWorkshop ?? "").Equals(registro.SapWorkshop, StringComparison.InvariantCultureIgnoreCase)
					|| !(registroInicial.UrlApiWorkshop ?? "").Equals(registro.UrlApiWorkshop, StringComparison.InvariantCultureIgnoreCase))
			{
				// The stored SAP code is sent as codigoSapOriginal, falling back to the new code
				// when the stored value is null.
				SalvarMapeamentoApiGateway(registroInicial.SapWorkshop ?? registro.SapWorkshop, melveLinToken, registro);
			}
			return "Registro atualizado com sucesso";
		}
		throw new BeltaroException("Nenhum registro foi atualizado");
	}

	/// <summary>
	/// Credentials count as valid when a gateway token can be obtained. Any failure surfaces as the
	/// exception thrown by the token request.
	/// </summary>
	public string ValidarCredenciaisApiGateway(string melveLinToken, IveParametroModel registro)
	{
		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);
		GetApiGatewayToken(melveLinToken, registro);
		return "Credencias de acesso ao API Gateway válidas.";

	}

	/// <summary>
	/// Obtém o mapeamento do Workshop no API Gateway
	/// </summary>
	/// <param name="melveLinToken"></param>
	/// <param name="registro"></param>
	/// <returns></returns>
	/// <exception cref="BeltaroException"></exception>
	public IveParametroModel ObterMapeamentoApiGateway(string melveLinToken, IveParametroModel registro)
	{
		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);
		string melveLinIveToken = GetApiGatewayToken(melveLinToken, registro);
		Uri urlGet = new Uri(new Uri(registro.UrlApiGateway!), "Fabrica/Braritia/MelveLin/v1/get");

		// Pegar o mapeamento do workshop
		using (HttpClient client = new HttpClient())
		{
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", melveLinIveToken);
			// The async call is blocked on synchronously, so the calling thread waits for the
			// whole request.
			var response = client.GetAsync(urlGet).GetAwaiter().GetResult();
			using (response)
			{
				if (!response.IsSuccessStatusCode)
				{
					var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					throw new BeltaroException(content);
				}
				response.EnsureSuccessStatusCode();
				var json = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				// Only CodigoSap, Empresa, Revenda and Url are copied into the result.
				// CustoRepSemImpostos and UrlApiGateway keep their defaults.
				var braritiaParametro = JsonConvert.DeserializeObject<IveParametroTokenRequest>(json);

				if (braritiaParametro == null)
					throw new BeltaroException("Nenhum registro encontrado");

				return new IveParametroModel()
				{
					SapWorkshop = braritiaParametro.CodigoSap,
					Empresa = braritiaParametro.Empresa,
					Revenda = braritiaParametro.Revenda,
					UrlApiWorkshop = braritiaParametro.Url
				};
			}
		}
	}

	/// <summary>
	/// Posts the record as the mapping and returns the gateway's response body unchanged.
	/// </summary>
	private string SalvarMapeamentoApiGateway(string codigoSapOriginal, string melveLinToken, IveParametroModel registro)
	{

		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);

		string melveLinIveToken = GetApiGatewayToken(melveLinToken, registro);
		// The original code is escaped for the query string, so "A B&C" is sent as "A%20B%26C".
		Uri urlSave = new Uri(new Uri(registro.UrlApiGateway!), "Fabrica/Braritia/MelveLin/v1/save?" +
				$"codigoSapOriginal={Uri.EscapeDataString(codigoSapOriginal)}");

		// Criar a requisição
		var httpContent = new StringContent(
			JsonConvert.SerializeObject(new IveParametroTokenRequest(registro, null)),
			Encoding.UTF8,
			System.Net.Mime.MediaTypeNames.Application.Json);

		// Executar a requisição
		using (HttpClient client = new HttpClient())
		{
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", melveLinIveToken);

			var response = client.PostAsync(urlSave, httpContent).GetAwaiter().GetResult();
			using (response)
			{
				if (!response.IsSuccessStatusCode)
				{
					var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					throw new BeltaroException(content);
				}
				response.EnsureSuccessStatusCode();
				return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			}
		}
	}

	/// <summary>
	/// Posts with no body and returns the gateway's response text as received.
	/// </summary>
	public string IsAliveApiGateway(string melveLinToken, IveParametroModel registro)
	{
		// Validar os parâmetros antes de qualquer operação
		ValidarParametrosApiGateway(registro);

		string melveLinIveToken = GetApiGatewayToken(melveLinToken, registro);
		Uri urlIsAlive = new Uri(new Uri(registro.UrlApiGateway!), "Fabrica/Braritia/MelveLin/v1/isAlive");

		using (HttpClient client = new HttpClient())
		{
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", melveLinIveToken);

			var response = client.PostAsync(urlIsAlive, null).GetAwaiter().GetResult();

			using (response)
			{
				if (!response.IsSuccessStatusCode)
				{
					var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					throw new BeltaroException(content);
				}
				response.EnsureSuccessStatusCode();
				return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			}
		}
	}
	/// <summary>
	/// Returns the raw response body, which the other gateway methods use directly as their bearer
	/// token.
	/// </summary>
	private string GetApiGatewayToken(string melveLinToken, IveParametroModel registro)
	{
		ValidarParametrosApiGateway(registro);

		Uri urlToken = new Uri(new Uri(registro.UrlApiGateway!), "Fabrica/Braritia/MelveLin/v1/getToken");
		var jwtHandler = new JwtSecurityTokenHandler();
		// ReadJwtToken only parses the token and does not check its signature. A malformed token
		// throws here, before any request is sent.
		var jwt = jwtHandler.ReadJwtToken(melveLinToken);

		// Seconds left until the token expires, truncated by the cast. A ValidTo of 10:30 UTC at
		// 10:00 UTC gives 1800, and an expired token gives a negative number.
		var expiresIn = (int)(jwt.ValidTo.ToUniversalTime() - DateTime.UtcNow).TotalSeconds;
		var token = new Token()
		{
			access_token = melveLinToken,
			token_type = "bearer",
			expires_in = expiresIn
		};
		var httpContent = new StringContent(
			JsonConvert.SerializeObject(new IveParametroTokenRequest(registro, token)),
					Encoding.UTF8,
					System.Net.Mime.MediaTypeNames.Application.Json);

		using (HttpClient client = new HttpClient())
		{
			// The caller's own JWT authenticates this request and is also sent in the body as
			// access_token.
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", melveLinToken);

			var response = client.PostAsync(urlToken, httpContent).GetAwaiter().GetResult();

			using (response)
			{
				if (!response.IsSuccessStatusCode)
				{
					var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					throw new BeltaroException(content);
				}
				response.EnsureSuccessStatusCode();
				return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			}
		}
	}
	/// <summary>
	/// All failures are collected and joined with "; " instead of stopping at the first one. For
	/// example, Empresa -1 with a blank UrlApiGateway produces both messages in one exception. Only
	/// negative Empresa and Revenda values are rejected here.
	/// </summary>
	private static void ValidarParametrosApiGateway(IveParametroModel registro)
	{
		if (registro == null)
		{
			throw new BeltaroException("O registro não pode ser nulo");
		}

		var erros = new[]
		{
			registro.Empresa < 0 ?"Empresa inválida. O valor deve estar entre 0 e 999999": null,
			registro.Revenda < 0 ?"Revenda inválida. O valor deve estar entre 0 e 99": null,
			string.IsNullOrWhiteSpace(registro.UrlApiGateway) ?"URL do API Gateway não pode ser vazia": null,
			string.IsNullOrWhiteSpace(registro.SapWorkshop) ?"SAP Workshop não pode ser vazia": null,
			string.IsNullOrWhiteSpace(registro.UrlApiWorkshop) ?"URL do API Workshop não pode ser vazia": null
			}.Where(erro => erro != null);

		if (erros.Any())
		{
			throw new BeltaroException(string.Join("; ", erros));
		}
	}


}
