/*
 * Removes a requested part from a workshop service order, computes parts profitability for an
 * order, and gathers the extra data for the order maintenance screen. ExcluiPeca reads the order,
 * attendance and request through the caller's transaction and runs a fixed chain of checks that
 * throw BeltaroParametrosRequestInvalidos. Only after those checks does it move stock and either
 * write a reversing line, a return romaneio and a log entry, or delete a budgeted line.
 * ObterRentabilidadebyPecas prices the lines of one service type and, for external orders, calls
 * itself once with "R" to fill in the revision figures.
 */
using System.Collections.Generic;
using System;

using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using System.Data.Common;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Enumeracoes;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results;
using MelveLin.CRM.Modulo;
using MelveLin.Geral;
using Microsoft.AspNetCore.Http.Features;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        #region ExcluiPeca

        /// <summary>
        /// Método que valida a solicitação, a O.S. e a permissão do usuário antes de incluir itens em uma solicitação.
        /// </summary>
        /// <param name="selPecaPaiInsereNaSelecao">Obejto SelPecaPaiInsereNaSelecaoModel.</param>
        /// <param name="ordemServicoData">Dados da ordem de serviço.</param>
        /// <param name="ofiSolicitacao">Dados da solicitação.</param>
        private void ValidacoesParametros(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao,
                                          OrdemServicoDataResult ordemServicoData,
                                          OfiSolicitacaoResultModel ofiSolicitacao)
        {
            // The checks run in a fixed order and the first failure throws, so a missing request
            // is reported before any check that reads its fields.
            if (ofiSolicitacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não existe!");
            }

            if (!LiberaManutencao(ordemServicoData, ofiSolicitacao.TipoServicoOs))
            {
                throw new BeltaroParametrosRequestInvalidos("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }

            if (ordemServicoData.SituacaoLancamento == 'F')
            {
                throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço fechada para lançamentos.");
            }

            // Permission function 97 is checked only when the request already has a budget number,
            // so requests that were never budgeted skip the permission lookup.
            if (ofiSolicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, 97))
            {
                throw new BeltaroParametrosRequestInvalidos("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).");
            }

            // Situation 8 is tested before the general check for 6, so a request cancelled
            // elsewhere gets its own message instead of the generic wrong-situation one.
            if (ofiSolicitacao.Situacao == 8)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação cancelada por outro usuário.");
            }

            if (ofiSolicitacao.Situacao != 6)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não possui situação ORDEM DE SERVIÇO.");
            }
        }

        /// <summary>
        /// Método que valida se o atendimento existe.
        /// </summary>
        /// <param name="ofiAtendimento">Objeto OfiAtendimento.</param>
        private static void ValidaAtendimento(OfiAtendimento ofiAtendimento)
        {
            // Kept separate from the order check so each lookup can be validated right after it is
            // read, although both throw the same message.
            if (ofiAtendimento == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
            }
        }

        /// <summary>
        /// Método que valida se a ordem de serviço existe.
        /// </summary>
        /// <param name="ordemServicoData">Dados da ordem de serviço.</param>
        private static void ValidaOrdemServico(OrdemServicoDataResult ordemServicoData)
        {
            if (ordemServicoData == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
            }
        }

        /// <summary>
        /// Método utilizado para fazer as validações necessárias para alguns campos da pagina e efetuar o cancelamento da solicitação de um item em uma OS.
        /// </summary>
        /// <param name="ofiPecaSolicitada">Objeto OfiPecaSolicitadaModel</param>
        /// <param name="selPecaPaiInsereNaSelecao">Obejto SelPecaPaiInsereNaSelecaoModel.</param>
        /// <param name="nroOs">Número da OS utilizado nas atualizações de exclusão de item.</param>
        /// <param name="dbTransaction">Transação do banco, caso exista.</param>
        /// <param name="utilizaAlocada">Caso utilize alocada.</param>
        public void ExcluiPeca(OfiPecaSolicitadaModel ofiPecaSolicitada,
                               SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao,
                               int nroOs,
                               DbTransaction dbTransaction = null,
                               bool utilizaAlocada = false)
        {
            // The user is read once here and reused for the seller lookup, the romaneio requester
            // and the launch log.
            var usuario = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario;
            // Every read passes dbTransaction, so when a caller already runs a transaction the
            // checks see its uncommitted rows. The checks run in order, and each failure throws
            // BeltaroParametrosRequestInvalidos before anything is written.
            var ordemServicoData = ofiOrdemServicoModulo.ObterDadosOrdemServico(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, nroOs, dbTransaction);

            if (ordemServicoData == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
            }

            var ofiAtendimento = ofiAtendimentoModulo.ObterAtendimento(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction);
            if (ofiAtendimento == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Não há solicitações cadastradas.");
            }

            var ofiSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, ofiPecaSolicitada.NroSolicitacao, dbTransaction);
            if (ofiSolicitacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não existe!");
            }

            // LiberaManutencao decides from the order data and the request's service type whether
            // lines of that type may still be changed. It runs before the SituacaoLancamento test,
            // so a closed service type is reported first.
            if (!LiberaManutencao(ordemServicoData, ofiSolicitacao.TipoServicoOs))
            {
                throw new BeltaroParametrosRequestInvalidos("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }

            if (ordemServicoData.SituacaoLancamento == 'F')
            {
                throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço fechada para lançamentos.");
            }



            //Verifica a permissão no cancelamento de itens orçados, de acordo com a função 97
            if (ofiSolicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem.Usuario, 97))
            {
                throw new BeltaroParametrosRequestInvalidos("Usuário não possui permissão para excluir item orçado. Função (97).");
            }

            if (ofiSolicitacao.Situacao == 8)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação cancelada por outro usuário.");
            }

            // Together with the check above, only requests in situation 6 get past this point; any
            // other value, including 8, throws.
            if (ofiSolicitacao.Situacao != 6)
            {
                throw new BeltaroParametrosRequestInvalidos("Solicitação não possui situação ORDEM DE SERVIÇO.");
            }

            // The part must still be found through the part search with transaction type "O21" for
            // this stock code and contact; a null result stops the removal before any write.
            var existeItemSolicitado = compartilhadoPecasFaturamentoModulo.ConsultaItens(selPecaPaiModulo,
                                                                                         new FiltroSelPecaPaiModel
                                                                                         {
                                                                                             ConfiguracaoBase = selPecaPaiInsereNaSelecao.dadosOrigem.configuracaoOrigem,
                                                                                             CodigoEstoque = ofiPecaSolicitada.ItemEstoque,
                                                                                             TipoTransacao = "O21",
                                                                                             Contato = selPecaPaiInsereNaSelecao.contato
                                                                                         });

            if (existeItemSolicitado == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Item não encontrado!");
            }

            // The order line is located by order, request and launch number, so the exact line
            // being removed is the one that gets updated or deleted.
            var ofiPecaOS = ofiPecaOSModulo.ObterOfiPecaOS(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, nroOs, ofiPecaSolicitada.NroSolicitacao, ofiPecaSolicitada.NroLancamento, dbTransaction);

            if (ofiPecaOS == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Item não encontrado na O.S.!");
            }

            // This call can throw when the item still needs a printed return romaneio. Its boolean
            // result is the CONTROLA_ROMANEIO flag, not whether a romaneio is pending.
            var possuiRomaneioPendente = VerificaSePossuiRomaneioPendente(ofiPecaSolicitada, dbTransaction);

            // Lines whose quantity is zero or less pass every check but change nothing, so the
            // method returns without writing.
            if (ofiPecaOS.Quantidade > 0)
            {
                var quantidade = (double)ofiPecaSolicitada.Quantidade;
                // The quantity to reverse is the requested quantity, or the allocated quantity
                // when utilizaAlocada is true.
                if (utilizaAlocada)
                {
                    quantidade = (double)ofiPecaSolicitada.QtdAlocada;
                }
                // Any situation other than "A" is treated as allocated stock and reversed with a
                // new line. Situation "A" is treated as a budget and simply removed in the else
                // branch.
                if (ofiPecaOS.Situacao != "A")
                {
                    // Stock is moved out of the "ALOCADA" balance by the negated quantity; for
                    // quantidade 3 the call receives -3.
                    movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, "ALOCADA",
                        "OFICINA", quantidade * -1, null, dbTransaction);

                    // The reversing line copies the request, mechanic and section data but carries
                    // the negated quantity, launch type 2 and situation "R". For quantidade 3 it
                    // records Quantidade -3 next to the original line.
                    OfiPecaOSModel newOfiPecaOS = new OfiPecaOSModel
                    {
                        Empresa = ofiPecaSolicitada.Empresa,
                        Revenda = ofiPecaSolicitada.Revenda,
                        NroOS = nroOs,
                        NroLancamento = funcoesGeraisOficinaModulo.BuscaProximoItemOs(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda,
                                                                                      nroOs, true, dbTransaction),
                        Contato = ofiPecaSolicitada.Contato,
                        NroSolicitacao = ofiPecaSolicitada.NroSolicitacao,
                        ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                        Vendedor = fatVendedorModulo.ObterVendedor(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, usuario).GetValueOrDefault(ofiAtendimento.Vendedor.Value),
                        TipoServico = ofiSolicitacao.TipoServico,
                        Quantidade = ((decimal)quantidade * -1),
                        QtdDevolvida = 0,
                        ValDesconto = 0,
                        PerDesconto = 0,
                        ValUnitario = ofiPecaSolicitada.ValUnitario.Value,
                        ValBaseGarantia = pecItemEstoqueModulo.ObtemGmbItemEstoque(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.ItemEstoque.Value)
                            .BaseGarantia,
                        TipoLancamento = 2,
                        TipoAtendimento = "1",
                        Situacao = "R",
                        TipoDesconto = "N",
                        Mecanico = ofiPecaOS.Mecanico,
                        SecaoOficina = ofiPecaOS.SecaoOficina,
                        ItemEstoquePUBPAF = ofiPecaOS.ItemEstoquePUBPAF,
                        DtaRequisicao = DateTime.Now,
                        Kit = ofiPecaSolicitada.Kit
                    };


                    // The launch number was reserved while building the model, so the romaneio and
                    // the log below reference it even when a zero quantity leaves the line
                    // uninserted.
                    if (quantidade > 0)
                    {
                        ofiPecaOSModulo.InsertOfiPecaOS(newOfiPecaOS, dbTransaction);
                    }

                    // The original line keeps its quantity and records the same amount as
                    // returned. Its discounts and its link to the request launch are cleared
                    // before it is saved.
                    ofiPecaOS.QtdDevolvida = (decimal)quantidade;
                    ofiPecaOS.PerDesconto = 0;
                    ofiPecaOS.ValDesconto = 0;
                    ofiPecaOS.NroLancamentoSOL = null;
                    ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOS, dbTransaction);

                    //Insere no Romaneio quando utilisa o mesmo controle do cancelar item.
                    if (!possuiRomaneioPendente)
                    {
                        // Reached only when VerificaSeControlaRomaneio returned false. The
                        // romaneio number comes from the "ROMANEIO" numerator for PEC_ROMANEIO,
                        // and the record is typed 'D' with direction 'D' and tied to the new
                        // launch number.
                        var romaneio = new PecRomaneioModel
                        {
                            Empresa = ofiPecaSolicitada.Empresa,
                            Revenda = ofiPecaSolicitada.Revenda,
                            Contato = ofiPecaSolicitada.Contato,
                            Romaneio = funcoesGeraisOficinaModulo.BuscaProximoNumeroEmGerNumerador(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda,
                                                                                                    "ROMANEIO", "PEC_ROMANEIO", dbTransaction),
                            ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                            Tipo = 'D',
                            Direcao = 'D',
                            Solicitante = usuario,
                            Quantidade = quantidade,
                            Situacao = 'A',
                            NroOs = nroOs,
                            OrdemImpressao = new PecRomaneioModulo().ObtemOrdemImpressao(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato),
                            DtaRequisicao = DateTime.Now,
                            NroLancamento = newOfiPecaOS.NroLancamento
                        };

                        // Written inside the same transaction, so it is committed or rolled back
                        // together with the stock move and the line changes above.
                        pecRomaneioModulo.CriaRegistroPecRomaneio(romaneio, dbTransaction);
                    }

                    // Logs the removal as a part entry ("P") with action "D", using the new
                    // reversing launch number and its stock item rather than the original line's.
                    funcoesGeraisOficinaModulo.SQLLogLancamento(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, usuario, "P", ofiPecaSolicitada.Contato.ToString(), newOfiPecaOS.NroLancamento.ToString(), newOfiPecaOS.ItemEstoque.ToString(), "", "", "", "", nroOs.ToString(), "D", dbTransaction);
                }
                else
                {
                    // For a line in situation "A" the negated quantity leaves the "ORCADA"
                    // balance, and the order line is deleted instead of being reversed.
                    movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, "ORCADA", "OFICINA",
                        quantidade * -1, null, dbTransaction);
                    ofiPecaOSModulo.DeleteOfiPecaOS(ofiPecaOS, dbTransaction);
                }
            }
        }

        /// <summary>
        /// Método que verifica se utiliza o controle de romaneio para o item e se tem romaneio pendente para o item e a O.S.
        /// </summary>
        /// <param name="ofiPecaSolicitada">Objeto OfiPecaSolicitadaModel.</param>
        /// <param name="dbTransaction">Transação do banco, caso exista.</param>
        private bool VerificaSePossuiRomaneioPendente(OfiPecaSolicitadaModel ofiPecaSolicitada,
                                                      DbTransaction dbTransaction = null)
        {
            // The flag is read per company and dealership, not per item; the item's own Romaneio
            // field is only checked in the condition below.
            var controlaRomaneio = VerificaSeControlaRomaneio(ofiPecaSolicitada.Empresa,
                                                               ofiPecaSolicitada.Revenda,
                                                               dbTransaction);

            // Blocks the removal when romaneio control is on, the request is marked "S" and it has
            // a positive quantity; a return romaneio must be printed first.
            if (controlaRomaneio && ofiPecaSolicitada.Romaneio == "S" && ofiPecaSolicitada.Quantidade > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("É necessário imprimir romaneio de devolução antes de cancelar o item!");
            }

            // Returns the control flag itself, so callers receive true whenever control is on and
            // no exception was thrown.
            return controlaRomaneio;
        }

        /// <summary>
        /// Método para verificar se utiliza o controle de romaneio para um item de uma OS
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="dbTransaction">Transação do banco, caso exista.</param>
        public bool VerificaSeControlaRomaneio(int empresa, int revenda, DbTransaction dbTransaction = null)
        {
            const string sql = "SELECT CONTROLA_ROMANEIO" +
                                          " FROM PEC_PARAMETRO" +
                                          " WHERE empresa = :empresa" +
                                          " and revenda = :revenda";

            // A missing PEC_PARAMETRO row or a null column falls back to 'S', so romaneio control
            // counts as enabled by default.
            var controlaRomaneioRetorno = DbContext.ObterScalar<char?>(sql,
                                                                        new
                                                                        {
                                                                            empresa,
                                                                            revenda
                                                                        }, dbTransaction) ?? 'S';
            // Only 'S' means enabled; any other stored character turns control off.
            return controlaRomaneioRetorno == 'S';
        }

        #endregion

        #region ObterRentabilidadebyPecas

        /// <summary>
        /// Esse método retora as rentabilidade de pecas do a.spx
        /// </summary>
        /// <param name="departamentoUsuario">Código do departamento do Usuário.</param>
        /// <param name="tipoOs">Tipo OS: E – Externa e R – Revisão.</param>  
        public ObterRentabilidadebyPecasModel ObterRentabilidadebyPecas(int empresa,
            int revenda,
            int nroOS,
            int departamentoUsuario,
            int codCliente,
            string tipoOs = "E")
        {
            ObterRentabilidadebyPecasModel r = new ObterRentabilidadebyPecasModel();
            int codDepartamento;
            double rentabilidade = 0;
            double valorOrigem;
            double valorItem = 0;
            double valorReceita = 0;
            double perCmv = 0;
            double perImpostos = 0;
            double totalItens = 0;
            decimal perRentabilidade = 0;
            string TributacaoDifICMS = "";
            long conExterno = 0;
            double valorNota = 0;
            // The dealership's state is the fallback tax state when the client has no delivery
            // state.
            string ufFaturamento = new MelveLin.Geral.Modulos.GerRevendaModulo().ObterUF(empresa, revenda);
            int IndPresSelP = 0;
            string ConsFinalSelP = "";
            //(1) RENTABILIDADE
            codDepartamento = departamentoUsuario;
            totalItens = 0;
            decimal totalPecasExternas = 0;
            decimal rentabilidadeExterna = 0;
            decimal totalPecasRevisao = 0;
            decimal rentabilidadeRevisao = 0;
            // Only lines of the requested service type are loaded, and the same sequence is
            // enumerated twice: once for the gross total and once for pricing.
            IEnumerable<DtsConPecasOSModel> dtsConPecas = ofiPecaOSModulo.ObterdtsConPecasOs(empresa, revenda, nroOS, tipoOs);

            // The gross total is unit price times quantity minus the line discount; for 50 x 2
            // with 10 off the line adds 90.
            foreach (DtsConPecasOSModel ofiPeca in dtsConPecas)
            {
                totalItens = totalItens + Convert.ToDouble((ofiPeca.ValUnitario * ofiPeca.Quantidade) - ofiPeca.ValDesconto);
            }

            // Any tipoOs other than "R", including "G", is reported in the external fields of the
            // result.
            if (tipoOs == "R")
            {
                totalPecasRevisao = Convert.ToDecimal(totalItens);
            }
            else
            {
                // For external orders the order's contact becomes the external contact used by the
                // tax and profitability calls below, with 0 when it is null.
                totalPecasExternas = Convert.ToDecimal(totalItens);
                var ofiOrdemServico = this.ofiOrdemServicoModulo.ObterdtsOrdemServico(empresa, revenda, nroOS);
                if (ofiOrdemServico != null)
                {
                    conExterno = ofiOrdemServico.Contato ?? 0;
                    if (ofiOrdemServico.PerRentabilidadePecas != null)
                    {
                        rentabilidadeExterna = ofiOrdemServico.PerRentabilidadePecas ?? 0;
                        this.ObterRentabilidadebyPecas(empresa, revenda, nroOS, departamentoUsuario, codCliente, "R");
                    }
                }
            }
            //Rentabilidade automatica no conserto.
            new SelPecaPaiSelectionModulo().RetornaIndPresEConsFinal(empresa, revenda, conExterno, ref IndPresSelP, ref ConsFinalSelP, ufFaturamento);
            //Verifica se tem endereço entrega:
            FatClienteModel fatCliente;
            // The client's delivery state takes priority over the dealership's state in all tax
            // calculations below.
            fatCliente = this.fatClienteModulo.GetFatCliente(codCliente);
            string ufConsiderado;
            if (!string.IsNullOrEmpty(fatCliente.UfEntrega))
            {
                ufConsiderado = fatCliente.UfEntrega;
            }
            else
            {
                ufConsiderado = ufFaturamento;
            }


            double valorGarantia = 0;
            // CalculoRentabilidade from these parameters chooses between the two calculation
            // routines inside the loop.
            var parametrosParaCalculoImposto = PecParametroModulo.GetPecParametroParaCalculoImposto(empresa, revenda);
            double impostos = 0;
            double valorTotalItens = 0;
            double totalPerImpostos = 0;
            double perCmvTotalGarantia = 0;
            double totalImpostos = 0;
            // When the order has service-type rows, external and warranty lines use the general
            // transaction types instead of the parts-specific ones.
            var verificaTipoServicoOficina = new OfiOrdemServicoModulo().RetornaDadosServicoOficina(empresa, revenda, nroOS, false);
            var ofiParametroCompletoModel = new OfiParametroModulo().ObterRegistroOfiParametro(empresa, revenda);
            foreach (DtsConPecasOSModel pecPeca in dtsConPecas)
            {
                // Lines of other service types are skipped, so the totals cover only tipoOs.
                if (pecPeca.TipoServicoOs == tipoOs)
                {
                    string tipoTransacao = "";
                    // With tipoOs "E", no service-type rows and TipoTransacaoExtPecas filled, that
                    // type is used; otherwise "E" falls to TipoTransacaoExt. "G" follows the same
                    // rule with its own pair, "R" uses TipoTransacaoRev, and anything else uses
                    // TipoTransacaoInt.
                    if (tipoOs == "E" && verificaTipoServicoOficina.Count == 0 && !string.IsNullOrEmpty(ofiParametroCompletoModel.TipoTransacaoExtPecas))
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoExtPecas;
                    }
                    else if (tipoOs == "E" && (verificaTipoServicoOficina.Count > 0 || string.IsNullOrEmpty(ofiParametroCompletoModel.TipoTransacaoExtPecas)))
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoExt;
                    }
                    else if (tipoOs == "R")
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoRev;
                    }
                    else if (tipoOs == "G" && verificaTipoServicoOficina.Count == 0 && !string.IsNullOrEmpty(ofiParametroCompletoModel.TipoTransacaoGarPecas))
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoGarPecas;
                    }
                    else if (tipoOs == "G" && (verificaTipoServicoOficina.Count > 0 || string.IsNullOrEmpty(ofiParametroCompletoModel.TipoTransacaoGarPecas)))
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoGar;
                    }
                    else
                    {
                        tipoTransacao = ofiParametroCompletoModel.TipoTransacaoInt;
                    }
                    // The line value is net of discount; a missing stock item is passed as code 0.
                    valorItem = Convert.ToDouble((pecPeca.ValUnitario * pecPeca.Quantidade) - pecPeca.ValDesconto);
                    int codigoEstoque = pecPeca.ItemEstoque != null ? pecPeca.ItemEstoque.Value : 0;

                    // The share of valorNota is spread by each line's weight in the gross total; a
                    // total at or below 0.0009 is treated as zero so that it is never divided by.
                    if (totalItens > 0.0009d)
                    {
                        valorOrigem = (valorItem / totalItens) * valorNota;
                    }
                    else
                    {
                        valorOrigem = 0;
                    }

                    // The calculation routines take a unit value, so the net line value is divided
                    // by quantity: 90 over 2 gives 45.
                    valorItem = valorItem / Convert.ToDouble(pecPeca.Quantidade);

                    // The ref arguments receive the CMV, tax and profitability figures, and for
                    // the real calculation also the tax amount, guarantee value and
                    // TributacaoDifICMS.
                    if (parametrosParaCalculoImposto.CalculoRentabilidade == 70)
                    {
                        selPecaPaiSelectionModulo.CalculaRentabilidades(codigoEstoque, codDepartamento, valorItem, ufConsiderado,
                                   ref rentabilidade, ref perCmv, ref perImpostos, empresa, revenda);
                    }
                    else
                    {
                        selPecaPaiSelectionModulo.CalculaRentabilidadeReal(empresa, revenda, codigoEstoque, codDepartamento, codCliente, conExterno, valorItem, ufConsiderado, tipoTransacao, "O", 0, ref rentabilidade,
                          ref perCmv, ref perImpostos, ref impostos, ref valorGarantia, ref TributacaoDifICMS, codCliente, IndPresSelP, 0, 0, null, false);
                    }
                    // TributacaoDifICMS is not reset between lines, so the value left by the
                    // latest calculation drives both this swap and the final formula.
                    if (TributacaoDifICMS == "S")
                    {
                        valorItem = valorGarantia;
                    }

                    // CMV and taxes returned per unit are scaled by quantity and accumulated
                    // alongside the line value, so the final percentage is weighted by quantity.
                    perCmvTotalGarantia = perCmvTotalGarantia + (perCmv * Convert.ToDouble(pecPeca.Quantidade));
                    valorTotalItens = valorTotalItens + (valorItem * Convert.ToDouble(pecPeca.Quantidade));
                    totalPerImpostos = totalPerImpostos + (perImpostos * Convert.ToDouble(pecPeca.Quantidade));
                    totalPerImpostos = totalPerImpostos + (valorOrigem);
                    // The per-line profitability is recomputed only for lines with a positive unit
                    // value; when TributacaoDifICMS is "S" the routine's own figure is kept.
                    if (valorItem > 0.0009d)
                    {
                        valorReceita = valorItem * Convert.ToDouble(pecPeca.Quantidade);
                        valorReceita = valorReceita - (perCmv * Convert.ToDouble(pecPeca.Quantidade));
                        valorReceita = valorReceita - (perImpostos * Convert.ToDouble(pecPeca.Quantidade));
                        valorReceita = valorReceita - (valorOrigem);

                        if (TributacaoDifICMS != "S")
                        {
                            rentabilidade = (valorReceita / (valorItem * Convert.ToDouble(pecPeca.Quantidade)) * 100);
                        }

                        totalImpostos = totalImpostos + (impostos * Convert.ToDouble(pecPeca.Quantidade));
                    }

                }
            }

            // With no positive total the percentage stays 0, which avoids dividing by zero.
            if (valorTotalItens > 0)
            {
                valorReceita = Convert.ToDouble(valorTotalItens - (perCmvTotalGarantia + totalPerImpostos));


                if (valorTotalItens > 0)
                {
                    if (TributacaoDifICMS == "S")
                    {
                        // This branch excludes the accumulated tax amount from the base: total
                        // 200, CMV 120 and taxes 40 give (1 - 120/160) x 100 = 25.
                        perRentabilidade = Convert.ToDecimal(((1 - (perCmvTotalGarantia / (valorTotalItens - totalImpostos))) * 100));
                    }
                    else
                    {
                        // Profit over revenue: total 200, CMV 120 and taxes 30 leave 50, which
                        // gives 25.
                        perRentabilidade = Convert.ToDecimal(valorReceita / valorTotalItens * 100);
                    }
                }
                else
                {
                    perRentabilidade = 0;
                }
            }

            // The computed percentage replaces any value read from the order earlier.
            if (tipoOs == "R")
            {
                rentabilidadeRevisao = perRentabilidade;
            }
            else
            {
                rentabilidadeExterna = perRentabilidade;
            }

            //(1.1) RENTABILIDADE REVISÃO - SE EXTERNA
            if (tipoOs == "E")
            {
                // The recursive call with "R" never reaches this branch again, so the recursion is
                // exactly one level deep.
                var rentabilidadeRevisaoModel = this.ObterRentabilidadebyPecas(empresa, revenda, nroOS, departamentoUsuario, codCliente, "R");
                totalPecasRevisao = rentabilidadeRevisaoModel.TotalPecasRevisao;
                rentabilidadeRevisao = rentabilidadeRevisaoModel.RentabilidadePecasRevisao;
            }

            // The revision fields hold values only when tipoOs is "R" or "E"; for other types they
            // stay 0.
            r.TotalPecasExternas = totalPecasExternas;
            r.TotalPecasRevisao = totalPecasRevisao;
            r.RentabilidadePecasExternas = rentabilidadeExterna;
            r.RentabilidadePecasRevisao = rentabilidadeRevisao;
            return r;
        }
        #endregion

        #region ObterOrdemServicoManutencaoOutrasInformacoes       

        public ObterOrdemServicoManutencaoOutrasInformacoesModel ObterOrdemServicoManutencaoOutrasInformacoes(int empresa,
                                                                                                          int revenda,
                                                                                                          int nroOS,
                                                                                                          int contato)
        {
            // The seller data is the container for the result, and the aggregated sellers are
            // attached to it below.
            var vendedores = ofiOrdemServicoModulo.ObterVendedores(empresa, revenda, nroOS);

            var agregados = ofiVendedorAgregado.ObterVendedoresAgregados(empresa, revenda, contato);

            vendedores.Agregados = agregados;

            var acessorios = ofiAcessorioVeiculoModulo.ObterAcessoriosVeiculos(empresa, revenda, nroOS);

            var questionarios = cacRespostaModulo.ObterQuestionarios(empresa, revenda, nroOS, contato);

            var testeVeiculo = ofiOrdemServicoModulo.ObterTesteVeiculo(empresa, revenda, nroOS);

            var logOs = ofiOrdemServicoModulo.ObterLogOs(empresa, revenda, nroOS);

            // The entry checklist ('E') is attached to the vehicle test only when a test exists.
            // The return checklist ('R') becomes the result's CheckList.
            var checkListEntrada = ofiCheckVeiculoModulo.ObterCheckVeiculo(empresa, revenda, contato, 'E');

            if (testeVeiculo != null)
            {
                testeVeiculo.CheckList = checkListEntrada;
            }

            var checklistSaida = ofiCheckVeiculoModulo.ObterCheckVeiculo(empresa, revenda, contato, 'R');

            var prioridadeAcompanhamentoPosServico = cacContatoModulo.ObterPrioridadeAcompanhamentoPosServico(empresa, revenda, nroOS, contato);

            // Every part is read without a transaction and placed in the result as returned, so
            // null lookups stay null in the model.
            ObterOrdemServicoManutencaoOutrasInformacoesModel ObterOrdemServicoManutencaoOutrasInformacoes = new ObterOrdemServicoManutencaoOutrasInformacoesModel
            {
                Vendedores = vendedores,
                Acessorios = acessorios,
                Questionarios = questionarios,
                TesteVeiculo = testeVeiculo,
                LogOS = logOs,
                CheckList = checklistSaida,
                PrioridadeAcompanhamentoPosServico = prioridadeAcompanhamentoPosServico
            };

            return ObterOrdemServicoManutencaoOutrasInformacoes;
        }

        #endregion
    }
}
