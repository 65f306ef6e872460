/*
 * Drives the workshop "register request" screen: searching existing problem descriptions,
 * validating and creating a service request with its kit parts and services, and removing one.
 * Confirmation questions are raised as BeltaroException with code 208 and a yes/no dialog, and the
 * client answers by sending the request again with the reply filled in (PerguntaRecall,
 * ConfirmouRemocao). Selecionar is the creation entry point: it runs IncluirSolicitacao,
 * BloqueioTipoServico and ValidaFord, may route an out-of-warranty order to approval, then takes
 * the next number and calls GravaSolicitacao. Search goes from Procurar to ExecutaConsulta, which
 * picks the GWM complaint source or OfiRegistroProblema with a fallback query.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class RegistraSolicitacaoModulo : BaseModulo
    {
        /// <summary>
        /// UsuarioPermissao96 reflects whether the user has function 96, and the CCC code column is
        /// shown only for the FORD brand.
        /// </summary>
        public RegistraSolicitacaoInicializaTelaModel InicializaTela(int usuario, string marca)
        {
            return new RegistraSolicitacaoInicializaTelaModel
            {
                UsuarioPermissao96 = new FuncoesGerais().PermissaoFuncao(usuario, 96),
                ColCodCCCExibir = marca.Equals("FORD")
            };
        }

        /// <summary>
        /// Requires a search text and raises an exception instead of returning an empty list when
        /// nothing is found.
        /// </summary>
        public RegistraSolicitacaoResponseModel Procurar(RegistraSolicitacaoRequestModel request)
        {
            if (string.IsNullOrEmpty(request.Solicitacao))
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            var where = string.Empty;
            // Single quotes are doubled because the text is concatenated straight into the LIKE
            // clause.
            var solicitacao = request.Solicitacao.Replace("'", "''");

            // 'I' matches descriptions starting with the text, 'M' matches descriptions containing
            // it, and 'F' matches descriptions ending with it. For example, 'I' with "FREIO" gives
            // DES_PROBLEMA LIKE 'FREIO%'.
            switch (request.RadProcurarPelo)
            {
                case 'I':
                    where = " DES_PROBLEMA LIKE '" + solicitacao + "%' ";
                    break;
                case 'M':
                    where = " DES_PROBLEMA LIKE '%" + solicitacao + "%' ";
                    break;
                case 'F':
                    where = " DES_PROBLEMA LIKE '%" + solicitacao + "' ";
                    break;
            }

            // GWM complaints keep their text in DESCRICAO, so the column name is swapped while the
            // pattern stays the same.
            if(request.ReclamacaoGWM == 'S')
            {
                where = where.Replace(" DES_PROBLEMA", " DESCRICAO");
            }

            var resultado = ExecutaConsulta(request, where);

            // For GWM a plain not-found error is raised. Otherwise the 208 confirmation asks
            // whether to include a new request.
            if (!resultado.Any())
            {
                if (request.ReclamacaoGWM.Equals('S'))
                {
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
                }
                else
                {
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitação não encontrada. Deseja incluir nova?"));
                }
            }

            // A new request can be created only outside GWM complaint mode.
            return new RegistraSolicitacaoResponseModel
            {
                BtnNovaSolicitacaoEnable = !request.ReclamacaoGWM.Equals('S'),
                ListaSolicitacoes = resultado
            };
        }

        /// <summary>
        /// Builds the full WHERE clause around the LIKE filter and queries either GWM complaints or
        /// workshop problem records. The :Empresa, :Modelo, :ModeloServico and :Localizacao
        /// placeholders are handed to the lookup together with the request.
        /// </summary>
        public List<ConsultaProblemaModel> ExecutaConsulta(RegistraSolicitacaoRequestModel request, string filtro)
        {
            List<ConsultaProblemaModel> problemas;
            string where;

            if(request.ReclamacaoGWM.Equals('S'))
            {
                // The GWM path gets only the LIKE filter, without the empresa, model, situation or
                // location conditions used below.
                problemas = new ReclamacoesGWMModulo().BuscaReclamacoesGWM("WHERE " + filtro, request);
            }
            else
            {
                where = @"WHERE EMPRESA = :Empresa 
                                 AND (MODELO_SERVICO = :Modelo or MODELO_SERVICO IS NULL) 
                                 AND " + filtro + @" 
                                 AND (SITUACAO <> 'C' OR SITUACAO IS NULL) ";

                if (request.Localizacao.HasValue)
                {
                    where += " AND LOCALIZACAO = :Localizacao ";
                }

                problemas = new OfiRegistroProblemaModulo().BuscaSolicitacaoRegistrosProblema(where, request);

                // Caso não encontre nenhum problema usando o modelo_servico, busca sem esse filtro
                if (!problemas.Any())
                {
                    where = @"WHERE EMPRESA = :Empresa                                      
                                 AND " + filtro + @" 
                                 AND (SITUACAO <> 'C' OR SITUACAO IS NULL) ";

                    // The fallback adds the model filter again only when ModeloServico is filled,
                    // and uses that value instead of Modelo. With an empty ModeloServico, problems
                    // of every model are returned.
                    if (!string.IsNullOrEmpty(request.ModeloServico))
                    {
                        where += " AND(MODELO_SERVICO = :ModeloServico or MODELO_SERVICO IS NULL) ";
                    }

                    if (request.Localizacao.HasValue)
                    {
                        where += " AND LOCALIZACAO = :Localizacao ";
                    }

                    problemas = new OfiRegistroProblemaModulo().BuscaSolicitacaoRegistrosProblema(where, request);
                }
            }
            return problemas;
        }

        /// <summary>
        /// Runs only when the request updates OS items. A result of 1 (authorization needed) or 2
        /// (value above the category limit) stops the flow, and any other result lets it continue.
        /// </summary>
        public void BloqueioTipoServico(SelecionarSolicitacaoRequestModel request)
        {
            if (request.AtualizarItensOs.Equals('S'))
            {
                // Only the OS service type is passed for the check; the numeric arguments are sent
                // as zero.
                var bloqueio = new FuncoesGeraisOficinaModulo().BloqueioTipoServico(request.Empresa, request.Revenda, request.Contato, request.Usuario, 0, 0, 0, 0, string.Empty, request.TipoServico.TipoServicoOs.Value.ToString(), true);

                switch (bloqueio)
                {
                    case 1:
                        throw new BeltaroException("Para utilizar o tipo de serviço é necessário autorização. Monte um orçamento e envie para aprovação.");
                    case 2:
                        throw new BeltaroException("Valor superior ao permitido para a categoria. Monte um orçamento e envie para aprovação.");
                }
            }
        }

        /// <summary>
        /// Applies only to FORD warranty ('G') orders with CCC allowed. A description longer than
        /// 200 characters is rejected first.
        /// </summary>
        public void ValidaFord(SelecionarSolicitacaoRequestModel request)
        {

            if (request.TipoServico.TipoServicoOs.Equals('G') && request.Marca.Equals("FORD"))
            {

                if (request.TipoServico.PermitirCCC.Equals('S') && request.Solicitacao.Solicitacao.Length > 200)
                {
                    throw new BeltaroException("Conforme determinação da Ford, a descrição da reclamação do cliente para Garantia com CCC não poderá ultrapassar 200 caracteres.");
                }
            }

            if (request.TipoServico.TipoServicoOs.Equals('G') && request.Marca.Equals("FORD"))
            {
                // RegistraCcc returns true, so this branch throws for every FORD warranty order
                // with PermitirCCC 'S' that passed the length check.
                if(request.TipoServico.PermitirCCC.Equals('S') && RegistraCcc())
                {
                    throw new BeltaroException("Para serviço de garantia é obrigatório informar um código de CCC");
                }
            }
        }

        /// <summary>
        /// With a single service type, a filled description and an OS type are enough. Otherwise
        /// the chosen type must have a description and a request must be selected. Because of
        /// short-circuiting, SelecionaTipoServico, and its PermitirCCC reset, runs only on the
        /// second path.
        /// </summary>
        public bool IncluirSolicitacao(SelecionarSolicitacaoRequestModel request)
        {
            var result = request.TipoServicoUnico.Equals('S') &&
                            (!string.IsNullOrEmpty(request.TipoServico.DesTipoServico) && request.TipoServico.TipoServicoOs.HasValue);

            if (!result)
            {
                result = SelecionaTipoServico(request.TipoServico, request.Marca) && request.Solicitacao != null;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string in every path; errors and confirmations are raised as
        /// exceptions. When IncluirSolicitacao is false, nothing is validated or written.
        /// </summary>
        public string Selecionar(SelecionarSolicitacaoRequestModel request, IPecKitServicoModulo pecKitServicoModulo, IPecPecasKitModulo pecPecasKitModulo)
        {
            var nrSolicitacao = 0;
            if (IncluirSolicitacao(request))
            {
                BloqueioTipoServico(request);
                ValidaFord(request);

                if (request.TipoServico.TipoServicoOs.Equals('G'))
                {
                    if (request.AutorizarOSGarantia.Equals('S'))
                    {
                        // The warranty has lapsed when the sale date plus PrazoGarantia months is
                        // before today. For example, a sale 13 months ago with a 12-month term
                        // needs approval.
                        if (request.DataVendaVeiculo.AddMonths(request.PrazoGarantia) < DateTime.Today)
                        {
                            // Looks for an existing approval of function 93 for this contact; any
                            // non-null result lets the order proceed.
                            var autorizaOsGarantia = new GerAprovacaoModulo().ObterAprovacao(request.Empresa, request.Revenda, request.Contato, 93, null, null, null, null, true) != null;

                            if (!autorizaOsGarantia)
                            {
                                var observacao = "Autorização para abertura de O.S. de garantia para veículo ";
                                var msgPergunta = string.Concat(observacao, $"Chassi {request.Chassi} Placa {request.Placa} Data da Venda {request.DataVendaVeiculo.ToShortDateString()}");

                                // A user holding function 96 approves the request themselves, and
                                // an already approved record is written with that user as both
                                // requester and approver.
                                if (new FuncoesGerais().PermissaoFuncao(request.Usuario, 96))
                                {
                                    autorizaOsGarantia = true;
                                    GerAprovacaoModulo.GravaSolicitacaoAprovacao(new GerAprovacaoModel()
                                    {
                                        NumeroSolicitacaoAprovacao = -1,
                                        Contato = request.Contato,
                                        Funcao = 93,
                                        TipoOperacao = 'O',

                                        UsuarioSolicitante = request.Usuario,
                                        UsuarioAprovador = request.Usuario,
                                        Aprovado = 'S',
                                        ObservacaoIda = msgPergunta

                                    }, true);
                                }

                                // Without permission, a pending approval request with approver 0
                                // is written, and the method returns before a request number is
                                // taken or anything is saved.
                                if (!autorizaOsGarantia)
                                {
                                    GerAprovacaoModulo.GravaSolicitacaoAprovacao(new GerAprovacaoModel()
                                    {
                                        NumeroSolicitacaoAprovacao = -1,
                                        Contato = request.Contato,
                                        Funcao = 93,
                                        TipoOperacao = 'O',

                                        UsuarioSolicitante = request.Usuario,
                                        UsuarioAprovador = 0,
                                        ObservacaoIda = msgPergunta

                                    }, true);

                                    return string.Empty;
                                }
                            }
                        }
                    }
                }

                // The next request number is drawn per empresa, revenda and contact just before
                // saving, so it is used only when the request is actually recorded.
                nrSolicitacao = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_SOLICITACAO", request.Contato.ToString());

                GravaSolicitacao(request, request.Solicitacao, nrSolicitacao, pecKitServicoModulo, pecPecasKitModulo);
            }
            return "";
        }

        /// <summary>
        /// Forces PermitirCCC to 'N' for every brand except FORD, changing the passed object in
        /// place. It reports whether a service type description is present.
        /// </summary>
        public bool SelecionaTipoServico(SelecionaTipoServicoResponseModel tipoServico, string marca)
        {
            tipoServico.PermitirCCC = marca != "FORD" ? 'N' : tipoServico.PermitirCCC;

            return !string.IsNullOrEmpty(tipoServico.DesTipoServico);
        }

        public bool RegistraCcc()
        {
            return true;
        }

        /// <summary>
        /// A null answer raises the 208 question about campaign/recall. After the reply, "Sim" maps
        /// to 'S' and any other reply maps to 'N'.
        /// </summary>
        public char GetGarRecallLanreria(SelecionarSolicitacaoRequestModel request)
        {
            if (request.PerguntaRecall == null)
            {
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("A Solicitação é referente a alguma campanha/Recall?"));
            }
            else
            {
                if (request.PerguntaRecall.Equals("Sim"))
                    return 'S';
                else
                    return 'N';
            }
        }

        /// <summary>
        /// Uses the price policy stored for the OS service type and falls back to PoliticaUnica,
        /// then to 0, so the result always has a value.
        /// </summary>
        public int? BuscaPoliticaPrecoPorTipo(SelecionarSolicitacaoRequestModel request, OfiSolicitacaoModulo ofiSolicitacaoModulo)
        {
            var PoliticaPreco = ofiSolicitacaoModulo.BuscaPoliticaPrecoPorTipo(request.Empresa, request.Revenda, request.Contato, request.TipoServico.TipoServicoOs);

            int valor = PoliticaPreco.GetValueOrDefault();

            if (!PoliticaPreco.HasValue)
            {
                valor = request.PoliticaUnica.GetValueOrDefault(0);

                PoliticaPreco = valor;
            }

            return PoliticaPreco;
        }

        public bool GravaSolicitacao(SelecionarSolicitacaoRequestModel request, ConsultaProblemaModel Solicitacao, int nrSolicitacao, IPecKitServicoModulo pecKitServicoModulo, IPecPecasKitModulo pecPecasKitModulo)
        {

            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            var PoliticaPreco = 0;
            char? GarRecallLanreria;

            // The recall flag is asked of the user only when no LANRERIA warranty answer is already
            // stored.
            if (!ofiSolicitacaoModulo.VerificaSolicitacaoGarantiaLANRERIA(request.Empresa, request.Revenda, request.Contato, out GarRecallLanreria))
            {
                // This call can raise the recall question before anything is inserted, so a
                // repeated call after the answer starts the save again from here.
                GarRecallLanreria = GetGarRecallLanreria(request);
            }

            if (request.UsaPoliticaPreco)
            {
                // The price policy is looked up only when the request uses price policies;
                // otherwise 0 is recorded.
                PoliticaPreco = BuscaPoliticaPrecoPorTipo(request, new OfiSolicitacaoModulo()).Value;
            }

            var ofisolicitacaomodel = new OfiSolicitacaoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                NroSolicitacao = nrSolicitacao,
                DtaInclusao = DateTime.Now,
                TipoServico = request.TipoServico.CategoriaServico.Value.ToString(),
                TipoServicoOs = request.TipoServico.TipoServicoOs,
                Situacao = request.AtualizarItensOs.Equals('S') ? 0 : 1,
                DesSolicitacao = Solicitacao.Solicitacao,
                GarRecallLanreria = GarRecallLanreria,
                CategoriaServico = request.TipoServico.CategoriaServico > 0 ? request.TipoServico.CategoriaServico : null,
                BrirazoPeca = 1,
                ProximoServico = 1,
                ReclamacaoGwm = request.Marca.Equals("GM") ? Solicitacao.Nro.ToString() : null,
                PoliticaPrecoPeca = PoliticaPreco,
                CodCccReclamacao = request.ReclamacaoCCC

            };

            ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(ofisolicitacaomodel);

            // Kit parts and services are copied only for requests that did not come from a GWM
            // complaint.
            if (request.ReclamacaoGWM != 'S')
            {
                // Se possuir peças do kit, inclui na OfiPecaSolicitada:
                var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
                var listaPecasDoKit = pecPecasKitModulo.ListasPecasKit(request.Empresa, request.Kit);

                listaPecasDoKit.ForEach(pecaKit =>
                {
                    ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(new OfiPecaSolicitadaModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = nrSolicitacao,
                        NroLancamento = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_PECA_SOLICITADA", "NRO_LANCAMENTO"),
                        RevendaEstoque = request.Revenda,
                        Situacao = 1,
                        Kit = request.Kit,
                        ItemEstoque = pecaKit.ItemEstoque,
                        Quantidade = pecaKit.Quantidade,
                        ValUnitario = pecaKit.ValUnitario
                    });
                });

                // Se possuir serviços do kit, inclui na OfiServicoSolicitado:
                var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
                var listaServicosKit = pecKitServicoModulo.GetServicosKit(request.Empresa, request.Kit);

                listaServicosKit.ForEach(servicoKit =>
                {
                    ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(new OfiServicoSolicitadoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = nrSolicitacao,
                        NroLancamento = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_SERVICO_SOLICITADO", "NRO_LANCAMENTO"),
                        Situacao = request.AtualizarItensOs.Equals('S') ? 0 : 1,
                        Descricao = servicoKit.DesResumida,
                        Kit = servicoKit.Kit,
                        Servico = servicoKit.Servico,
                        Quantidade = Convert.ToDouble(servicoKit.UnidadeTempo),
                        ValUnitario = Convert.ToDouble(servicoKit.ValUnitario.Value),
                        Agendado = 'N'
                    });
                });
            }
            return true;
        }

        /// <summary>
        /// Only requests with situation 0 or 1 can be removed, and a first call without an answer
        /// raises the 208 confirmation. An answer other than "Sim" ends without deleting and
        /// returns an empty string.
        /// </summary>
        public string Remover(RemoverSolicitacaoRequestModel request)
        {
            if (request.Situacao > 1)
            {
                throw new BeltaroException("Solicitação não pode ser removida. Efetue o cancelamento da mesma.");
            }

            if (string.IsNullOrEmpty(request.ConfirmouRemocao))
            {
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                                        ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?"));
            }

            if (request.ConfirmouRemocao.Equals("Sim"))
            {
                // Exclue as peças do kit:
                var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
                // Requested parts and services are deleted before the request row they belong to.
                ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(request.Empresa, request.Revenda, request.Contado, request.NroSolicitacao);

                // Exclui os serviços do kit:
                var servicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
                servicoSolicitadoModulo.ExcluirOfiServicoSolicitado(request.Empresa, request.Revenda, request.Contado, request.NroSolicitacao);

                var ofisolicitacaomodel = new OfiSolicitacaoModulo();
                ofisolicitacaomodel.ExcluiOfiSolicitacao(new OfiSolicitacaoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contado,
                    NroSolicitacao = request.NroSolicitacao
                });
            }
            return "";
        }
    }
}
