/*
 * Sends pending CIG applications to RENNOTIA one at a time and stores each reply on its item. For
 * successful sends it records the RENNOTIA CIG, then writes the whole list to a CSV in the
 * dealer's output directory. Both public entry points end in the private IntegrarAplicacaoCig. The
 * string-returning one takes the URL from the request and treats an empty result as an error; the
 * other asks the parameter module for the URL and returns the CSV path. The modules and the CRM
 * service share the inherited DbContext.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

public class RennotiaIntegracaoAplicacaoCigPostService : BaseModulo
{
    public const string NOME_ARQUIVO = "AplicacaoCigPostImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaAplicacaoCigModulo aplicacaoCigModulo;
    private readonly RennotiaCigModulo rennotiaCigModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;
    
    public RennotiaIntegracaoAplicacaoCigPostService()
    {
        parametroModulo = new RENNOTIAParametroModulo(DbContext);
        aplicacaoCigModulo = new RennotiaAplicacaoCigModulo(DbContext);
        rennotiaCigModulo = new RennotiaCigModulo(DbContext);
        integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
    }

    public string IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigPostModel request)
    {
        // The CSV path is discarded. The message counts every pending item sent, whether or not
        // RENNOTIA accepted it.
        var retorno = IntegrarAplicacaoCig(request, request.UrlAplicacaoCigPost, out _);

        if (retorno is null || retorno.Count is 0)
            throw new BeltaroParametrosRequestInvalidos("Nenhum CIG encontrado.");

        return $"Encontrado {retorno.Count} CIG(s).";
    }

    public List<RennotiaAplicacaoCigPostModel> IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigPostModel request, out string fullPathArquivoGerado)
    {
        var url = parametroModulo.ObterUrlAplicacaoCigPost(request);

        return IntegrarAplicacaoCig(request, url, out fullPathArquivoGerado);
    }

    private List<RennotiaAplicacaoCigPostModel> IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigPostModel request, string urlIntegracao, out string fullPathArquivoGerado)
    {
        fullPathArquivoGerado = null;
        
        // A blank URL throws before the pending applications are read.
        if(string.IsNullOrWhiteSpace(urlIntegracao))
            throw new BeltaroParametrosRequestInvalidos("URL para integração da Aplicação CIG não definido. Acesse Fábrica RENNOTIA => Parâmetros => Aplicação CIG API: URL para Endpoint de Aplicação CIG");
        
        var aplicacaoCigsPendente = EnviarAplicacaoCig(urlIntegracao, request);

        var diretorio = parametroModulo.ObterDiretorioSaida(request.Empresa, request.Revenda);
        
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(aplicacaoCigsPendente, diretorio, NOME_ARQUIVO);
       
        return aplicacaoCigsPendente;
    }

    private List<RennotiaAplicacaoCigPostModel> EnviarAplicacaoCig(string url, RennotiaParametroAgendamentoAplicacaoCigPostModel model)
    {
        var aplicacoes = aplicacaoCigModulo.GetAplicacaoCigRennotiaPendente(model);
        // A null or empty pending list is returned as is without any request. IntegrarAplicacaoCig
        // still passes it to the CSV step, and the public string method turns it into "Nenhum CIG
        // encontrado."
        if (aplicacoes is null || aplicacoes.Count == 0) return aplicacoes;

        foreach (var item in aplicacoes)
        {
            // Items with no RENNOTIA CIG yet are created with POST, and items that already have one are
            // updated with PATCH.
            var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, string.IsNullOrWhiteSpace(item.CigRennotiaString) ? Method.POST : Method.PATCH);

            // The item itself is the body, serialised with Newtonsoft.Json with null properties
            // left out.
            request.AddJsonBody(JsonConvert.SerializeObject(item, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));

            var client = new RestClient(url) { Timeout = -1 };
            var response = client.Execute(request);

            // The raw response body is kept as the item's Status whatever the HTTP status code. A
            // failed send therefore stays in the list with only that text and no stored CIG, and
            // the loop goes on.
            item.Status = response.Content;
            var responseObject = JsonConvert.DeserializeObject<AplicacaoCigResponse>(response.Content);

            //se a RENNOTIA retornar com sucesso
            if (!string.IsNullOrWhiteSpace(responseObject?.Response?.Status) &&
                responseObject.Response.Status.Contains("SUCESSO", StringComparison.OrdinalIgnoreCase))
            {
                if(!string.IsNullOrWhiteSpace(responseObject?.Response?.CigRennotia?.ToString()))
                    rennotiaCigModulo.AtualizarEnvioRennotia(model.Empresa, model.Revenda, item.NumeroCig, responseObject.Response.CigRennotia.ToString(), item.NumeroDaTransmissao.GetValueOrDefault() + 1);
            }
        }

        // Returns every pending item, successful or not, each carrying its reply text.
        return aplicacoes;
    }
}
