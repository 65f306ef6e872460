using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using System.Diagnostics;

namespace MelveLin.Modulos.Veiculo.Atendimento
{
    /// <summary>
    /// Customer service (atendimento) of the vehicle department: the checks made before a salesman
    /// starts attending a customer, and the contact (CAC_CONTATO) that records the attendance.
    /// </summary>
    public class VeiAtendimentoClienteModulo : BaseModulo
    {
        /// <summary>
        /// Campaign and contact origin code of the vehicle department.
        /// </summary>
        private const string TipoDepartamentoVeiculos = "V";

        /// <summary>
        /// Function that lets a user open a contact even when the customer already has one open.
        /// </summary>
        private const int FuncaoIgnoraContatoAberto = 579;

        /// <summary>
        /// Function checked (and approval asked for) when attending a customer of another salesman.
        /// </summary>
        private const int FuncaoAtenderClienteOutroVendedor = 60;

        public VeiAtendimentoClienteModulo() : this(null) { }

        public VeiAtendimentoClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The "open contacts" box of the new contact screen starts checked when the branch blocks
        /// a new contact for a customer that already has one open.
        /// </summary>
        public InputVisiveisNovoContatoResult InputVisiveisNovoContato(int empresa, int revenda)
        {
            var parametro = new CacParametroModulo().ObterRegistroCacParametro(empresa, revenda);

            return new InputVisiveisNovoContatoResult
            {
                CkbContatosAbertosChecked = parametro?.BloqueioContatoPorCliente == 'S'
            };
        }

        /// <summary>
        /// Checks whether the customer may be attended: credit block, irregular tax situation, an
        /// open contact in the salesman's department, unanswered campaigns and another salesman
        /// attending the customer. Returns the stale-registration notice of the customer.
        /// </summary>
        public VeiRetornoAtendimentoClienteModel ValidacaoAtendimentoCliente(ValidacaoAtendimentoClienteModel model)
        {
            var cacParametro = new CacParametroModulo().ObterRegistroCacParametro(model.Empresa, model.Revenda);
            var mensagem = "";

            if (model.BloqueioCredito == 5)
                throw new BeltaroException("Cliente com venda suspensa.", new StackTrace(true), 412);

            new FatVendedorModulo().VerificaVendedor(model.Empresa, model.Revenda, model.Usuario);

            // Irregular situations are controlled by SEFAZ and Receita Federal.
            if (model.SituacaoIrregular == "S")
                throw new BeltaroException("Cliente com Situação Irregular no Sefaz ou Receita Federal.", new StackTrace(true), 412);

            if (PossuiContatoAberto(model.Empresa, model.Revenda, model.Usuario, model.Cliente, ref mensagem))
                throw new BeltaroException("Cliente já possui contato aberto neste departamento. \r\n" + mensagem, new StackTrace(true), 412);

            if (cacParametro?.MostrarCampanhas == 'S' && new CacCampanhaModulo().PossuiCampanhaNaoRespondida(model.DadosCampanhaAtualizacao, TipoDepartamentoVeiculos))
                throw new BeltaroException("Cliente possui um contato de campanha não respondido.", new StackTrace(true), 412);

            var retorno = new VeiRetornoAtendimentoClienteModel
            {
                notificacaoCadastroDesatualizadoModel = new FatNotificacaoCadastroDesatualizadoModulo().NotificarCadastroDesatualizado(model.Empresa, model.Revenda, model.Cliente, true)
            };

            if (cacParametro?.MostrarCampanhas == 'S' && model.DadosCampanhaAtualizacao != null)
                new CacGravaContatoCampanhaModulo().GravarContatoCampanha(model.Empresa, model.Revenda, model.Usuario, TipoDepartamentoVeiculos, model.DadosCampanhaAtualizacao);

            if (!string.IsNullOrEmpty(model.LoginUltimoUsuarioVendedor))
                VerificaPermissaoAtendimento(model);

            return retorno;
        }

        /// <summary>
        /// Opens the attendance contact of the customer, with the contact type, subtype, form and
        /// traffic origin of the branch's vehicle parameters and the department of the salesman.
        /// </summary>
        public RetornoInclusaoContatoAtendimentoModel IncluirNovoContatoAtendimentoVeiculo(NovoContatoAtendimentoVeiculoModel model)
        {
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            if (veiParametro == null)
                throw new BeltaroException($"Parâmetros de veículos não cadastrados para a empresa [{model.Empresa}] e revenda [{model.Revenda}].", new StackTrace(true), 412);

            var departamento = new FatVendedorModulo().ObterDepartamento(model.Empresa, model.Revenda, model.Usuario);
            if (departamento == 0)
                throw new BeltaroException($"[Erro 2031] Usuário [{model.Usuario}] não está cadastrado como Vendedor na empresa [{model.Empresa}] e revenda [{model.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", new StackTrace(true), 412);

            var contato = new CacContatoModulo().NovoContato("A", "ATENDIMENTO VEICULOS", "P", TipoDepartamentoVeiculos, departamento,
                veiParametro.TipoContato, veiParametro.SubTipoContato, model.Usuario,
                model.Usuario, model.Cliente, veiParametro.FormaContato,
                veiParametro.OrigemTrafego, model.Empresa,
                model.Revenda, 0, "0", "");

            var cliente = new FatClienteModulo().ObterDadosContatoCliente(model.Cliente);

            return new RetornoInclusaoContatoAtendimentoModel
            {
                CodContato = contato,
                CodCliente = model.Cliente,
                NomeCliente = cliente?.Nome,
                AbrirTelaRespondeQuestionario = PossuiQuestionarioResponder(model.Empresa, model.Revenda, contato)
            };
        }

        /// <summary>
        /// Saves the contact data (name, e-mails, phones) of the customer being attended.
        /// </summary>
        public void AlterarDadosCliente(AtendimentoAtualizaClienteModel dados)
        {
            if (dados?.DadosCliente == null)
                throw new BeltaroException("Os dados do cliente devem ser informados.", new StackTrace(true), 412);

            var fatClienteModulo = new FatClienteModulo();
            var anterior = fatClienteModulo.ObterDadosContatoCliente(dados.DadosCliente.Cliente);
            if (anterior == null)
                throw new BeltaroException($"[Erro 2930] Cliente [{dados.DadosCliente.Cliente}] inexistente.", new StackTrace(true), 412);

            fatClienteModulo.AtualizaDadosContatoCliente(anterior, dados.DadosCliente, dados.Empresa, dados.Revenda, dados.Usuario);
        }

        /// <summary>
        /// Warns when the vehicle chosen for the proposal already is in an open proposal of another
        /// customer; no warning returns an empty message.
        /// </summary>
        public ValidaAtendimentoPropostaResult ValidaAtendimentoProposta(ValidaAtendimentoPropostaRequest request)
        {
            var retorno = new ValidaAtendimentoPropostaResult { MensagemAlerta = string.Empty };
            if (string.IsNullOrEmpty(request.Veiculo))
                return retorno;

            const string sql = @"SELECT FC.NOME Nome,
                                        VP.SITUACAO Situacao
                                   FROM VEI_PROPOSTA VP
                                   JOIN FAT_CLIENTE FC ON (FC.CLIENTE = VP.CLIENTE)
                                  WHERE VP.EMPRESA = :EmpresaVeiculo
                                    AND VP.VEICULO = :Veiculo
                                    AND VP.SITUACAO <> '8'";

            var proposta = DbContext.Obter<InfoVeiculoPropostaModel>(sql, new { request.EmpresaVeiculo, request.Veiculo });
            if (proposta != null)
                retorno.MensagemAlerta = $"Veículo [{request.Veiculo}] já está em proposta do cliente [{proposta.Nome}] (situação [{proposta.Situacao}]).";

            return retorno;
        }

        /// <summary>
        /// True when the CRM parameters block a new contact for a customer with an open contact in
        /// the department of the user, and such a contact exists; the message describes it.
        /// </summary>
        public bool PossuiContatoAberto(int empresa, int revenda, int usuario, int cliente, ref string mensagem)
        {
            if (new FuncoesGerais().PermissaoFuncao(usuario, FuncaoIgnoraContatoAberto, null))
                return false;

            var parametro = new CacParametroModulo().ObterRegistroCacParametro(empresa, revenda);
            if (parametro?.BloqueioContatoPorCliente != 'S')
                return false;

            var pesquisaEmTodasRevendas = parametro.PesqContatoOutrasRev == 'S';
            var departamento = new FatVendedorModulo().ObterDepartamento(empresa, revenda, usuario);
            var identificacao = new GerDepartamentoModulo().ObterIdentificacaoDepartamento(empresa, revenda, departamento);

            string sql = @"select CCO.REVENDA Revenda, CCO.CONTATO Contato, CCO.DTA_CONTATO DtaContato, GUS.LOGIN Login, CSC.DES_STATUS_CONTATO DesStatusContato
                             from CAC_CONTATO CCO
                                  left outer join CAC_STATUS_CONTATO CSC
                               on CSC.EMPRESA = CCO.EMPRESA
                              and CSC.STATUS_CONTATO = CCO.STATUS_CONTATO,
                                  GER_USUARIO GUS, GER_DEPARTAMENTO GDE
                            where CCO.EMPRESA = :empresa ";

            if (!pesquisaEmTodasRevendas)
                sql += "   and CCO.REVENDA = :revenda ";

            sql += @"   and CCO.CLIENTE = :cliente
                        and CCO.SITUACAO = 'A'
                        and coalesce(CCO.POSVENDA,'N') = 'N'
                        and GUS.USUARIO  = CCO.USUARIO_ENCAMINHADO
                        and GDE.EMPRESA = CCO.EMPRESA
                        and GDE.REVENDA = CCO.REVENDA
                        and GDE.DEPARTAMENTO  = CCO.DEPARTAMENTO
                        and GDE.IDENTIFICACAO = :identificacao ";

            var contato = DbContext.Obter<ContatoClienteModel>(sql, new { empresa, revenda, cliente, identificacao });
            if (contato == null)
                return false;

            mensagem = $" Contato [{contato.Contato}] Data/Hora [{contato.DtaContato}] \r\n Usuário [{contato.Login}]";
            if (pesquisaEmTodasRevendas)
                mensagem += $" Revenda [{contato.Revenda}]";
            if (!string.IsNullOrEmpty(contato.DesStatusContato))
                mensagem += "\r\n Status [" + contato.DesStatusContato + "]";
            mensagem += "\r\n \r\n Não é possível prosseguir devido a marcação do parâmetro [Bloquear abertura de um novo contato quando o cliente já possuir um contato aberto] no menu [CRM Plus - Parâmetros - Módulo].";

            return true;
        }

        /// <summary>
        /// When another salesman is attending the customer and the branch blocks that, the user is
        /// asked to confirm (answer travels in PerguntaAutorizacaoAtendimento) and the approval of
        /// the function is checked.
        /// </summary>
        private void VerificaPermissaoAtendimento(ValidacaoAtendimentoClienteModel model)
        {
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);
            var usuarioAtendendo = model.LoginUltimoUsuarioVendedor.Trim();

            if (veiParametro?.BloqAtendOutroUsuario == 'N' || usuarioAtendendo == model.LoginUsuario)
                return;

            var mensagem = $"Cliente sendo atendido pelo usuário [{usuarioAtendendo}]. ";

            if (string.IsNullOrEmpty(model.PerguntaAutorizacaoAtendimento))
            {
                var dialogConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"{mensagem}Continuar?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmacao);
            }

            if (model.PerguntaAutorizacaoAtendimento != "S")
                throw new BeltaroException($"Atendimento continuará sendo feito pelo o usuário [{usuarioAtendendo}]", new StackTrace(true), 412);

            long.TryParse(model.UltimoConato, out var ultimoContato);
            GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(model.Empresa, model.Revenda, ultimoContato, model.Usuario, FuncaoAtenderClienteOutroVendedor, null, true, 0, -1, 'P', 0, 0, 0, 0, mensagem);
        }

        /// <summary>
        /// True when the new contact has a questionnaire waiting to be answered
        /// (CAC_QUESTIONARIO_RESPONDER).
        /// </summary>
        private bool PossuiQuestionarioResponder(int empresa, int revenda, int contato)
        {
            const string sql = @"SELECT COUNT(*)
                                   FROM CAC_QUESTIONARIO_RESPONDER
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato }) > 0;
        }
    }
}
