/*
 * Changes the unit price of a part already requested in a workshop solicitation. Before writing,
 * it checks the new value, the solicitation status, user permissions and kit rules. The injected
 * discount analyzer classifies the discount implied by the new price against the full table price:
 * blocking results throw, and limit violations go through the approval module's check and request
 * flow. The price update and its log entry run in one transaction, either the caller's or one
 * opened and finished here, and the stored item is then read back and returned. The analyzer and
 * stock arguments are called on every path past the checks, and the kit argument is called
 * whenever the item belongs to a kit.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral;

using MelveLin.ExceptionManager;

using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Módulo do Atendimento da Oficina
    /// </summary>
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// 1. Alterar Itens
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public OfiPecaSolicitadaModel AlterarValor(OfiPecaSolicitadaAltModel registro, System.Data.Common.DbTransaction dbTransaction = null, IPecAnalisaDescontoIndividual analisaDesconto = null, IPecKitModulo kit = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            //Verifica se os campos obrigatórios foram informados
            if (registro.ValUnitario == null)
            {
                // Every validation failure in this method throws BeltaroException with status 412,
                // so the caller sees a precondition failure rather than a server error.
                throw new BeltaroException(String.Format("Campo requerido não informado. {0}", "ValUnitario"), statusCode: StatusCodes.Status412PreconditionFailed);
            }

            var solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao);
            // The solicitation's OS number, when present, is converted to int and passed with the
            // request to load the item as currently stored; that item's ValUnitario is later
            // logged as the old price.
            var itemOriginal = VerificaOfiPeca(registro, solicitacao.NroOS?.ToInt(), dbTransaction);

            // A situation of 6 or higher is treated as an already opened service order, and only
            // screen code 1 may still change the price at that stage.
            if (solicitacao.Situacao >= 6)
            {
                if (registro.CodigoTela != 1)
                //Obs: Na Tela de AJUSTE DE VENDA função 918, permite alterar item com
                //valor unitário alterado
                {
                    throw new BeltaroException("Ordem de Serviço já aberta. A alteração do preço deve ser realizada na O.S.", statusCode: StatusCodes.Status412PreconditionFailed);
                }
            }

            //Se não for serviço de garantia, exigirá a função (Alterar item)
            if (solicitacao.TipoServicoOs != 'G' && (!this.funcoesGerais.PermissaoFuncao(registro.Usuario, 39)))
            {
                // Guarantee ('G') solicitations skip the check for function 39; every other
                // service type requires it.
                throw new BeltaroException(String.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "39"), statusCode: StatusCodes.Status412PreconditionFailed);
            }

            //Obs: Se possui NroOrçamento e o usuário não possui a função 97 dispara exception
            //ocultando o botão deletar no front.
            if (solicitacao.NroOrcamento != null && !funcoesGerais.PermissaoFuncao(registro.Usuario, 97))
            {
                // An existing budget number also requires function 97, whatever the service type.
                throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).", statusCode: StatusCodes.Status412PreconditionFailed);
            }

            // When the kit discount lookup returns 0, the prices of that kit's items are locked.
            // Items outside a kit skip this check.
            if (itemOriginal.Kit != null && kit.BuscaDescontoKit(registro.Empresa, (int)itemOriginal.Kit) == 0)
            {
                throw new BeltaroException("Não é permitido alterar o preço dos itens deste kit.", statusCode: StatusCodes.Status412PreconditionFailed);
            }

            //Busca Descrição do Item(Para identificar no Log)
            var DesItem = pecItemEstoqueModulo.ObterItemEstoquePub(registro.Empresa, itemOriginal.ItemEstoque.GetValueOrDefault());

            //Defini o tipo Orçamento apartir do tipo de Serviço OS. 
            //O = Oficina / I = Interno / E = Estoque / G = Garantia / R = Revisao dados para buscar o Markup da Tabela. 
            int tipoOrcamento = 0;

            switch (solicitacao.TipoServicoOs) {
                case 'F':
                case 'H':
                case 'E':
                    tipoOrcamento = 0;
                    break;
                case 'R':
                    tipoOrcamento = 1;
                    break;
                case 'G':
                    tipoOrcamento = 2;
                    break;
                case 'I':
                    tipoOrcamento = 3;
                    break;
                default:
                    break;
            }
            //Busca Preço Cheio
            var ValVendaCheio = this.funcoesGeraisOficinaApplicationModulo.BuscaPrecoPeca(registro.Empresa, registro.Revenda, itemOriginal.ItemEstoque.GetValueOrDefault(), (TipoServicoOficinaEnum)tipoOrcamento, "", null, null, solicitacao.TipoServicoOs.ToString());
            // Stays 0 when the new price equals or exceeds the full price, so an increase is
            // analyzed as a zero discount.
            decimal PerDesconto = 0;
            //Calcula Percentual de desconto
            if (ValVendaCheio > registro.ValUnitario)
            {
                // Gives the percentage below the full price, rounded to two decimals. For a full
                // price of 200 and a new price of 150, 150*100/200 = 75, so the discount is 25.00.
                PerDesconto = decimal.Round(100 - (((decimal)registro.ValUnitario * 100) / ValVendaCheio), 2);
            }
            var departamento = fatVendedorModulo.ObterDepartamento(registro.Empresa, registro.Revenda, registro.Usuario);
            //VERIFICA E CASO NÃO SEJA INFORMADO USUÁRIO INFORMA O APROVADOR PTO X
            if (registro.UsuarioAprovador == null)
            {
                // With no approver given, the user's manager is used, or 0 when none is found.
                registro.UsuarioAprovador = UsuariosModulo.BuscaGerenteUsuario(registro.Usuario) ?? 0;
            }
            // The client type of this attendance is one of the inputs to the discount analysis
            // below.
            int tipoCliente = this.ofiAtendimentoModulo.ObterClienteAtendimento(registro.Empresa, registro.Revenda, registro.Contato, "F");

            //ANALISA DESCONTOS DE UM ITEM QUE JÁ FOI INSERIDO NO SISTEMA OU ESTÁ SENDO INSERIDO PELA TELA DE ALTERAÇÃO

            var retorno = analisaDesconto.AnalisaDescontoIndividual(registro.Empresa, registro.Revenda, registro.Usuario, departamento, itemOriginal.ItemEstoque.GetValueOrDefault(), Convert.ToDouble(PerDesconto), ValVendaCheio, true, tipoCliente, solicitacao.PoliticaPrecoPeca.GetValueOrDefault(), "O");

            string des = "";
            int idFuncao = 0;
            bool liberado = false;
            bool aprovar = false;
            var autorizacoes = new List<ItemParaAprovacaoModel>();
            List<string> listaMsgErro = new List<string>();
            // The analyzer's code decides the path: 0 accepts the change, 1 to 3 are limit
            // violations that may be approved, and 4 to 7 only carry a message that ends in the
            // exception after the switch.
            switch (retorno)
            {
                case 0: //Nada
                    aprovar = true;
                    break;
                case 1: // Grupo economico
                case 2: // LimiteDeDescontoUsuarioPorGrupo
                case 3: //ValorCustoProduto    
                    // A price below cost (code 3) is checked against approval function 4, while
                    // group and user limits use function 2.
                    idFuncao = (retorno == 3) ? 4 : 2;
                    // If an approval already exists for this contact, function, user and
                    // percentage, the change is accepted. Otherwise liberado and des are filled by
                    // reference and decide between queuing a request and recording an error.
                    if (!gerAprovacaoModulo.SolicitacaoAprovada(registro.Empresa, registro.Revenda, registro.Contato, idFuncao, registro.Usuario, ref liberado, 0, 0, PerDesconto, 0, true, ref des, null, null, false))
                    {
                        if (!liberado)
                        {
                            // Records the item with its stored quantity, its old unit price and
                            // the requested percentage, so the approver sees what is being
                            // discounted.
                            var itemModel = new ItemParaAprovacaoModel()
                            {
                                CodItem = (int)itemOriginal.ItemEstoque,
                                DesItem = DesItem,
                                Empresa = registro.Empresa,
                                Revenda = registro.Revenda,
                                Contato = registro.Contato,
                                Usuario = registro.Usuario,
                                Quantidade = itemOriginal.Quantidade,
                                ValUnitario = itemOriginal.ValUnitario,
                                PercentualSolicitado = (double)PerDesconto,
                                TipoServicoOs = solicitacao.TipoServicoOs,
                                Funcao = idFuncao,
                                RetDesc = retorno,
                                Tipo = 'P'
                            };
                            // The question and message text depend on which limit was exceeded.
                            // Both show the item description and the percentage formatted with two
                            // decimals.
                            switch (retorno)
                            {
                                case 1:
                                    itemModel.Pergunta = String.Format("Desconto para Item [{0}]\r\nUltrapassa limite do Grupo de Desconto/Lote Econômico!\r\nSolicitar autorização?", DesItem);
                                    itemModel.Mensagem = string.Format("Desconto de {0}% é MAIOR que o desconto permitido para o grupo do Item.", PerDesconto.ToString("N2"));
                                    break;
                                case 2:
                                    itemModel.Pergunta = String.Format("Desconto para Item [{0}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?", DesItem);
                                    itemModel.Mensagem = string.Format("Desconto de {0}% é MAIOR que o desconto permitido este usuário.", PerDesconto.ToString("N2"));
                                    break;
                                case 3:
                                    itemModel.Pergunta = String.Format("Desconto para Item [{0}]\r\nOcasiona preço final menor que o preço de custo!\r\nSolicitar autorização?", DesItem);
                                    itemModel.Mensagem = String.Format("Desconto de {0}% ocasiona preço final MENOR que o preço de custo.", PerDesconto.ToString("N2"));
                                    break;
                            }
                            autorizacoes.Add(itemModel);
                        }
                        else
                        {
                            // When liberado comes back true but the check still fails, the message
                            // from the approval check is kept and no request is queued for this
                            // item.
                            listaMsgErro.Add(des);
                            aprovar = false;
                            break;
                        }
                    }
                    else
                    {
                        aprovar = true;
                    }
                    break;
                // Codes 4 to 7 only prepare the message here; the throw happens after the switch.
                case 4: //Item não Encontrado
                    des = String.Format("[Erro 2034] Item do Estoque não encontrado ou removido. Item: [{0}].", DesItem);
                    break;
                case 5: //Acrescimo e Desconto
                    des = String.Format("Item [{0}] não permite acréscimo/desconto, conforme definido em Peças - Cadastros - Itens, campo [Acréscimo/Desconto (326)].", DesItem);
                    break;
                case 6: //Desconto
                    des = String.Format("Item [{0}] somente permite desconto, conforme definido em Peças - Cadastros - Itens, campo [Acréscimo/Desconto (326)].", DesItem);
                    break;
                case 7: //Acrescimo
                    des = String.Format("Item [{0}] somente permite acréscimo, conforme definido em Peças - Cadastros - Itens, campo [Acréscimo/Desconto (326)].", DesItem);
                    break;
            }
            // Any code above 3 aborts before anything is written.
            if (retorno > 3)
            {
                throw new BeltaroException(des, statusCode: StatusCodes.Status412PreconditionFailed);
            }

            //Caso existe alguma autorização nessa lista, chama o MsgDialogoContinuar (realizar a verificação de permissão para liberar o item do frente)
            if (!aprovar && this.funcoesGerais.PermissaoFuncao(registro.Usuario, 2))
            {
                // A user holding function 2 turns a pending case into an accepted one, but the
                // collected items are still sent for approval under function 2.
                aprovar = true;
                gerAprovacaoModulo.SolicitaAprovacaoParaItens(autorizacoes, 2, registro.UsuarioAprovador);
            }
            // Otherwise the same list is sent under the function chosen from the analyzer code, 2
            // or 4. The list may be empty when the approval check returned an error message
            // instead.
            if (!aprovar)
            {
                //Caso existe alguma autorização nessa lista, chama o MsgDialogoContinuar idêntico aos outros modulos, apenas um aviso.
                //Caso o usuário autorize o modulo, é adicionado na lista de bloqueados os itens que foram marcados como autorizado = falso

                gerAprovacaoModulo.SolicitaAprovacaoParaItens(autorizacoes, idFuncao, registro.UsuarioAprovador);
            }
            // A transaction is opened only when the caller gave none. iniciouTransacao records
            // this, so commit and rollback happen here only for a transaction this method started.
            var iniciouTransacao = false;
            if (dbTransaction == null)
            {
                dbTransaction = base.DbContext.BeginTrasaction();
                iniciouTransacao = true;
            }
            try
            {
                //Monta comando
                this.ofiPecaSolicitadaModulo.AlterarValores(
                    registro.Empresa,
                    registro.Revenda,
                    registro.Contato,
                    registro.NroSolicitacao,
                    registro.NroLancamento,
                    (decimal)registro.ValUnitario,
                    0,
                    0,
                    dbTransaction
                    );
                var fmOf = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(base.DbContext);
                // The log command records the old and new unit prices and runs with the same
                // transaction as the update, so the price change and its log entry are kept or
                // discarded together.
                string comandoLog = fmOf.SQLLogLancamento(registro.Empresa, registro.Revenda, registro.Usuario, "P", registro.Contato.ToString(), registro.NroLancamento.ToString(), DesItem, registro.NroSolicitacao.ToString(), solicitacao.DesSolicitacao, itemOriginal.ValUnitario.ToString(), registro.ValUnitario.ToString(), "", "V", dbTransaction);
                base.DbContext.Execute(comandoLog, new { }, dbTransaction, true, false);

                // A caller-supplied transaction is left open, and committing it is the caller's
                // job.
                if (iniciouTransacao)
                {
                    base.DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // On any failure, a transaction opened here is rolled back and the exception is
                // rethrown unchanged; a caller's transaction is left for the caller to roll back.
                if (iniciouTransacao)
                {
                    base.DbContext.RollbackTransaction();
                }
                throw;
            }

            // The item is read again after the write, so the returned model reflects what the
            // update stored.
            var pecaSolicitadaAlterada =  ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda,(int) registro.Contato, registro.NroSolicitacao, registro.NroLancamento);
            return pecaSolicitadaAlterada;
        }
    }
}
