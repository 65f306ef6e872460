/*
 * Fetches agenda, grouped receipt and sales data from the HTTP API at urlRaioX for one
 * EMPRESA/REVENDA pair and reshapes it into chart and table models. Each public method first maps
 * that pair to an establishment id by matching its CNPJ against EqualsModulo's establishment list,
 * then sends the id as idsEstabelecimentos. Requests go through Requisicao, which adds Basic auth
 * and the CNPJ header and turns failures into BeltaroException with code 412. ObterMinhasVendas
 * makes two calls and passes the results to ObterDadosMaquininha and ObterDadosBandeira, which
 * fill the same model.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Text;

namespace MelveLin.Financeiro.Modulos
{
    public class RaioXModulo : BaseModulo
    {
        /// <summary>
        /// This is the base address, and each caller appends a path that begins with '/'.
        /// </summary>
        private string urlRaioX = "https://api-v2.raiox.com.br/api";
        readonly EqualsModulo equalsModulo = new EqualsModulo();
        readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        /// <summary>
        /// A new client is built on each call. The Basic credential is the Base64 of 'user:token'
        /// in ASCII, with the user from a new EqualsAcesso and the token from DadosSecretosModel.
        /// The CLIENTE header carries the CNPJ from GerRevendaModulo, and on success the raw body
        /// is returned for the caller to deserialize.
        /// </summary>
        private string Requisicao(string url, RestRequest request, int empresa, int revenda)
        {
            var client = new RestClient(urlRaioX + url);
            client.Timeout = -1;
            var autenticarEquals = new EqualsAcesso();
            var token = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{autenticarEquals.Usuario}:{DadosSecretosModel.RaioXToken}"));
            var cliente = gerRevendaModulo.ObterCnpj(empresa, revenda);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Basic " + token);
            request.AddHeader("CLIENTE", cliente);

            var response = client.Execute(request);
            // When neither error shape has a message, an unknown error is raised.
            if (!response.IsSuccessful)
            {
                // The failed body is parsed as both error shapes, one with mensagem and one with
                // message; mensagem is used first when both are present.
                var erro = JsonConvert.DeserializeObject<EqualsErrorModel>(response.Content);
                var error = JsonConvert.DeserializeObject<EqualsErrorAcessoModel>(response.Content);

                if (erro is null || error is null)
                {
                    throw new BeltaroException("Erro desconhecido.", null, 412);
                }

                if (!(erro.mensagem is null))
                {
                    throw new BeltaroException(erro.mensagem, null, 412);
                }

                if (!(error.message is null))
                {
                    throw new BeltaroException(error.message, null, 412);
                }

                throw new BeltaroException("Erro desconhecido.", null, 412);
            }

            return response.Content;
        }

        /// <summary>
        /// Returns the id of the first establishment whose nrCpfCnpj equals the CNPJ string
        /// exactly, so both must use the same formatting. When the list is null or nothing matches
        /// it returns 0, and 0 is still sent as idsEstabelecimentos.
        /// </summary>
        private int ObterIdEstabelecimento(int empresa, int revenda)
        {
            int idEstabelecimento = 0;
            string cnpj = gerRevendaModulo.ObterCnpj(empresa, revenda);
            var listEstabelecimentos = equalsModulo.ConsultarEstabelecimentos(empresa, revenda);

            if (!(listEstabelecimentos is null))
            {
                foreach (var estabelecimento in listEstabelecimentos)
                {
                    if (estabelecimento.nrCpfCnpj == cnpj)
                    {
                        idEstabelecimento = estabelecimento.id;
                        break;
                    }
                }
            }

            return idEstabelecimento;
        }

        /// <summary>
        /// The dates and the grouping type are passed through unchanged as query parameters.
        /// </summary>
        public IList<RaioXRecebimentoAgrupadoModel> ObterRecebimentoAgrupado(string dataInicio, string dataFim, string tipoAgrupamento, int empresa, int revenda)
        {

            var url = "/parceiro/recebimentos/detalhe/agrupado";
            var request = new RestRequest(Method.GET);

            int idEstabelecimento = ObterIdEstabelecimento(empresa, revenda);

            request.AddParameter("dataInicio", dataInicio);
            request.AddParameter("dataFim", dataFim);
            request.AddParameter("tipoAgrupamento", tipoAgrupamento);
            request.AddParameter("idsEstabelecimentos", idEstabelecimento);

            var response = Requisicao(url, request, empresa, revenda);
            IList<RaioXRecebimentoAgrupadoModel> retorno = JsonConvert.DeserializeObject<IList<RaioXRecebimentoAgrupadoModel>>(response);

            // The group the API calls 'Não identificado' is renamed 'Outros'; all other names are
            // kept.
            foreach (var item in retorno)
            {
                if (item.nomeAgrupamento == "Não identificado")
                {
                    item.nomeAgrupamento = "Outros";
                }
            }

            return retorno;
        }

        /// <summary>
        /// Only series entries with a non-null valorLiquido become calendar events, each titled '
        /// R$ ' followed by the value, so a valorLiquido of 200 gives ' R$ 200' on its date. The
        /// two totals are copied as returned.
        /// </summary>
        public AgendaModel ObterAgenda(string diasBase, int empresa, int revenda)
        {
            var url = "/parceiro/agendaRecebimentos";
            var request = new RestRequest(Method.GET);

            int idEstabelecimento = ObterIdEstabelecimento(empresa, revenda);

            request.AddParameter("diaBase", diasBase);
            request.AddParameter("idsEstabelecimentos", idEstabelecimento);

            var response = Requisicao(url, request, empresa, revenda);
            AgendaModelResponse retorno = JsonConvert.DeserializeObject<AgendaModelResponse>(response);
            var calendario = new List<CamposCalendario>();
            foreach (var item in retorno.series)
            {
                if (item.valorLiquido != null)
                {
                    calendario.Add(new CamposCalendario()
                    {
                        title = " R$ " + item.valorLiquido,
                        date = item.data
                    });
                }
            }

            var dados = new AgendaModel()
            {
                valorTotalPrevisto = retorno.valorTotalPrevisto,
                valorTotalRealizado = retorno.valorTotalRealizado,
                calendario = calendario
            };

            return dados;
        }

        /// <summary>
        /// The response is deserialized straight into AgendaDetalheModel with no further reshaping.
        /// </summary>
        public AgendaDetalheModel ObterRecebimentoAgendaDetalhada(string dataInicio, string dataFim, string agrupamento, int empresa, int revenda)
        {
            var url = "/parceiro/agendaRecebimentos/detalhe";
            var request = new RestRequest(Method.GET);

            int idEstabelecimento = ObterIdEstabelecimento(empresa, revenda);

            request.AddParameter("dataInicio", dataInicio);
            request.AddParameter("dataFim", dataFim);
            request.AddParameter("agrupamento", agrupamento);
            request.AddParameter("idsEstabelecimentos", idEstabelecimento);

            var response = Requisicao(url, request, empresa, revenda);
            AgendaDetalheModel retorno = JsonConvert.DeserializeObject<AgendaDetalheModel>(response);

            return retorno;
        }

        public MinhasVendasModel ObterMinhasVendas(string dataInicio, string dataFim, int empresa, int revenda)
        {
            var url = "/parceiro/resultadovendas";
            var request = new RestRequest(Method.GET);
            int idEstabelecimento = ObterIdEstabelecimento(empresa, revenda);

            // The first call uses agrupamento 1 and feeds the machine chart, and the second uses
            // agrupamento 2 for the brand chart; periodo 7 is sent on both.
            request.AddParameter("agrupamento", 1);
            request.AddParameter("periodo", 7);
            request.AddParameter("dataInicio", dataInicio);
            request.AddParameter("dataFim", dataFim);
            request.AddParameter("idsEstabelecimentos", idEstabelecimento);

            var response = Requisicao(url, request, empresa, revenda);
            IList<ResponseResultadoVendasModel> MetodoPagamento = JsonConvert.DeserializeObject<IList<ResponseResultadoVendasModel>>(response);

            // The totals start at zero because ObterDadosMaquininha adds into them. The chart and
            // table collections must already exist, since the fillers call methods on them.
            MinhasVendasModel model = new MinhasVendasModel
            {
                TotalDeVendas = 0,
                Transacoes = 0
            };

            ObterDadosMaquininha(MetodoPagamento, ref model);

            // A new request is needed because parameters added with AddParameter stay on a
            // request, so reusing it would send every parameter twice.
            request = new RestRequest(Method.GET);
            request.AddParameter("agrupamento", 2);
            request.AddParameter("periodo", 7);
            request.AddParameter("dataInicio", dataInicio);
            request.AddParameter("dataFim", dataFim);
            request.AddParameter("idsEstabelecimentos", idEstabelecimento);

            response = Requisicao(url, request, empresa, revenda);

            IList<ResponseResultadoVendasModel> tipoBandeira = JsonConvert.DeserializeObject<IList<ResponseResultadoVendasModel>>(response);

            ObterDadosBandeira(tipoBandeira, ref model);

            return model;
        }

        /// <summary>
        /// For each payment entry this builds one dataset, holding each series value in received
        /// order with null counted as 0, and one table row with their sum. Labels collect each date
        /// as dd/MM/yyyy in first-seen order. For example, values 100 and null on two days give
        /// data [100, 0], a row of 100, and add 100 to TotalDeVendas.
        /// </summary>
        public void ObterDadosMaquininha(IList<ResponseResultadoVendasModel> resultadoVendas, ref MinhasVendasModel minhasVendas)
        {
            foreach (var metodoPagamento in resultadoVendas)
            {
                MinhasVendasGraficoDatasetModel grafico = new MinhasVendasGraficoDatasetModel
                {
                    label = metodoPagamento.Nome,
                    backgroundColor = metodoPagamento.Cor,
                    borderColor = metodoPagamento.Cor,
                    data = new List<decimal?>()
                };

                decimal total = 0;

                foreach (var serie in metodoPagamento.Series)
                {
                    total = total + (serie.Valor ?? 0M);

                    // Transacoes is accumulated only here, so the second call's series in
                    // ObterDadosBandeira do not count the same sales twice.
                    minhasVendas.Transacoes = minhasVendas.Transacoes + serie.Quantidade;

                    if (!minhasVendas.GraficoMaquininha.labels.Contains(serie.Data.ToString("dd/MM/yyyy")))
                    {
                        minhasVendas.GraficoMaquininha.labels.Add(serie.Data.ToString("dd/MM/yyyy"));
                    }

                    grafico.data.Add(serie.Valor ?? 0M);
                }

                minhasVendas.DadosTabelaMaquininha.Add(new MinhasVendasTabelaModel
                {
                    Label = metodoPagamento.Nome,
                    Valor = total,
                });

                minhasVendas.GraficoMaquininha.datasets.Add(grafico);

                minhasVendas.TotalDeVendas = minhasVendas.TotalDeVendas + total;
            }
        }

        /// <summary>
        /// Does the same reshaping into GraficoBandeira and DadosTabelaBandeira but leaves
        /// TotalDeVendas and Transacoes unchanged, so those totals come from the first grouping
        /// alone.
        /// </summary>
        public void ObterDadosBandeira(IList<ResponseResultadoVendasModel> resultadoVendas, ref MinhasVendasModel minhasVendas)
        {
            foreach (var metodoPagamento in resultadoVendas)
            {
                MinhasVendasGraficoDatasetModel grafico = new MinhasVendasGraficoDatasetModel
                {
                    label = metodoPagamento.Nome,
                    backgroundColor = metodoPagamento.Cor,
                    borderColor = metodoPagamento.Cor,
                    data = new List<decimal?>()
                };

                decimal total = 0;

                foreach (var serie in metodoPagamento.Series)
                {
                    total = total + (serie.Valor ?? 0M);


                    // A date shared by several entries appears only once in labels.
                    if (!minhasVendas.GraficoBandeira.labels.Contains(serie.Data.ToString("dd/MM/yyyy")))
                    {
                        minhasVendas.GraficoBandeira.labels.Add(serie.Data.ToString("dd/MM/yyyy"));
                    }

                    grafico.data.Add(serie.Valor ?? 0M);
                }

                minhasVendas.DadosTabelaBandeira.Add(new MinhasVendasTabelaModel
                {
                    Label = metodoPagamento.Nome,
                    Valor = total,
                });

                minhasVendas.GraficoBandeira.datasets.Add(grafico);
            }
        }
    }
}
