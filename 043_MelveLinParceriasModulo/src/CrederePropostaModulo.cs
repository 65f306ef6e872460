using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Reads the financing proposals the customer sent through Credere (the "proposals" list of the
    /// platform's API) and links them to the vehicle negotiations whose simulation (ID_CREDERE)
    /// started them. Separate from the simulation module; built with empresa, revenda and whether a
    /// missing token is an error (the screens) or a quiet skip (the polling service).
    /// </summary>
    public class CrederePropostaModulo : BaseModulo
    {
        /// <summary>
        /// conexao.dat tag with the base address of the Credere API; without it the address the
        /// authorization link of IntegracaoCredereModulo uses.
        /// </summary>
        public const string TagUrlApiCredere = "URL_API_CREDERE";
        private const string UrlApiCrederePadrao = "https://app.meucredere.com.br/api/v1";

        private readonly int Empresa;
        private readonly int Revenda;
        private readonly bool GeraExcecao;

        public CrederePropostaModulo(int empresa, int revenda, bool geraExcecao)
        {
            Empresa = empresa;
            Revenda = revenda;
            GeraExcecao = geraExcecao;
        }

        private string UrlApiCredere
        {
            get
            {
                var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlApiCredere);
                return (string.IsNullOrWhiteSpace(url) ? UrlApiCrederePadrao : url).TrimEnd('/');
            }
        }

        /// <summary>
        /// Negotiations with a Credere simulation and no proposal id yet: for each, looks up the
        /// customer's proposals and stores the id of the one made from that simulation in
        /// VEI_NEGOCIACAO.ID_PROPOSTA_CREDERE (the id the proposal link and the billing use). Without
        /// a valid token there is nothing to ask, so the pass ends.
        /// </summary>
        public void AtualizaPropostas()
        {
            var integracao = new IntegracaoCredereModulo();
            string token = integracao.GetTokenCredere(GeraExcecao);
            if (string.IsNullOrEmpty(token))
                return;

            const string sql = @"select VN.EMPRESA Empresa,
                                        VN.REVENDA Revenda,
                                        VN.PROPOSTA Proposta,
                                        VN.NEGOCIACAO Negociacao,
                                        VP.CONTATO Contato,
                                        VN.ID_CREDERE IdCredere
                                   from VEI_NEGOCIACAO VN
                                   join VEI_PROPOSTA VP on (VP.EMPRESA = VN.EMPRESA
                                                        and VP.REVENDA = VN.REVENDA
                                                        and VP.PROPOSTA = VN.PROPOSTA)
                                  where VN.ID_CREDERE is not null
                                    and VN.ID_CREDERE <> ''
                                    and (VN.ID_PROPOSTA_CREDERE is null or VN.ID_PROPOSTA_CREDERE = 0) ";

            var pendentes = DbContext.ObterLista<NegociacaoCredere>(sql);

            // One request per customer: a customer's proposals answer all of its negotiations.
            foreach (var cliente in pendentes.GroupBy(p => new { p.Empresa, p.Revenda, p.Contato }))
            {
                string cpf = integracao.GetCPFFormat(cliente.Key.Empresa, cliente.Key.Revenda, cliente.Key.Contato);
                var propostas = ObterPropostas(token, LojaCredere(cliente.Key.Empresa, cliente.Key.Revenda), cpf);

                foreach (var negociacao in cliente)
                {
                    var proposta = PropostaDaSimulacao(propostas, negociacao.IdCredere);
                    if (proposta == null)
                        continue;

                    DbContext.Execute(@"update VEI_NEGOCIACAO set ID_PROPOSTA_CREDERE = :IdPropostaCredere
                                         where EMPRESA = :Empresa and REVENDA = :Revenda
                                           and PROPOSTA = :Proposta and NEGOCIACAO = :Negociacao",
                        new
                        {
                            IdPropostaCredere = proposta.IdProposta,
                            negociacao.Empresa,
                            negociacao.Revenda,
                            negociacao.Proposta,
                            negociacao.Negociacao
                        });
                }
            }
        }

        /// <summary>
        /// The customer's proposal made from the simulation uuidproposta (the latest one when no
        /// simulation is given), in the DMS's terms: amounts in currency (the API sends cents), the
        /// bank's DMS financial company from the VEI_BANCOS_CREDERE mapping, and the installment
        /// factor (installment / financed amount).
        /// </summary>
        public RetornoPropostaModel GetRespostaProposta(int empresa, int revenda, string cpf, long contato, string uuidproposta, int idProposta)
        {
            string token = new IntegracaoCredereModulo().GetTokenCredere(GeraExcecao);
            if (string.IsNullOrEmpty(token))
                return null;

            var propostas = ObterPropostas(token, LojaCredere(empresa, revenda), cpf);
            var proposta = string.IsNullOrEmpty(uuidproposta)
                ? propostas.OrderByDescending(p => p.DataEnvio).FirstOrDefault()
                : PropostaDaSimulacao(propostas, uuidproposta);

            if (proposta == null)
                throw new BeltaroException($"Proposta Credere não encontrada para o contato {contato}.", statusCode: 412);

            return MontaRetorno(proposta, IdFinanceira);
        }

        /// <summary>
        /// Turns a platform proposal into the DMS result; idFinanceira maps the platform's bank id
        /// to the DMS financial company (null when not mapped).
        /// </summary>
        public static RetornoPropostaModel MontaRetorno(ProposalModel proposta, Func<int, int?> idFinanceira)
        {
            var tentativa = proposta.NegociacaoProposta ?? new ProposalAttempModel();
            double valor = tentativa.Valor / 100;
            double entrada = tentativa.ValorEntrada / 100;
            double parcela = (tentativa.Pagamentos?.FirstOrDefault()?.Parcela ?? 0) / 100;
            double financiado = tentativa.FinancedAmountInCents > 0 ? tentativa.FinancedAmountInCents / 100.0 : valor - entrada;
            int idBanco = tentativa.Banco?.IdBanco ?? 0;

            return new RetornoPropostaModel
            {
                IdProposta = proposta.IdProposta,
                Status = proposta.Status,
                IdBanco = idBanco,
                IdFinanceira = idBanco > 0 ? idFinanceira(idBanco) : null,
                Tabela = tentativa.Tabela?.DescTabela,
                Taxa = tentativa.Taxa,
                Valor = valor,
                Parcela = parcela,
                Prazo = tentativa.Prazo,
                ValorEntrada = entrada,
                Fator = financiado > 0 && parcela > 0 ? parcela / financiado : null,
                DataEnvio = proposta.DataEnvio
            };
        }

        /// <summary>
        /// The proposal whose attempt came from the simulation uuid.
        /// </summary>
        public static ProposalModel PropostaDaSimulacao(IEnumerable<ProposalModel> propostas, string uuid)
        {
            return propostas
                .Where(p => string.Equals(p.NegociacaoProposta?.Uuid, uuid, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(p => p.DataAtualizacao)
                .FirstOrDefault();
        }

        private int? IdFinanceira(int idBanco)
        {
            return DbContext.ObterScalar<int?>("select COD_CLIENTE from VEI_BANCOS_CREDERE where ID_CREDERE = :idBanco", new { idBanco });
        }

        private int LojaCredere(int empresa, int revenda)
        {
            return DbContext.ObterScalar<int?>("select LOJA_CREDERE from VEI_REVENDA_CREDERE where EMPRESA = :empresa and REVENDA = :revenda",
                new { empresa, revenda }) ?? 0;
        }

        /// <summary>
        /// GET {api}/proposals for the customer's CPF/CNPJ, with the stored token and the store the
        /// dealer is linked to.
        /// </summary>
        private List<ProposalModel> ObterPropostas(string token, int loja, string cpfCnpj)
        {
            var client = new RestClient(UrlApiCredere);
            var request = new RestRequest("proposals", Method.GET);
            request.AddHeader("Authorization", "Bearer " + token);
            request.AddHeader("Accept", "application/json");
            if (loja > 0)
                request.AddHeader("Store-Id", loja.ToString());
            request.AddQueryParameter("cpf_cnpj", cpfCnpj);

            IRestResponse response = client.Execute(request);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroException($"Credere: falha ao consultar propostas ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", statusCode: 412);

            return JsonConvert.DeserializeObject<CrederePropostaModel>(response.Content)?.Proposta ?? new List<ProposalModel>();
        }

        private class NegociacaoCredere
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
            public int Negociacao { get; set; }
            public long Contato { get; set; }
            public string IdCredere { get; set; }
        }
    }
}
