/*
 * Wraps a remote onboarding HTTP API and keeps the local revenda record in step with it. Every
 * call goes through Requisicao, which adds the user and token headers and returns an empty string
 * when the call fails. The callers then deserialize that text and treat a null result as failure.
 * The remote client id that CadastrarCliente or ConsultarCliente saves through gerRevendaModulo is
 * what later establishment calls read back to build their URLs. Until that id exists,
 * ConsultarEstabelecimentos and ObterDropdownRevenda return null.
 */
namespace MelveLin.Financeiro.Modulos
{
    using System;
    using System.Collections.Generic;
    using MelveLin.DTO.Models.Financeiro;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Seguranca;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using Newtonsoft.Json;
    using RestSharp;

    public class EqualsModulo : BaseModulo
    {
        /// <summary>
        /// Fixed channel id sent as canalDeVenda on every new client registration.
        /// </summary>
        private readonly int canalVendaOnboard = 7121;

        private readonly string urlOnboard = "https://onboarding.equals.com.br";

        /// <summary>
        /// Single instance shared by all methods; it reads and writes the local revenda data,
        /// including the stored remote client id that links the two sides.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new ();

        /// <summary>
        /// Builds a new RestClient per call from the base address plus the relative path. It
        /// attaches the body only when one is given, so GET calls pass none. On a non-success
        /// response it returns an empty string, which Newtonsoft deserializes to null; the callers'
        /// null checks therefore also catch failed HTTP calls.
        /// </summary>
        private string Requisicao(string url, RestRequest request, object raioX = null)
        {
            var client = new RestClient(urlOnboard + url);
            client.Timeout = -1;

            EqualsAcesso Acesso = new();

            request.AddHeader("Equals-User", Acesso.Usuario);
            request.AddHeader("Equals-Token", DadosSecretosModel.EqualsTokenOnboard);

            if (raioX != null)
            {
                request.AddJsonBody(raioX);
            }

            var response = client.Execute(request);

            if (!response.IsSuccessful)
            {
                return string.Empty;
            }

            return response.Content;
        }

        /// <summary>
        /// Gathers the nrCpfCnpj of every establishment and joins them with commas, so "111" and
        /// "222" become "111,222" for the local dropdown lookup. The result is null when no remote
        /// id is stored yet.
        /// </summary>
        public IList<DropdownEquals> ObterDropdownRevenda(int empresa, int revenda)
        {
            var estabelecimentos = ConsultarEstabelecimentos(empresa, revenda);
            IList<string> revendas = new List<string>();
            IList<DropdownEquals> listaRevendas = null;
            if (estabelecimentos != null)
            {
                foreach (var estabelecimento in estabelecimentos)
                {
                    revendas.Add(estabelecimento.nrCpfCnpj);
                }
                string revendasConcatenadas = string.Join(',', revendas);
                listaRevendas = gerRevendaModulo.ObterInformacoesParaDropdownEquals(empresa, revendasConcatenadas);
            }

            // For any revenda above 1 the result is discarded and null is returned, even after
            // both lookups have run.
            if (revenda > 1)
            {
                listaRevendas = null;
            }

            return listaRevendas;
        }

        /// <summary>
        /// Looks up the remote client by the revenda's CNPJ and throws 412 when the response is
        /// missing or the call failed. It then adjusts the returned flags and message before
        /// handing the response back.
        /// </summary>
        public ClienteEqualsResponse ConsultarCliente(int empresa, int revenda)
        {
            var cnpj = gerRevendaModulo.ObterCnpj(empresa, revenda);

            var request = new RestRequest(Method.GET);
            var url = "/cadastro/clientes";
            request.AddParameter("nrCpfCnpj", cnpj);
            var ClienteResponse = JsonConvert.DeserializeObject<ClienteEqualsResponse>(Requisicao(url, request));
            if (ClienteResponse == null)
            {
                throw new BeltaroException("Ocorreu um erro desconhecido.", null, 412, string.Empty);
            }

            var IdRevenda = gerRevendaModulo.ObterIdEquals(empresa, revenda);
            // Appends the support contact to the remote message when no existing client is found.
            if (ClienteResponse.existente == null || ClienteResponse.existente.idCliente == 0)
            {
                ClienteResponse.mensagem = ClienteResponse.mensagem + " Dúvidas enviar e-mail para suporte@conciliacao.example.";
            }

            // Saves the remote idCliente locally only while no id is stored yet (stored id 0), so
            // a later query never replaces an id that is already linked.
            if (ClienteResponse.existente != null && IdRevenda == 0)
            {
                gerRevendaModulo.AtualizarIdClienteEquals(empresa, revenda, ClienteResponse.existente.idCliente);
            }

            // An existing client that blocks new registration but allows an overlap not yet done
            // is reported as registrable, and the remote message is replaced.
            if (ClienteResponse.existente != null && !ClienteResponse.permiteNovoCadastro && ClienteResponse.permiteOverlap && !ClienteResponse.overlapRealizado)
            {
                ClienteResponse.permiteNovoCadastro = true;
                ClienteResponse.mensagem = "Cadastro permitido.";
            }

            // Runs last, so it also overrides the permission granted by the overlap rule above.
            if (revenda > 1)
            {
                ClienteResponse.permiteNovoCadastro = false;
            }

            return ClienteResponse;
        }

        /// <summary>
        /// With no stored remote id (0) it makes no HTTP call and returns null;
        /// ObterDropdownRevenda relies on that null.
        /// </summary>
        public IList<EqualsEstabelecimentosModel> ConsultarEstabelecimentos(int empresa, int revenda)
        {
            IList<EqualsEstabelecimentosModel> response = null;

            var IdRevenda = gerRevendaModulo.ObterIdEquals(empresa, revenda);
            var url = $"/cadastro/estabelecimentos/{IdRevenda}";
            var request = new RestRequest(Method.GET);
            if (IdRevenda != 0)
            {
                response = JsonConvert.DeserializeObject<IList<EqualsEstabelecimentosModel>>(Requisicao(url, request));
            }

            return response;
        }

        /// <summary>
        /// Builds the registration payload from two sources. Legal data such as razão social,
        /// inscrições and CNAE come from the local revenda; contact, address, CNPJ and products
        /// come from the form. The date sent is today's date without the time.
        /// </summary>
        public string CadastrarCliente(InformacaoCadastro informacaoCadastro, int empresa, int revenda)
        {
            var url = "/cadastro/";
            var request = new RestRequest(Method.POST);

            var dadosRevenda = gerRevendaModulo.ObterInformacoesRevenda(empresa, revenda);

            // One acceptance of a fixed terms version, attached to the only operator, who is sent
            // as master user.
            IList<TermosAceite> aceiteTermos = new List<TermosAceite>
            {
                new TermosAceite
                {
                    flAceite = 1,
                    idTermoUsoVersao = 81,
                },
            };

            IList<EqualsOperadoresModel> usuarios = new List<EqualsOperadoresModel>
            {
                new EqualsOperadoresModel
                {
                    dsEmail = informacaoCadastro.Email,
                    dsNome = informacaoCadastro.Nome,
                    dsTelefone = informacaoCadastro.Telefone,
                    flUsuarioMaster = true,
                    termosAceite = aceiteTermos,
                }
            };

            // The correspondence address is a field-by-field copy of the main address, so both
            // addresses sent are always the same.
            EnderecoCorrespondencia enderecoCorrespondencia = new EnderecoCorrespondencia
            {
                dsBairro = informacaoCadastro.Endereco.dsBairro,
                dsCep = informacaoCadastro.Endereco.dsCep,
                dsCidade = informacaoCadastro.Endereco.dsCidade,
                dsComplemento = informacaoCadastro.Endereco.dsComplemento,
                dsEndereco = informacaoCadastro.Endereco.dsEndereco,
                nrNro = informacaoCadastro.Endereco.nrNro,
                sgUf = informacaoCadastro.Endereco.sgUf,
            };

            var cadastroCliente = new CadastroClienteEqualsModel
            {
                dsRazaoSocial = dadosRevenda.RazaoSocial,
                dsNomeFantasia = informacaoCadastro.NomeFantasia,
                nrCpfCnpj = informacaoCadastro.CpfCnpj,
                nrInscricaoEstadual = dadosRevenda.InscricaoEstadual,
                nrInscricaoMunicipal = dadosRevenda.InscricaoMunicipal,
                cdCnae = dadosRevenda.Cnae,
                dataAssinatura = DateTime.Now.Date,
                endereco = informacaoCadastro.Endereco,
                enderecoCorrespondencia = enderecoCorrespondencia,
                canalDeVenda = new EqualsCanalDeVendaModel { id = canalVendaOnboard },
                operadores = usuarios,
                tiposDeNegocio = new[] { informacaoCadastro.TiposDeNegocio },
                estabelecimentos = informacaoCadastro.Estabelecimentos,
                produtosContratados = new[] { informacaoCadastro.ProdutosContratados },
            };

            var response = JsonConvert.DeserializeObject<ClienteResponse>(Requisicao(url, request, cadastroCliente));

            if (response == null)
            {
                throw new BeltaroException("Ocorreu um erro desconhecido.", null, 412, string.Empty);
            }

            // Throws before any local update, so the stored id and login stay unchanged when the
            // remote side reports the overlap as already done.
            if (response.realizadoOverlap)
            {
                throw new BeltaroException("Overlap ja foi realizado.", null, 412, string.Empty);
            }

            // The stored id is what ConsultarEstabelecimentos and CadastrarEstabelecimentos use in
            // their URLs afterwards; the form e-mail becomes the saved login.
            gerRevendaModulo.AtualizarIdClienteEquals(empresa, revenda, response.id);
            gerRevendaModulo.AtualizaLoginRaioX(empresa, revenda, informacaoCadastro.Email);

            return "Cadastro Onboard Realizado";
        }

        /// <summary>
        /// Posts a one-element list that carries only id, names, CNPJ and nrTipo from the input, to
        /// the URL keyed by the stored remote id. A failed call or an empty reply throws 412.
        /// </summary>
        public string CadastrarEstabelecimentos(EqualsEstabelecimentosModel equalsEstabelecimentosModel, int empresa, int revenda)
        {
            var IdRevenda = gerRevendaModulo.ObterIdEquals(empresa, revenda);

            var url = $"/cadastro/estabelecimentos/{IdRevenda}";
            var request = new RestRequest(Method.POST);

            IList<EqualsEstabelecimentosModel> equalsEstabelecimentos = new List<EqualsEstabelecimentosModel>()
            {
                new EqualsEstabelecimentosModel()
                {
                    id = equalsEstabelecimentosModel.id,
                    dsNomeFantasia = equalsEstabelecimentosModel.dsNomeFantasia,
                    dsRazaoSocial = equalsEstabelecimentosModel.dsRazaoSocial,
                    nrCpfCnpj = equalsEstabelecimentosModel.nrCpfCnpj,
                    nrTipo = equalsEstabelecimentosModel.nrTipo,
                },
            };

            var response = JsonConvert.DeserializeObject<IList<EqualsEstabelecimentosModel>>(Requisicao(url, request, equalsEstabelecimentos));

            if (response == null)
            {
                throw new BeltaroException("Nenhum estabelecimento atualizado.", null, 412, string.Empty);
            }

            return "Cadastro de Estabelecimento Realizado";
        }
    }
}
