/*
 * Handles workshop order (O.S.) maintenance: removing a service, checking whether an O.S. service
 * type has expired, blocking or unblocking a part, transferring a third-party part, changing a
 * part's SG number, toggling a part between external and internal, and recording a lost sale when
 * a part is removed. Each part operation first loads the order's parts list and picks the entry
 * whose NroLancamento matches the request, then throws a BeltaroException with status 412 if
 * nothing matches or a rule fails. GravaVendaPerdida may first update the solicitation and open a
 * CRM contact, then calls ProcessaVendaPerdida. ProcessaVendaPerdida creates a CRM contact,
 * inserts or accumulates the PEC_VENDA_PERDIDA row, closes that contact and logs a providência for
 * it.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.Geral;
using System;
using System.Linq;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Realiza a exclusão de um serviço de oficina e todos os processos associados.
        /// </summary>
        public void RealizaFluxoCancelamento(int empresa, int revenda, int usuario, int nroOs, int nroLancamento)
        {
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();

            // The simplified order is loaded up front because its NroOS and Contato are needed by
            // the TOYO steps further down.
            OfiOrdemServicoModel ordemServicoModel = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOs);

            // The service is picked from every service on the order by NroLancamento, so an
            // unknown launch number fails here with 412 before anything is changed.
            OfiAtendimentoAuxiliar servico = ofiOrdemServicoModulo.RetornaDadosServicoOficina(empresa, revenda, nroOs)
                .Find(x => x.NroLancamento == nroLancamento);

            if (servico == null)
            {
                throw new BeltaroException("Serviço não encontrado!", null, 412);
            }

            // Marca and TipoMarca are read here only to decide whether the leads NOK flow applies.
            // The null-conditional passes a null type when TipoMarca is null.
            GerRevendaDadosMarcaModel infoRevenda = gerRevendaModulo.ObterDadosMarca(empresa, revenda);

            GerProjetosModulo gerProjetosModulo = new(DbContext);

            // When the leads NOK flow applies, the removed service is recorded before
            // DeletaServico runs, while its data still exists.
            if (gerProjetosModulo.UtilizaLeadsNok(empresa, revenda, usuario, infoRevenda.Marca, infoRevenda.TipoMarca?[0]))
            {
                InsereServicoExcluido(servico, false);
            }

            // For Selrozo, the workshop schedule entry and the integration event use the order's
            // contact and the service's request number. So they run before the service row is
            // removed.
            if (gerRevendaModulo.Marca == "TOYO")
            {
                // The brand test above reads Marca from the class-level gerRevendaModulo instance,
                // not from one built for this empresa and revenda.
                new OfiProgramacaoOficinaModulo().ExcluirOfiProgramacaoOficina(empresa, revenda, ordemServicoModel.NroOS, ordemServicoModel.Contato, servico.NroLancamento, servico.NroSolicitacao);
                new ToyEventoModulo(empresa, revenda).InserirToyEventoDCheck(ordemServicoModel.Contato, CodigosAlertaServiceBus.IntegracaoSegnoOS);
            }

            // Deletion is the last step, so every earlier lookup and record still sees the service
            // row.
            DeletaServico(empresa, revenda, usuario, servico);
        }

        /// <summary>
        /// Returns true only when the due date for the given O.S. service type has passed and no
        /// authorizing user login is recorded for it. A null or unlisted type returns false.
        /// </summary>
        public bool FechaOsVencida(char? tipoServicoOs, OfiOrdemServicoItemResponse model)
        {
            var gerRevendaModulo = new GerRevendaModulo(model.CodigoEmpresa, model.CodigoRevenda);
            var marca = gerRevendaModulo.Marca;
            // Example: for type 'E' with DataVencimentoOSServicoExterno one hour ago and an empty
            // NomeLoginUsuarioAutorizanteExterno, the 'E' case matches and the method returns
            // true. With a login filled in, no case matches and it returns false.
            var dataAtual = DateTime.Now;
            switch (tipoServicoOs)
            {
                case 'E' when model.DataVencimentoOSServicoExterno <= dataAtual && string.IsNullOrEmpty(model.NomeLoginUsuarioAutorizanteExterno):
                case 'I' when model.DataVencimentoOSServicoInterno <= dataAtual && string.IsNullOrEmpty(model.NomeLoginUsuarioAutorizanteInterno):
                case 'G' when model.DataVencimentoOSServicoGarantia <= dataAtual && string.IsNullOrEmpty(model.NomeLoginUsuarioAutorizanteGarantia):
                case 'R' when model.DataVencimentoOSServicoRevisaoServico <= dataAtual && string.IsNullOrEmpty(model.NomeLoginUsuarioAutorizanteRevisaoServico):
                // Type 'C' counts only for brand SCA. It takes its due date from the PMS Scania
                // field and its authorizer from the revision-service login.
                case 'C' when marca == "SCA" && model.DataVencimentoOSServicoPMSScania <= dataAtual && string.IsNullOrEmpty(model.NomeLoginUsuarioAutorizanteRevisaoServico):
                    return true;
            }
            return false;
        }

        public string BloquearDesbloquearPecas(BloquearDesbloquearPecasRequest request)
        {
            // Only two target states are accepted: 'B' (blocked) and 'A' (open).
            if (request.Situacao != 'B' && request.Situacao != 'A')
            {
                throw new BeltaroException("A nova situação precisa ser Bloqueada, ou Aberta!", null, 412);
            }

            // Function 34 is the permission checked for blocking and unblocking. It is checked
            // before any data is loaded.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 34))
            {
                throw new BeltaroException("Usuário não possui permissão para executar a função.", null, 412);
            }

            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();

            OfiPecaOS? peca = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, 412);
            }

            // LiberaManutencao decides from the piece's service type whether the order can still
            // be changed for that type.
            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, peca.NroOs, peca.TipoServicoOs.ToString()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }

            // The state transition rules are: blocking needs the piece to be 'A', and opening
            // needs it to be 'B'. A request for the state the piece already has therefore fails
            // with one of these two messages.
            if (peca.Situacao != 'A' && request.Situacao == 'B')
            {
                throw new BeltaroException("Peça não pode ser bloqueada pois já foi requisitada.", null, 412);
            }

            if (peca.Situacao != 'B' && request.Situacao == 'A')
            {
                throw new BeltaroException("Peça não está bloqueada.", null, 412);
            }

            // The Scania solicitation-closing check runs after all local checks and before the
            // state is written, so a failure here leaves the piece unchanged.
            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, peca.NroSolicitacao, "Peça");

            OfiPecaOSModulo ofiPecaOSModulo = new();

            ofiPecaOSModulo.AlteraSituacaoPecaOs(peca.Empresa, peca.Revenda, peca.NroOs, peca.NroLancamento, request.Situacao);

            return string.Format("{0} alterado com sucesso!", "Peça");
        }

        /// <summary>
        /// Moves an allocated third-party part through FuncoesGeraisOficinaModulo. It needs two
        /// calls: the first, without an answer, raises a confirmation dialog, and the second, with
        /// answer "S", performs the transfer.
        /// </summary>
        public string TransfereTerceirosAlocado(TransfereTerceirosAlocadoRequest request)
        {
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();

            OfiPecaOS? peca = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, 412);
            }

            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, peca.NroOs, peca.TipoServicoOs.ToString()))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }

            // Function 90 is the permission checked for this transfer. Unlike in
            // BloquearDesbloquearPecas, it is checked after the piece and maintenance checks.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 90))
            {
                throw new BeltaroException("Usuário não possui permissão para executar a função.", null, 412);
            }

            // Only pieces in state 'T' with a quantity of zero or more pass. For example, a 'T'
            // piece with quantity -1 is rejected.
            if (peca.Situacao != 'T' || peca.Quantidade < 0)
            {
                throw new BeltaroException("Peça não é terceiros, ou quantidade é menor que 0.", null, 412);
            }

            // A piece linked to a shipment invoice (ContatoNfRemessa set) cannot be transferred.
            if (peca.ContatoNfRemessa != null)
            {
                throw new BeltaroException("Item possui nota fiscal de remessa. Não pode ser transferido.", null, 412);
            }

            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, peca.NroSolicitacao, "Peça");

            // An empty answer ends this call with status 208 and a yes/no dialog asking the caller
            // to confirm. The caller must repeat the request with PerguntaConfirmaTransferencia
            // filled in.
            if (string.IsNullOrEmpty(request.PerguntaConfirmaTransferencia))
            {
                BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    "Confirma transferência ?"
                );
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", confirmacao);
            }

            // Only "S" performs the transfer. Any other non-empty answer is treated as a refusal
            // and raises 412.
            if (request.PerguntaConfirmaTransferencia == "S")
            {
                new FuncoesGeraisOficinaModulo().TransfereTerceirosAlocado(request.Empresa, request.Revenda, peca.Contato, peca.NroOs, peca.NroSolicitacao, peca.NroLancamento, peca.ItemEstoque, peca.Quantidade);
            }
            else
            {
                throw new BeltaroException("Ação não realizada!", null, 412);
            }

            return string.Format("{0} alterado com sucesso!", "Peça");
        }

        public string AlterarNroSGPecas(AlterarNroSGPecasRequest request)
        {
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();

            OfiPecaOS? peca = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, 412);
            }

            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new();
            // The piece's ClaimNoIls and the 'P' flag are passed with the new SG value. The only
            // precondition checked in this method is that the piece exists on the order.
            funcoesGeraisOficinaModulo.AlteraNroSG(request.Empresa, request.Revenda, request.NroOs,
                request.NroLancamento, peca.ClaimNoIls, 'P', request.NovoValorSg);

            return string.Format("{0} alterado com sucesso!", "Peça");
        }

        /// <summary>
        /// Toggles PECA_EXTERNA_ILS on the piece: a null value becomes 'S', and any other value
        /// becomes null.
        /// </summary>
        public MarcarPecaComoExternaResult MarcarPecaComoExterna(MarcarPecaComoExternaRequest request)
        {
            MarcarPecaComoExternaResult result = new();
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();

            OfiPecaOS? peca = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, 412);
            }

            // The SET clause is built here as a fixed literal and passed whole to
            // MarcaPecaOSExternaInterna. It never contains request data.
            string set = " set PECA_EXTERNA_ILS = null ";

            if (peca.PecaExternaIls == null)
            {
                set = "set PECA_EXTERNA_ILS = 'S' ";
            }

            OfiPecaOSModulo pecaOSModulo = new();

            pecaOSModulo.MarcaPecaOSExternaInterna(peca.Empresa, peca.Revenda, peca.NroOs, peca.NroLancamento, set);

            // The caption is chosen from the value read before the update, not from the value just
            // written.
            if (peca.PecaExternaIls == null)
            {
                result.BtnPecaExternaCaption = "Marcar Peça como Externa";
            }
            else
            {
                result.BtnPecaExternaCaption = "Marcar Peça como Interna";
            }

            result.MensagemSucesso = string.Format("{0} alterado com sucesso!", "Peça");

            return result;
        }

        /// <summary>
        /// infoPeca lets a caller that already has the piece skip reloading the parts list. The
        /// method throws 412 unless a positive Motivo is supplied and the lost sale is recorded.
        /// </summary>
        public void GravaVendaPerdida(GravaVendaPerdidaPecaRequest request, OfiPecaOS? infoPeca = null)
        {
            bool processaVendaPerdida = false;

            GerRevendaDadosMarcaModel consultaMarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);

            GerProjetosModulo gerProjetosModulo = new(DbContext);
            // Unlike RealizaFluxoCancelamento, an empty TipoMarca is mapped to null here, so
            // indexing [0] is only reached for a non-empty string.
            bool utilizaLeadNok = gerProjetosModulo.UtilizaLeadsNok(request.Empresa, request.Revenda, request.Usuario,
                consultaMarca.Marca,
                string.IsNullOrEmpty(consultaMarca.TipoMarca)
                    ? null
                    : consultaMarca.TipoMarca[0], false);

            OfiOrdemServicoModulo ofiOrdemServicoModulo = new();
            OfiPecaOS? peca = infoPeca ?? ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato)
                .Find(x => x.NroLancamento == request.NroLancamento);

            if (peca == null)
            {
                throw new BeltaroException("Peça não encontrado!", null, 412);
            }

            if (utilizaLeadNok)
            {
                DateTime? dataNovaTarefaProspeccao = null;

                // EnviarProspeccao picks the unit for the next prospecting date: 1 adds days, 2
                // adds weeks and 3 adds months. A missing quantity counts as 0. For example,
                // option 2 with quantity 3 gives now plus 21 days. Any other option leaves the
                // date null.
                switch (request.EnviarProspeccao)
                {
                    case 1:
                        dataNovaTarefaProspeccao = DateTime.Now.AddDays(request.QtdEnviarProspeccao ?? 0);
                        break;
                    case 2:
                        dataNovaTarefaProspeccao = DateTime.Now.AddDays((request.QtdEnviarProspeccao ?? 0) * 7);
                        break;
                    case 3:
                        dataNovaTarefaProspeccao = DateTime.Now.AddMonths((request.QtdEnviarProspeccao ?? 0));
                        break;
                }

                // DTA_PROVAVEL is added to the statement only when a date was computed, so with no
                // date the stored value is kept and only STATUS_REPARO_PEND is set to 'P'.
                string update = "UPDATE OFI_SOLICITACAO SET ";
                if (dataNovaTarefaProspeccao.HasValue)
                {
                    update += " DTA_PROVAVEL = :dataProvavel, ";
                }

                update += @" STATUS_REPARO_PEND = 'P'
                            WHERE 
                                EMPRESA = :Empresa AND 
                                REVENDA = :Revenda AND 
                                CONTATO = :Contato AND 
                                NRO_SOLICITACAO = :NroSolicitacao ";

                // The solicitation is identified by the piece's Contato and NroSolicitacao.
                // Empresa and Revenda come from the request.
                DbContext.Execute(update, new
                {
                    request.Empresa,
                    request.Revenda,
                    peca.Contato,
                    peca.NroSolicitacao,
                    dataProvavel = dataNovaTarefaProspeccao
                });

                // && binds tighter than ||, so this reads as (VW with type "A") or any VALVIVIA.
                if (consultaMarca.Marca == "VW" && consultaMarca.TipoMarca == "A" || consultaMarca.Marca == "VALVIVIA")
                {
                    // A pending-repair CRM contact is scheduled only when a prospecting date
                    // exists. Its date is that same computed date.
                    if (dataNovaTarefaProspeccao != null)
                    {
                        CacContatoModulo cacContatoModulo = new();
                        cacContatoModulo.NovoContatoReparoPend(new CacContatoReparoPendenteParametros()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            DataContato = dataNovaTarefaProspeccao.Value,
                            CodigoUsuario = request.Usuario
                        });
                    }
                }
            }

            // A missing, zero or negative Motivo skips lost-sale processing, which leaves
            // processaVendaPerdida false and leads to the exception below.
            if ((request.Motivo ?? 0) > 0)
            {
                // The lead and solicitation updates above have already been issued before this
                // point, whatever the outcome of this call.
                processaVendaPerdida = ProcessaVendaPerdida(
                    request.Empresa,
                    request.Revenda,
                    request.Usuario,
                    peca.ItemEstoque,
                    request.Motivo.Value,
                    peca.ValUnitario,
                    (int)request.QtdePerdida
                );
            }

            // ProcessaVendaPerdida either returns true or throws, so this exception fires only
            // when the Motivo check above was skipped.
            if (!processaVendaPerdida)
            {
                throw new BeltaroException("Obrigatório registrar venda perdida para remover o item.", null, 412);
            }
        }

        /// <summary>
        /// Records a lost sale of qtde units of itemEstoque with reason motivo. It opens a CRM
        /// contact for the user's vendor, then either creates today's PEC_VENDA_PERDIDA row for
        /// this item and reason or adds to the existing one. It then closes the contact as 'F' with
        /// result "P" and logs a providência on it.
        /// </summary>
        public bool ProcessaVendaPerdida(int empresa, int revenda, int usuario, int itemEstoque, int motivo, decimal valor, int qtde)
        {
            CacContatoModulo cacContatoModulo = new();

            GerRevendaModulo gerRevendaModulo = new(empresa, revenda);

            FatVendedorModulo fatVendedorModulo = new();

            // Only the date part is used, so every loss of the same item for the same reason on
            // one day is looked up as the same row.
            DateTime dataAtual = DateTime.Now.Date;

            OfiParametroCompletoModel? ofiParametroCompletoModel = new OfiParametroModulo().ObterRegistroOfiParametro(empresa, revenda);

            // When ObterVendedor finds no vendor for the user, 0 is used as the vendor code. If no
            // vendor record is found either way, the method throws error 2031.
            FatMntVendedorModel? infoVendedor = fatVendedorModulo.GetFatMntVendedor(empresa, revenda, fatVendedorModulo.ObterVendedor(empresa, revenda, usuario) ?? 0);

            if (infoVendedor == null)
            {
                throw new BeltaroException($"[Erro 2031] Usuário [{usuario}] não está cadastrado como Vendedor na empresa [{empresa}] e revenda [{revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", null, 412);
            }

            // The revenda's own client code is used as the contact's client. A missing code
            // becomes 0.
            long? codigoCliente = gerRevendaModulo.ClienteRevenda(empresa, revenda);

            int contato = cacContatoModulo.NovoContato("A", "MANUTENCAO O.S", "P", "O", infoVendedor.Departamento,
                ofiParametroCompletoModel.TipoContato, ofiParametroCompletoModel.SubTipoContato, usuario,
                usuario, (int)(codigoCliente ?? 0), ofiParametroCompletoModel.FormaContato,
                ofiParametroCompletoModel.OrigemTrafego, empresa,
                revenda, 0, "0", "");

            PecVendaPerdidaModulo pecVendaPerdidaModulo = new();

            bool updateVendaPerdida = false;

            // The lookup key is empresa, revenda, item, day and reason.
            PecVendaPerdidaModel? vendaPerdidaAtual = pecVendaPerdidaModulo.ObterVendaPerdida(empresa, revenda,
                itemEstoque, dataAtual, motivo);

            if (vendaPerdidaAtual == null)
            {
                PecItemRevendaModulo pecItemRevendaModulo = new();

                PecItemRevendaModel? itemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(new PecItemRevendaBaseModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    ItemEstoque = itemEstoque
                });

                // When the item is not yet registered for this revenda, IncluirItemNaPecRevenda
                // adds it before the loss row is created.
                if (itemRevenda == null)
                {
                    PecItemEstoqueModulo pecItemEstoqueModulo = new();

                    pecItemEstoqueModulo.IncluirItemNaPecRevenda(itemEstoque, empresa, revenda);
                }

                vendaPerdidaAtual = new PecVendaPerdidaModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    ItemEstoque = itemEstoque,
                    DtaVendaPerdida = dataAtual,
                    Quantidade = qtde
                };

                // The new sequence number is the current maximum across the whole
                // PEC_VENDA_PERDIDA table plus one. For example, a maximum of 41 gives 42.
                int numSequencial = DbContext.ObterScalar<int?>("SELECT MAX(NRO_SEQUENCIAL) FROM PEC_VENDA_PERDIDA", null).Value + 1;
                vendaPerdidaAtual.NroSequencial = numSequencial;

                // The Selrozo loss frequency starts at 1 and goes up by 1 on each later loss
                // recorded in the same row.
                if (gerRevendaModulo.Marca == "TOYO")
                {
                    vendaPerdidaAtual.FrequenciaPerdidaToy = 1;
                }
            }
            else
            {
                updateVendaPerdida = true;

                // Quantities add up: an existing row with 2 units and a new loss of 3 ends with 5.
                vendaPerdidaAtual.Quantidade = vendaPerdidaAtual.Quantidade + qtde;

                if (gerRevendaModulo.Marca == "TOYO")
                {
                    vendaPerdidaAtual.FrequenciaPerdidaToy = vendaPerdidaAtual.FrequenciaPerdidaToy + 1;
                }
            }

            // These fields are written in both the insert and the update case, so an updated row
            // takes the contact, user, vendor and price of the latest loss. PrecoPublico and
            // PrecoCompetitivo both get the piece's unit value.
            vendaPerdidaAtual.Contato = contato;
            vendaPerdidaAtual.Motivo = motivo;
            vendaPerdidaAtual.Usuario = usuario;
            vendaPerdidaAtual.Departamento = infoVendedor.Departamento;
            vendaPerdidaAtual.Vendedor = infoVendedor.Vendedor;
            vendaPerdidaAtual.PrecoPublico = valor;
            vendaPerdidaAtual.PrecoCompetitivo = valor;
            vendaPerdidaAtual.Descricao = "EXCLUSÃO PEÇA O.S";

            // The insert or update choice comes only from whether the day's row already existed.
            if (updateVendaPerdida)
            {
                pecVendaPerdidaModulo.AtualizaVendaPerdida(vendaPerdidaAtual);
            }
            else
            {
                pecVendaPerdidaModulo.InsereVendaPerdida(vendaPerdidaAtual);
            }

            // The contact opened above is closed immediately, with situation 'F' and result "P".
            cacContatoModulo.AtualizaCacContatoSituacaoFechamentoResultado(new DTO.Models.CRM.AtualizaSituacaoFechamentoResultadoRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Situacao = 'F',
                DtaFechamento = DateTime.Now,
                Resultado = "P"
            });

            CacProvidenciaModulo cacProvidenciaModulo = new();

            // Providencia 0 is passed to CriaRegistroCacProvidencia for the new record. Its form
            // of contact comes from the workshop parameters, like the contact's.
            CacProvidenciaCompletaModel cacProvidenciaCompletaModel = new()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Providencia = 0,
                Usuario = usuario,
                FormaContato = ofiParametroCompletoModel.FormaContato,
                TipoProvidencia = 'F',
                SubTipoProvidencia = 'P',
                DtaProvidencia = dataAtual,
                DesProvidencia = "VENDA PERDIDA EXCLUSÃO PEÇA O.S.",
                AtivoPassivo = 'P',
                UsuarioEncaminhado = usuario,
            };

            cacProvidenciaModulo.CriaRegistroCacProvidencia(cacProvidenciaCompletaModel);

            // Every path that completes returns true, and failures surface as exceptions instead.
            return true;
        }
    }
}
