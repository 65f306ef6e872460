/*
 * Applies a customer's chosen BeltaroPromo option to a workshop attendance. Three entry overloads
 * take different source records (a selection insertion, a requested part, a requested service).
 * Each first reads the client, service type and origin code for the attendance through
 * ObterDadosAtendimento, builds a BeltaroPromoMotorAlteraOpcaoModel and hands it to the core
 * overload. The core overload checks the request, fetches the promotion options and writes the
 * chosen option into the attendance. For type "E" with an OS number it then reruns OS closing and
 * tax calculation. Every helper module runs on this module's DbContext, and the caller's
 * transaction is passed through each step.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Data.Common;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorAlteraOpcaoModulo: BaseModulo, IBeltaroPromoMotorAlteraOpcaoModulo
    {
        /// <summary>
        /// Helper modules built once per instance in the constructor. The core overload calls them
        /// in order: options lookup, attendance update, then OS closing.
        /// </summary>
        private readonly BeltaroPromoMotorModulo beltaroPromoMotorModulo;
        private readonly BeltaroPromoMotorAtualizaAtendimentoModulo beltaroPromoMotorAtualizaAtendimentoModulo;
        private readonly ProcessaFechamentoOsModulo processaFechamentoOsModulo;

        public BeltaroPromoMotorAlteraOpcaoModulo() : this(null)
        { }

        /// <summary>
        /// The helpers are created from this.DbContext rather than the raw argument, so they always
        /// run on the same context the base class holds.
        /// </summary>
        public BeltaroPromoMotorAlteraOpcaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            this.beltaroPromoMotorModulo = new BeltaroPromoMotorModulo(this.DbContext);
            this.beltaroPromoMotorAtualizaAtendimentoModulo = new BeltaroPromoMotorAtualizaAtendimentoModulo(this.DbContext);
            this.processaFechamentoOsModulo = new ProcessaFechamentoOsModulo(this.DbContext);
        }

        /// <summary>
        /// Only this overload fills NroOs, so only calls arriving here can reach the OS closing
        /// step. A null Contato becomes 0 and a missing selected option becomes -1, and the core
        /// overload silently ignores both.
        /// </summary>
        public void AlteraOpcaoBeltaroPromo(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, int? nroOs, IDbTransaction transaction = null)
        {
            // The lookup uses Empresa and Revenda from configuracaoOrigem, while the
            // identification below uses the ones in parametrosSelecao. CodigoOrigem also comes
            // from configuracaoOrigem here, not from the query.
            BeltaroPromoMotorDadosAtendimento dadosAtendimento = this.ObterDadosAtendimento(
                selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Empresa,
                selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Revenda,
                selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Contato.GetValueOrDefault(),
                transaction
            );

            BeltaroPromoMotorAlteraOpcaoModel request = new BeltaroPromoMotorAlteraOpcaoModel
            {
                Cliente = dadosAtendimento.Cliente,
                Option = selPecaPaiInsereNaSelecao?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao ?? -1,
                Identificador = new DTO.Models.Geral.DadosIdentificacaoAtendimentoModel
                { 
                    Empresa = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Empresa,
                    Revenda = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Revenda,
                    Contato = selPecaPaiInsereNaSelecao.dadosOrigem.parametrosSelecao.Contato.GetValueOrDefault(),
                    NroOs = nroOs,
                    TipoServicoOS = dadosAtendimento.TipoServicoOS,
                    CodigoOrigem = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.CodigoOrigem
                }
            };

            this.AlteraOpcaoBeltaroPromo(request, transaction);
        }

        /// <summary>
        /// No NroOs is set here, so the core overload never runs OS closing for a requested part.
        /// The origin code comes from the attendance query.
        /// </summary>
        public void AlteraOpcaoBeltaroPromo(OfiPecaSolicitadaModel ofiPecaSolicitada, SelPecaPaiInsereNaSelecaoModel peca, IDbTransaction transaction = null)
        {
            BeltaroPromoMotorDadosAtendimento dadosAtendimento = this.ObterDadosAtendimento(
                ofiPecaSolicitada.Empresa,
                ofiPecaSolicitada.Revenda,
                ofiPecaSolicitada.Contato,
                transaction
            );

            BeltaroPromoMotorAlteraOpcaoModel request = new BeltaroPromoMotorAlteraOpcaoModel
            {
                Cliente = dadosAtendimento.Cliente,
                Option = peca?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao ?? -1,
                Identificador = new DTO.Models.Geral.DadosIdentificacaoAtendimentoModel
                { 
                    Empresa = ofiPecaSolicitada.Empresa,
                    Revenda = ofiPecaSolicitada.Revenda,
                    Contato = ofiPecaSolicitada.Contato,
                    TipoServicoOS = dadosAtendimento.TipoServicoOS,
                    CodigoOrigem = dadosAtendimento.CodigoOrigem
                }
            };

            this.AlteraOpcaoBeltaroPromo(request, transaction);
        }

        /// <summary>
        /// Same flow as the part overload, but the option is read from the service item. A missing
        /// selection again becomes -1.
        /// </summary>
        public void AlteraOpcaoBeltaroPromo(OfiServicoSolicitadoModel servicoSolicitado, ManutencaoAtendimentoServicosItem servico, IDbTransaction transaction = null)
        {
            BeltaroPromoMotorDadosAtendimento dadosAtendimento = this.ObterDadosAtendimento(
                servicoSolicitado.Empresa,
                servicoSolicitado.Revenda,
                servicoSolicitado.Contato,
                transaction
            );

            BeltaroPromoMotorAlteraOpcaoModel request = new BeltaroPromoMotorAlteraOpcaoModel
            {
                Cliente = dadosAtendimento.Cliente,
                Option = servico.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao ?? -1,
                Identificador = new DTO.Models.Geral.DadosIdentificacaoAtendimentoModel
                {
                    Empresa = servicoSolicitado.Empresa,
                    Revenda = servicoSolicitado.Revenda,
                    Contato = servicoSolicitado.Contato,
                    TipoServicoOS = dadosAtendimento.TipoServicoOS,
                    CodigoOrigem = dadosAtendimento.CodigoOrigem
                }
            };

            this.AlteraOpcaoBeltaroPromo(request, transaction);
        }

        /// <summary>
        /// Does nothing at all when BeltaroPromo is not active for the company. Callers get no
        /// signal in that case or when the guard below rejects the request.
        /// </summary>
        public void AlteraOpcaoBeltaroPromo(BeltaroPromoMotorAlteraOpcaoModel request, IDbTransaction transaction = null)
        {
            if (BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa))
            {
                // Accepts only a positive contact, an option of 0 or more, and service type "E" or
                // "B". For example, Option -1 from a missing selection, or a null type left by the
                // query when no first solicitation exists, returns here without changes.
                if (request.Identificador.Contato <= 0 || request.Option < 0 || (request.Identificador.TipoServicoOS != "E" && request.Identificador.TipoServicoOS != "B"))
                    return;

                // Reloads the current promotion options for the attendance, with Devolucao false
                // and InitTck true, so the update below works on fresh data.
                BeltaroPromoItemPromocaoModel beltaroPromoItemPromocaoModel = this.beltaroPromoMotorModulo.ObterOpcoes(new BeltaroPromoBaseRequest
                {
                    Empresa = request.Identificador.Empresa,
                    Revenda = request.Identificador.Revenda,
                    Usuario = request.Identificador.Usuario,
                    CodigoOrigem = request.Identificador.CodigoOrigem,
                    Contato = request.Identificador.Contato,
                    Devolucao = false,
                    InitTck = true,
                    TipoServicoOS = request.Identificador.TipoServicoOS
                }, false, transaction);

                // Records the selected option against the loaded promotion within the same
                // transaction.
                this.beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(beltaroPromoItemPromocaoModel, request.Identificador, null, null, request.Option, transaction);

                // OS closing is redone only for type "E" with an OS number above zero. A null
                // NroOs counts as 0, and type "B" never enters.
                if (request.Identificador.TipoServicoOS == "E" && request.Identificador.NroOs.GetValueOrDefault() > 0)
                {
                    // All four client fields get the same Cliente from the attendance. The ICMS
                    // flag is inverted from the company setting: a value of "S" gives 'N', and any
                    // other value gives 'S'. The transaction is cast to DbTransaction because this
                    // module takes that type.
                    this.processaFechamentoOsModulo.InicializaProcessosFechamentoOs(new ProcessaFechamentoOsRequest
                    {
                        Empresa = request.Identificador.Empresa,
                        Revenda = request.Identificador.Revenda,
                        NroOs = request.Identificador.NroOs.GetValueOrDefault(),
                        Contato = request.Identificador.Contato,
                        TipoServicoOs = request.Identificador.TipoServicoOS.ToChar(),
                        Usuario = request.Identificador.Usuario,
                        ClienteNf = request.Cliente,
                        ClienteNfSer = request.Cliente,
                        ClienteFaturamento = request.Cliente,
                        ClienteFaturamentoServico = request.Cliente,
                        DescontarValorICMSDesoneradoNota = GerRevendaModulo.BuscaGerRevenda(
                                                               request.Identificador.Empresa, 
                                                               request.Identificador.Revenda, 
                                                               "NAODESCONTAR_ICMSDESONERADO") == "S"
                                                               ? 'N'
                                                               : 'S'
                    }, (DbTransaction)transaction);

                    // Takes no arguments, so it works on what InicializaProcessosFechamentoOs set
                    // up in the shared module instance. It must therefore stay after that call.
                    this.processaFechamentoOsModulo.CalculaImpostosFechamentoOs();
                }
            }
        }

        /// <summary>
        /// Reads the client, service type and origin code for one attendance identified by company,
        /// dealership and contact.
        /// </summary>
        private BeltaroPromoMotorDadosAtendimento ObterDadosAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Origin 'P' yields code 32 and type 'B'. Origin 'O' yields 28 when SITUACAO is 1 and
            // 27 otherwise. Any other origin yields 0. Apart from 'P', the type comes from
            // solicitation number 1 and is null if there is none. The client is the billing client
            // when set, otherwise the contact's client. The inner join means no row is returned
            // without a matching CAC_CONTATO.
            string query = @"SELECT CASE
		                          WHEN OA.ORIGEM = 'P' THEN
			                          32
                                  WHEN OA.ORIGEM = 'O' AND OA.SITUACAO = 1 THEN
			                          28
		                          WHEN OA.ORIGEM = 'O' THEN
			                          27
		                          ELSE
			                          0
	                          END CodigoOrigem,
	                          COALESCE(OA.CLIENTE_FATURAMENTO, CC.CLIENTE) Cliente,
	                          CASE
		                          WHEN OA.ORIGEM = 'P' THEN
			                          'B'
		                          ELSE
			                          OS.TIPO_SERVICO_OS
	                          END TipoServicoOS
	                     FROM OFI_ATENDIMENTO OA
	               INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA AND CC.REVENDA = OA.REVENDA AND CC.CONTATO = OA.CONTATO)
	                LEFT JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = OA.EMPRESA AND OS.REVENDA = OA.REVENDA AND OS.CONTATO = OA.CONTATO AND OS.NRO_SOLICITACAO = 1)
	                    WHERE OA.EMPRESA = :empresa
	                      AND OA.REVENDA = :revenda
	                      AND OA.CONTATO = :contato";

            // The anonymous object's property names bind to the :empresa, :revenda and :contato
            // parameters of the query.
            return this.DbContext.Obter<BeltaroPromoMotorDadosAtendimento>(query, new
            {
                empresa,
                revenda,
                contato
            }, transaction);
        }
    }
}
