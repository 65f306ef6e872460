using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json.Linq;

namespace MelveLin.Application.Fabrica.GM
{
    /// <summary>
    /// Downloads the files GM's DDS web service holds for a dealer (outbound: maker to dealer) and
    /// saves them in the dealer's input folders. The dealer's GMC_PARAMETRO row gives the three
    /// outbound URLs (count, metadata, download), the API key and authorisation sent as headers,
    /// and the folders: autogiro files go to DIR_ENTRADA_AUTOGIRO, the others to
    /// DIR_ENTRADA_CONNECT.
    /// </summary>
    public class GmcOutboundingApplicationModulo : BaseModulo
    {
        private readonly GmcParametroModulo _gmcParametroModulo = new GmcParametroModulo();

        /// <summary>
        /// Dealers that exchange messages through GM's web services (TRANSF_WEBSERVICE_GM = 'S').
        /// </summary>
        public List<GmcWsTransmDdsParamModel> SelecionaListaRevendasParametrizadas()
        {
            return _gmcParametroModulo.ObterWsTransmDdsParamRevendas();
        }

        /// <summary>
        /// The scheduled run for one dealer; a failure is thrown so the service records it.
        /// </summary>
        public void ExecutarOutboundingBackgroundService(int empresa, int revenda)
        {
            BuscarESalvarArquivos(new GmDdsParametrosRequest { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Asks how many files are waiting, reads their metadata, downloads each one and writes it
        /// under its own name; returns how many were saved and where.
        /// </summary>
        public string BuscarESalvarArquivos(GmDdsParametrosRequest parametrosRequest)
        {
            var parametros = _gmcParametroModulo.ObterWsTransmDdsParam(parametrosRequest.Empresa, parametrosRequest.Revenda);
            if (parametros == null)
                throw new BeltaroException($"Parâmetros GM DDS não encontrados para a revenda {parametrosRequest.Empresa}.{parametrosRequest.Revenda}.", null, 412);
            if (string.IsNullOrWhiteSpace(parametros.UrlOutboundCount) || string.IsNullOrWhiteSpace(parametros.UrlOutboundMeta) || string.IsNullOrWhiteSpace(parametros.UrlOutboundDownload))
                throw new BeltaroException("URLs de outbound GM DDS não configuradas (URL_OUTBOUND_COUNT, URL_OUTBOUND_METADATA, URL_OUTBOUND_DOWNLOAD).", null, 412);

            using var client = new HttpClient();
            if (!string.IsNullOrEmpty(parametros.ApiKeyWs))
                client.DefaultRequestHeaders.Add("x-api-key", parametros.ApiKeyWs);
            if (!string.IsNullOrEmpty(parametros.AutorizacaoWs))
                client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", parametros.AutorizacaoWs);

            var quantidade = LerQuantidade(Get(client, parametros.UrlOutboundCount));
            if (quantidade == 0)
                return "Nenhum arquivo disponível para download.";

            var arquivos = LerMetadados(Get(client, parametros.UrlOutboundMeta));
            var salvos = 0;
            foreach (var (id, nome) in arquivos)
            {
                var pasta = PastaDestino(parametros, nome);
                if (string.IsNullOrWhiteSpace(pasta))
                    throw new BeltaroException("Diretório de entrada GM DDS não configurado (DIR_ENTRADA_CONNECT / DIR_ENTRADA_AUTOGIRO).", null, 412);

                var url = parametros.UrlOutboundDownload.TrimEnd('/') + "/" + Uri.EscapeDataString(id);
                var resposta = client.GetAsync(url).GetAwaiter().GetResult();
                if (!resposta.IsSuccessStatusCode)
                    throw new BeltaroException($"Erro ao baixar o arquivo {nome}: {(int)resposta.StatusCode} {resposta.ReasonPhrase}", null, (int)resposta.StatusCode);

                Directory.CreateDirectory(pasta);
                File.WriteAllBytes(Path.Combine(pasta, Path.GetFileName(nome)), resposta.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                salvos++;
            }

            return $"{salvos} arquivo(s) salvos de {quantidade} disponível(is).";
        }

        private static string Get(HttpClient client, string url)
        {
            var resposta = client.GetAsync(url).GetAwaiter().GetResult();
            var conteudo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!resposta.IsSuccessStatusCode)
                throw new BeltaroException($"Erro na chamada GM DDS {url}: {(int)resposta.StatusCode} {conteudo}", null, (int)resposta.StatusCode);
            return conteudo;
        }

        /// <summary>
        /// The count answer: a bare number, or an object whose "count" (or "total") holds it.
        /// </summary>
        public static int LerQuantidade(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return 0;
            var token = JToken.Parse(json);
            if (token.Type == JTokenType.Integer)
                return token.Value<int>();
            var valor = token.SelectToken("count") ?? token.SelectToken("total");
            return valor?.Value<int>() ?? 0;
        }

        /// <summary>
        /// The metadata answer: a list of files (bare, or under "files"/"items"), each with an id
        /// ("id"/"fileId", else its name) and a name ("fileName"/"name", else its id).
        /// </summary>
        public static List<(string Id, string Nome)> LerMetadados(string json)
        {
            var token = JToken.Parse(json);
            var lista = token as JArray ?? token.SelectToken("files") as JArray ?? token.SelectToken("items") as JArray ?? new JArray();
            return lista
                .Select(item => (
                    Id: (string)(item["id"] ?? item["fileId"] ?? item["fileName"] ?? item["name"]),
                    Nome: (string)(item["fileName"] ?? item["name"] ?? item["id"] ?? item["fileId"])))
                .Where(a => !string.IsNullOrEmpty(a.Id))
                .ToList();
        }

        private static string PastaDestino(GmcWsTransmDdsParamModel parametros, string nome)
        {
            return nome.IndexOf("AUTOGIRO", StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrWhiteSpace(parametros.DirEntradaAutogiro)
                ? parametros.DirEntradaAutogiro
                : parametros.DirEntradaConnect;
        }
    }
}
