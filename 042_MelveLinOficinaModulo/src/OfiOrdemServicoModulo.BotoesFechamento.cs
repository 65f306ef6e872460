/*
 * Decides which buttons of the service-order maintenance screen are enabled, whether an order may
 * still be changed or closed, and what the orders of a contact add up to. HabilitaOpcao and
 * VerificaSePodeAlterarOS both work on the same ListaBotõesTelaManutencaoOrdemServico passed by
 * ref. HabilitaOpcao sets it from the opcao flag, user permission checks and the order row read
 * through DictionaryOfIOrdemServico. VerificaSePodeAlterarOS switches main-screen buttons off when
 * the order's request has a nonzero NUMERO_COO_DAV. VerificaFechamento runs its checks over one
 * order's parts, services and the contact's requested parts, appending a reason to Mensagem for
 * each failure; it may throw to ask a yes/no question and, on an "S" answer, delete rows.
 * ValorTotalOSPorContato takes the contact's order numbers from RetornaListaOSPorContato, which
 * throws when there are none, and adds the part and service totals.
 */
using AspNetCore.Reporting;
using Dapper;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Models;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.VW;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.IdentityModel.Tokens;
using MimeKit;
using Newtonsoft.Json.Linq;
using QRCoder;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Fills in any missing part of the button list so callers can set properties without null
        /// checks. A null argument gets a new object with three tables created, then each of the
        /// four tables is created if it is still null. This includes
        /// TabelaOutrasInformaçõesVendedores, which the initializer leaves out. A non-null argument
        /// is returned as the same instance.
        /// </summary>
        public ListaBotõesTelaManutencaoOrdemServico InicializaListaBotõesTelaManutencaoOrdemServico(ListaBotõesTelaManutencaoOrdemServico valor)
        {
            if (valor == null)
                valor = new ListaBotõesTelaManutencaoOrdemServico
                {
                    BotoesTelaPrincipal = new TabelaBotoesTelaPrincipal(),
                    TabelaServicos = new TabelaBotoesServicos(),
                    TabelaPecas = new TabelaBotoesPecas()
                };
            if (valor.BotoesTelaPrincipal == null)
                valor.BotoesTelaPrincipal = new TabelaBotoesTelaPrincipal();
            if (valor.TabelaServicos == null)
                valor.TabelaServicos = new TabelaBotoesServicos();
            if (valor.TabelaPecas == null)
                valor.TabelaPecas = new TabelaBotoesPecas();
            if (valor.TabelaOutrasInformaçõesVendedores == null)
                valor.TabelaOutrasInformaçõesVendedores = new TabelaOutrasInformações();
            return valor;
        }

        /// <summary>
        /// Sets the button flags from opcao and user permissions. result is replaced by the
        /// initialized list first, but it can come back as null (see the Xentry test below), so
        /// callers must check it.
        /// </summary>
        public void HabilitaOpcao(ref ListaBotõesTelaManutencaoOrdemServico result, bool opcao, int empresa, int revenda, int usuario, int nroOS)
        {

            // Loaded up front only for its Marca and TipoMarca, which are read at the end of the
            // method.
            GerRevendaModulo revendamodulo = new GerRevendaModulo(empresa, revenda);
            result = InicializaListaBotõesTelaManutencaoOrdemServico(result);

            // If no order row is found, every OS?[...] test below is false: the Xentry exit is
            // skipped and the vendor buttons end up false.
            var OS = DictionaryOfIOrdemServico(empresa, revenda, nroOS);

            if (moduloRENNOTIAParametro.UtilizaXentry(empresa, revenda))
            {
                // When the dealer uses Xentry and SITUACAO_XENTRY is "P", the caller receives
                // result as null and none of the flags below are set.
                if ((OS?["SITUACAO_XENTRY"])?.ToString() == "P")
                {
                    result = null;
                    return;
                }
            }
            // IncluirItens follows opcao but stays true only if permission 671 is granted; opcao
            // false always leaves it false.
            result.BotoesTelaPrincipal.IncluirItens = opcao;
            if (result.BotoesTelaPrincipal.IncluirItens == true)
                result.BotoesTelaPrincipal.IncluirItens = funcoesGerais.PermissaoFuncao(usuario, 671);//Peças/Serviços

            // FechaOS is not taken from opcao. A value that is already false is kept, while true
            // or unset is replaced by the permission 675 result.
            if (result.BotoesTelaPrincipal.FechaOS != false)
                result.BotoesTelaPrincipal.FechaOS = funcoesGerais.PermissaoFuncao(usuario, 675);//Encerrar a Ordem de Serviço

            // Most service and part actions here mirror opcao; the ones assigned null are cleared
            // rather than given true or false.
            result.TabelaServicos.AbrirServico = opcao;
            result.TabelaServicos.ExcluirServico = opcao;
            result.TabelaServicos.BloquearServico = opcao;
            result.TabelaServicos.DesbloquearServico = opcao;
            result.TabelaServicos.AlterarDescricao = funcoesGerais.PermissaoFuncao(usuario, 557);//Alterar Descrição
            result.TabelaServicos.AlterarMecanico = funcoesGerais.PermissaoFuncao(usuario, 324);
            result.TabelaServicos.AlterarServico = opcao;
            result.TabelaServicos.AlterarValorUnitarioServico = opcao;
            result.TabelaServicos.Detalhes = null;
            result.TabelaServicos.ConsultaServicoEmAndamento = null;
            // Cleared here but overwritten a few lines below by permission 452, so that permission
            // alone decides it.
            result.TabelaServicos.ExcluirServicoSeguro = null;
            result.TabelaServicos.AlterarNroSGServ = null;
            result.TabelaPecas.BloquearPecas = opcao;
            result.TabelaPecas.DesbloquearPecas = opcao;
            result.TabelaPecas.AlterarMecanicoPeca = null;
            result.TabelaPecas.AlterarPrecoUnitarioPeca = opcao;
            result.TabelaPecas.AtualizarPrecoUnitario = opcao;
            result.TabelaPecas.Detalhes = null;
            result.TabelaPecas.RelacaoSeparacaoPecas = null;
            result.TabelaPecas.ExcluirPeca = opcao;
            result.TabelaPecas.DevolverPeca = null;
            result.TabelaPecas.TransfereTerceirosAlocado = null;
            result.TabelaPecas.AlterarNroSG = opcao;
            result.TabelaPecas.PecaExterna = opcao;
            result.TabelaServicos.ExcluirServicoSeguro = funcoesGerais.PermissaoFuncao(usuario, 452);//Excluir o Serviço Executado

            // Vendor add and remove follow opcao in only two cases: permission 170 with
            // SITUACAO_OS 0 or 1, or permission 808 with SITUACAO_OS 9. For example, a user with
            // 170 on an order in situation 1 gets opcao. The same user on an order in situation 9
            // without 808 gets false even when opcao is true.
            if ((funcoesGerais.PermissaoFuncao(usuario, 170) &&
                (OS?["SITUACAO_OS"]?.ToString().ToInt() == 0 || OS?["SITUACAO_OS"]?.ToString().ToInt() == 1))//Aponte O.S. em Elaboração (Orçamento) => PERMISSAO 170
                                                                                                         /*Funcionalidade de importação de contas a receber na tela de manutenção da O.S, na situação de liberada*/
                || (funcoesGerais.PermissaoFuncao(usuario, 808) && OS?["SITUACAO_OS"]?.ToString().ToInt() == 9))
            {
                result.TabelaOutrasInformaçõesVendedores.IncluirVendedor = opcao;
                result.TabelaOutrasInformaçõesVendedores.ExcluirVendedor = opcao;
            }
            else
            {
                result.TabelaOutrasInformaçõesVendedores.IncluirVendedor = false;
                result.TabelaOutrasInformaçõesVendedores.ExcluirVendedor = false;
            }

            // With opcao true, part and service deletion are narrowed to permissions 439 and 440,
            // replacing the opcao value set above; with opcao false both stay false.
            if (opcao)
            {
                result.TabelaPecas.ExcluirPeca = funcoesGerais.PermissaoFuncao(usuario, 439);//Excluir peças após a Requisição
                result.TabelaServicos.ExcluirServico = funcoesGerais.PermissaoFuncao(usuario, 440);//Excluir os Serviços após Execução
            }

            // Set from the permission alone, whatever opcao is.
            result.TabelaPecas.AlterarMecanicoPeca = funcoesGerais.PermissaoFuncao(usuario, 324);//Alterar Mecânico da Peça
            // Service control printing is enabled only for brand MB or RENNOTIA with brand type "C".
            result.BotoesTelaPrincipal.ImprimeControleServicos = revendamodulo.Marca.VerificaMarca("MB|RENNOTIA") && revendamodulo.TipoMarca == "C";
            // Depends only on the company, dealer and its brand data, not on the order or opcao.
            result.BotoesTelaPrincipal.CheckinOficina = ofiAtendimentoModulo.UsaCheckInLornerenMotos(empresa, revenda, revendamodulo.Marca, revendamodulo.TipoMarca);
        }

        /// <summary>
        /// Reads the whole OFI_ORDEM_SERVICO row for the key as a column-name map. HabilitaOpcao
        /// reads SITUACAO_XENTRY and SITUACAO_OS from it and treats null as no order.
        /// </summary>
        public IDictionary<string, object> DictionaryOfIOrdemServico(int empresa, int revenda, int nroOS)
        {
            String sql;
            IDictionary<string, Object> result;

            sql = "select * " +
                  "from OFI_ORDEM_SERVICO " +
                  "WHERE EMPRESA = :empresa and " +
                  "REVENDA = :revenda and " +
                  "NRO_OS = :nroOS";

            result = DbContext.ToDictionary(sql, new { empresa = empresa, revenda = revenda, nroOS = nroOS });
            return result;
        }

        /// <summary>
        /// Returns false and turns off the editing buttons of the main screen once the order's
        /// request has a DAV number recorded. Otherwise it returns true and leaves result as it
        /// was, apart from creating missing objects. Only BotoesTelaPrincipal is created here, so
        /// the other tables of result may still be null.
        /// </summary>
        public bool VerificaSePodeAlterarOS(ref ListaBotõesTelaManutencaoOrdemServico result, ref string mensagem, int empresa, int revenda, int nroOS, long contato)
        {
            if (result == null)
                result = new ListaBotõesTelaManutencaoOrdemServico();//Evita de retornar NULO, alguns pontos são configurados

            if (result.BotoesTelaPrincipal == null)
                result.BotoesTelaPrincipal = new TabelaBotoesTelaPrincipal();

            // Reads the order's request row with the SQL built by MontaSQLSolicitacoes from the
            // given select prefix; only its NRO_SOLICITACAO is used, as a key of the DAV query.
            var osPrincipal = DbContext.ToDictionary(moduloFuncoesGeraisOficina.MontaSQLSolicitacoes(empresa, revenda, nroOS, false, " Select 1 IndTot, OS.* from OFI_SOLICITACAO OS "), new { });

            var verificaSeJaEmitiuDAV = "Select NUMERO_COO_DAV " +
                                        " from OFI_SOLICITACAO" +
                                        "   where EMPRESA = :empresa" +
                                        "     and REVENDA = :revenda" +
                                        "     and CONTATO = :contato" +
                                        "     and NRO_SOLICITACAO = :NroSolicitacao ";

            // NUMERO_COO_DAV is read as an int, and any value above zero counts as already issued.
            // The lookup is keyed by contato together with the request number, not by the order
            // number.
            if (DbContext.ExecuteScalar<int>(verificaSeJaEmitiuDAV, new { empresa = empresa, revenda = revenda, contato = contato, NroSolicitacao = (osPrincipal?["NRO_SOLICITACAO"])?.ToString() }) > 0)
            {
                // Appended to whatever text the caller already passed in.
                mensagem += "DAV já emitido pelo ECF, não poderá mais ser alterada, só encerrada!\n";

                if (result.BotoesTelaPrincipal == null)
                    result.BotoesTelaPrincipal = new TabelaBotoesTelaPrincipal();

                result.BotoesTelaPrincipal.IncluirItens = false;
                result.BotoesTelaPrincipal.ImprimeOS = false;
                result.BotoesTelaPrincipal.Orcamento = false;
                result.BotoesTelaPrincipal.Altera = false;
                result.BotoesTelaPrincipal.Salva = false;
                result.BotoesTelaPrincipal.Cancela = false;
                result.BotoesTelaPrincipal.Exclui = false;
                result.BotoesTelaPrincipal.AbreOSIterna = false;
                result.BotoesTelaPrincipal.FechaOS = false;
                result.BotoesTelaPrincipal.ConExecucao = false;
                result.BotoesTelaPrincipal.FechaLcto = false;
                result.BotoesTelaPrincipal.LiberarLcto = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether the order can be closed. Each failed check appends its own text to
        /// Mensagem and sets the result to false, so all reasons are reported together instead of
        /// stopping at the first. Mensagem is only appended to, never cleared.
        /// PerguntaConServicoNaoExecutado carries the answer to the yes/no question this method
        /// raises by throwing.
        /// </summary>
        public bool VerificaFechamento(int empresa, int revenda, int contato, int nroOS, ref string Mensagem, string PerguntaConServicoNaoExecutado = null)
        {
            bool ExistePecaPendente = false;
            bool ExisteServicoAberto = false;
            bool ExisteMecanicoNaoPreenchido = false;
            bool ExisteServicoNaoExecutado = false;
            bool permiteFinalizar = true;
            // Dealer parameters read below are APONTAMENTO_MECANICO and
            // APONTAR_SERVICO_QTD_ZERADA.
            var OfiParametro = moduloOfiParametro.OfiParametroDictionary(empresa, revenda);

            #region Verifica peça pendente 
            // Only SITUACAO is tested from these rows. Because of the inner joins, part rows with
            // no matching stock item or service type are not returned and so are not checked.
            var pecaOS = DbContext.ToListDictionary("Select PECAOS.*,\n" +
                                                        "PECA.ITEM_ESTOQUE_PUB, \n" +
                                                        "PECA.DES_ITEM_ESTOQUE, \n" +
                                                        "TIPO.TIPO_SERVICO_OS, \n" +
                                                        "(PECAOS.QUANTIDADE*PECAOS.VAL_UNITARIO-COALESCE(PECAOS.VAL_DESCONTO,0)) \n" +
                                                        "VAL_TOTAL from OFI_PECA_OS PECAOS, \n" +
                                                        "PEC_ITEM_ESTOQUE PECA, \n" +
                                                        "OFI_TIPO_SERVICO TIPO \n" +
                                                        "where PECAOS.EMPRESA = :empresa and\n" +
                                                       "PECAOS.REVENDA = :revenda and \n" +
                                                       "PECAOS.NRO_OS = :nroOS and \n" +
                                                        "PECA.EMPRESA = PECAOS.EMPRESA and\n" +
                                                       "PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE and \n" +
                                                      "TIPO.EMPRESA = PECAOS.EMPRESA and \n" +
                                                       "TIPO.REVENDA = PECAOS.REVENDA and \n" +
                                                       "TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO", new { empresa = empresa, revenda = revenda, nroOS = nroOS });
            // One part whose situation is neither "R" nor "N" is enough to block closing, so the
            // loop stops at the first one.
            foreach (var iRow in pecaOS)
            {
                if ((iRow?["SITUACAO"])?.ToString() != "R" && (iRow?["SITUACAO"])?.ToString() != "N")/* Requisitada e Não Controlada*/
                {
                    ExistePecaPendente = true;
                    break;
                }
            }

            if (ExistePecaPendente)
            {
                // This first message has no leading line break, unlike the messages added after
                // it.
                Mensagem += "Existem peças que não foram requisitadas na(s) Ordem de Serviço.";
                permiteFinalizar = false;
            }
            #endregion

            #region Verifica Servico Aberto, sem mecanico, ou com quantidade ZERADA            
            // Of the selected columns, the loop reads only SITUACAO, MECANICO, TIPO_REQUISICAO,
            // QUANTIDADE and TIPO_SERVICO_OS.
            var servicoOS = DbContext.ToListDictionary(@"Select SOS.*,
             (Select ACRESCIMO_DESCONTO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) ACRESCIMO_DESCONTO,      
             (Select MODELO_SERVICO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) MODELO_SERVICO,
             (Select MAODEOBRA from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) MAODEOBRA,
             (Select DETALHAMENTO_ENGENHARIA from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) DETALHAMENTO_ENGENHARIA,
             (Select ADICIONAL_SERVICO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) ADICIONAL_SERVICO,
             (Select CODIGO_TRIBUTACAO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) COD_TRIBUT,       
             (Select MO.DES_RESUMIDA from OFI_SERVICO SE, OFI_MAODEOBRA MO where SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO 
                                                            and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA) DES_RESUMIDA,
             TIPO.TIPO_SERVICO_OS, 
            (SOS.QUANTIDADE * SOS.VAL_SERVICO - COALESCE(SOS.VAL_DESCONTO, 0)) VAL_TOTAL,
            case when CDT.SITUACAO = 'A' then 'S' else 'N' end TEM_CDT_ABERTO 

            from OFI_SERVICO_OS SOS 

            inner join OFI_TIPO_SERVICO TIPO on (TIPO.EMPRESA = SOS.EMPRESA and TIPO.REVENDA = SOS.REVENDA and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO) 

            left outer join (select EMPRESA, REVENDA, NRO_OS, NRO_LANCAMENTO, max(SITUACAO) SITUACAO         
                from OFI_CDT where SITUACAO  = 'A' group by EMPRESA, REVENDA, NRO_OS, NRO_LANCAMENTO) 

            CDT on (CDT.EMPRESA = SOS.EMPRESA and CDT.REVENDA = SOS.REVENDA and CDT.NRO_OS  = SOS.NRO_OS and CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO)

            where SOS.EMPRESA = :empresa   and SOS.REVENDA = :revenda and SOS.NRO_OS = :nroOS", new { empresa = empresa, revenda = revenda, nroOS = nroOS });

            foreach (var iRow in servicoOS)
            {
                // Rows in situation "N" skip every check below, including the mechanic check.
                if ((iRow?["SITUACAO"])?.ToString() != "N")/* Serviço Não-Controlado*/
                {
                    // Any controlled service with an empty or null MECANICO blocks closing,
                    // whatever its situation.
                    if (string.IsNullOrEmpty(iRow?["MECANICO"]?.ToString()))/* Caso exista serviço sem mecânico, exige mecânico*/
                        ExisteMecanicoNaoPreenchido = true;

                    // With APONTAMENTO_MECANICO set to "N", only situation "B" counts as open, and
                    // request type and quantity are not examined.
                    if ((OfiParametro?["APONTAMENTO_MECANICO"])?.ToString() == "N")
                    {
                        if ((iRow?["SITUACAO"])?.ToString() == "B")
                            ExisteServicoAberto = true;
                    }
                    else
                    {
                        if ((iRow?["SITUACAO"])?.ToString() != "F")/* Caso o apontamento de mecânico estiver diferente de F(Executado), não verifica o status, este mesmo será finalizado!*/
                        {
                            // For internal labour requests (TIPO_REQUISICAO 1), services not
                            // finished ("F") count as open when their quantity is above zero, or
                            // when zero quantity is not allowed by APONTAR_SERVICO_QTD_ZERADA.
                            if (iRow?["TIPO_REQUISICAO"]?.ToString().ToInt() == 1)//Requisição interna "Mão de Obra"
                            {
                                // A null quantity is treated as 0.
                                if (Convert.ToDecimal(iRow?["QUANTIDADE"] ?? 0) > 0)
                                    ExisteServicoAberto = true;
                                else
                                {
                                    if ((OfiParametro?["APONTAR_SERVICO_QTD_ZERADA"])?.ToString() != "S")
                                        ExisteServicoAberto = true;
                                }

                                // Type "G" is tested only for type-1 requests not in "F". It flags
                                // them as open even when the parameter allows a zero quantity.
                                if ((iRow?["TIPO_SERVICO_OS"])?.ToString() == "G")/* Caso o serviço estiver em aberto, finaliza! (Caso esteja em aberto(OU SEJA, NÃO HAVERÁ VALOR DE VENDA))*/
                                    ExisteServicoAberto = true;
                            }
                        }
                    }
                }
            }

            // Looks for services in situation "O" with quantity below 0.02 that have no OFI_CDT
            // row; 0 or 0.01 match, 0.02 does not. The selected columns are not read; only whether
            // a row came back matters.
            var osDict = DbContext.ToDictionary(@"Select SOS.NRO_LANCAMENTO, SOS.QUANTIDADE,
                     (Select MODELO_SERVICO from OFI_SERVICO
                       where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) MODELO_SERVICO,
                     (Select MAODEOBRA from OFI_SERVICO
                       where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) MAODEOBRA,
                     (Select MO.DES_RESUMIDA from OFI_SERVICO SE, OFI_MAODEOBRA MO
                       where SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO
                         and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA) DES_RESUMIDA
                     from OFI_SERVICO_OS SOS
                    where SOS.EMPRESA  = :empresa
                      and SOS.REVENDA  = :revenda
                      and SOS.NRO_OS   = :nroOS
                      and SOS.SITUACAO = 'O'
                      and SOS.QUANTIDADE < 0.02
                    and SOS.NRO_LANCAMENTO not in
                        (Select NRO_LANCAMENTO from OFI_CDT
                            where EMPRESA = SOS.EMPRESA
                              and REVENDA = SOS.REVENDA
                              and NRO_OS  = SOS.NRO_OS
                              and NRO_LANCAMENTO = SOS.NRO_LANCAMENTO)
                    order by SOS.NRO_LANCAMENTO", new { empresa = empresa, revenda = revenda, nroOS = nroOS });
            if (osDict != null)
            {
                // When such services exist and no answer was passed, the method stops by throwing
                // code 208 with a yes/no dialog. Nothing has been written at this point, and the
                // answer arrives through this parameter on a repeat call.
                if (string.IsNullOrEmpty(PerguntaConServicoNaoExecutado))
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", ConfiguracoesComunsDeDialogo.PerguntaSimNao("Serviços Executados?"));

                // Answer "S" deletes the matching services and marks them as not executed. Any
                // other non-empty answer leaves them in place and skips the flag, so they do not
                // block closing.
                if (PerguntaConServicoNaoExecutado == "S")
                {
                    DbContext.Execute("Delete from OFI_SERVICO_OS\n" +
                                                                "where OFI_SERVICO_OS.EMPRESA  = :empresa\n" +
                                                                    "and OFI_SERVICO_OS.REVENDA  = :revenda\n" +
                                                                    "and OFI_SERVICO_OS.NRO_OS   = :nroOS\n" +
                                                                    "and OFI_SERVICO_OS.SITUACAO = 'O'\n" +
                                                                    "and OFI_SERVICO_OS.QUANTIDADE < 0.02\n" +
                                                                    " and OFI_SERVICO_OS.NRO_OS not in\n" +
                                                                    "(Select NRO_OS from OFI_CDT\n" +
                                                                        "where EMPRESA = OFI_SERVICO_OS.EMPRESA\n" +
                                                                        "and REVENDA = OFI_SERVICO_OS.REVENDA\n" +
                                                                        "and NRO_OS  = OFI_SERVICO_OS.NRO_OS\n" +
                                                                        "and NRO_LANCAMENTO = OFI_SERVICO_OS.NRO_LANCAMENTO)", new { empresa = empresa, revenda = revenda, nroOS = nroOS });
                    ExisteServicoNaoExecutado = true;
                }
            }

            if (ExisteServicoAberto == true)
            {
                Mensagem += "\nPara prosseguir com o encerramento da O.S é necessário encerrar os serviços que estejam em aberto.";
                permiteFinalizar = false;
            }

            if (ExisteMecanicoNaoPreenchido == true)
            {
                Mensagem += "\nO.S. possui serviço sem mecânico definido.\r\n\r\nNa [Manutenção da O.S - Aba Serviços - Clique com o botão direito no serviço - Alterar Mecânico].";
                permiteFinalizar = false;
            }

            // Deleted zero-quantity services block closing unless APONTAR_SERVICO_QTD_ZERADA is
            // "S". The rows are deleted before this test, even when it then fails.
            if ((OfiParametro?["APONTAR_SERVICO_QTD_ZERADA"])?.ToString() != "S" && ExisteServicoNaoExecutado == true)
            {
                Mensagem += "\nQuantidade de horas do serviço está zerada";
                permiteFinalizar = false;
            }
            #endregion

            #region Verifica situação das peças solicitadas

            // Shared base query for requested parts, scoped by contato rather than nroOS; each
            // check below appends its own SITUACAO filter. The join with OFI_SOLICITACAO keeps
            // only parts whose request row exists.
            string sqlItem = @"Select OPS.ITEM_ESTOQUE from OFI_PECA_SOLICITADA OPS, OFI_SOLICITACAO OSO
                    where OPS.EMPRESA  = :empresa
                      and OPS.REVENDA  = :revenda
                      and OPS.CONTATO  = :contato
                      and OSO.EMPRESA         = OPS.EMPRESA
                      and OSO.REVENDA         = OPS.REVENDA
                      and OSO.CONTATO         = OPS.CONTATO
                      and OSO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO";

            // Situations 2, 4 and 3 are tested in separate queries. A contact with parts in more
            // than one of them gets one message for each situation.
            var dict = DbContext.ToDictionary(sqlItem + @"  and OPS.SITUACAO = 2 ", new { empresa = empresa, revenda = revenda, contato = contato });
            if (dict != null)
            {
                // A null result or an empty ITEM_ESTOQUE does not block closing.
                if (!string.IsNullOrEmpty(dict?["ITEM_ESTOQUE"]?.ToString()))
                {
                    Mensagem += "\nNão é possível realizar o encerramento da O.S. Existem peças com situação Orçada (2).\r\n\r\nÉ necessário efetuar a requisição ou exclusão destas peças para prosseguir com o encerramento.\r\n\r\nNa [Manutenção da O.S] clique em [Peças/Serviços(671)] e efetue a requisição ou exclusão. ";
                    permiteFinalizar = false;
                }
            }

            dict = DbContext.ToDictionary(sqlItem + @"  and OPS.SITUACAO = 4 ", new { empresa = empresa, revenda = revenda, contato = contato });
            if (dict != null)
            {
                if (!string.IsNullOrEmpty(dict?["ITEM_ESTOQUE"]?.ToString()))
                {
                    Mensagem += "\nNão é possível realizar o encerramento da O.S. Existem peças com situação Pedido (4).\r\n\r\nÉ necessário efetuar a compra ou exclusão destas peças para prosseguir com o encerramento.\r\n\r\nNa [Manutenção da O.S] clique em [Peças/Serviços(671)] e efetue a requisição ou exclusão. ";
                    permiteFinalizar = false;
                }
            }

            dict = DbContext.ToDictionary(sqlItem + @"  and OPS.SITUACAO = 3 ", new { empresa = empresa, revenda = revenda, contato = contato });
            if (dict != null)
            {
                if (!string.IsNullOrEmpty(dict?["ITEM_ESTOQUE"]?.ToString()))
                {
                    Mensagem += "\nOrdem de Serviço possui peças com situação SEM ESTOQUE. Efetue a exclusão destas peças para encerrar a Ordem de Serviço.";
                    permiteFinalizar = false;
                }
            }
            #endregion

            // True only when every check above passed.
            return permiteFinalizar;
        }

        /// <summary>
        /// Sums part and service totals over every order of the contact; a null total counts as 0.
        /// For example, parts 120 and services 80 give 200. With tipoServicoOs 'I' the services are
        /// left out and the total is 120.
        /// </summary>
        public OfiValorOrdemServicoDoContatoModel ValorTotalOSPorContato(int empresa, int revenda, long contato, char? tipoServicoOs)
        {
            // Throws when the contact has no order, so this method never returns a total for that
            // case.
            List<string> NumeroOss = this.RetornaListaOSPorContato(empresa, revenda, contato);

            // The order numbers are joined by ConcatToString into the one argument that both total
            // lookups take.
            var osConcat = NumeroOss.ConcatToString();

            var valorPeca = this.ofiPecaOSModulo.ValorTotalPecasOS(empresa, revenda, osConcat);
            var valorServico = this.ofiServicoOSModulo.ValorTotalServicosOS(empresa, revenda, osConcat);

            // Arredonda(2) is applied to each total before the two are added, not to the sum.
            return new OfiValorOrdemServicoDoContatoModel
            {
                ValorTotal = valorPeca.GetValueOrDefault(0).Arredonda(2) + (tipoServicoOs == 'I' ? 0 : valorServico.GetValueOrDefault(0).Arredonda(2)),
                NumerosOrdemServico = NumeroOss
            };
        }

        /// <summary>
        /// Returns the contact's order numbers as strings; the query has no ORDER BY, so their
        /// order is not fixed.
        /// </summary>
        public List<string> RetornaListaOSPorContato(int empresa, int revenda, long contato)
        {
            string queryOsServicei = @"select NRO_OS 
                          from OFI_ORDEM_SERVICO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";

            var OssList = this.DbContext.ObterLista<string>(queryOsServicei, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            });

            // Throws error 2655 naming the contact when no order is found; an empty list is never
            // returned.
            if (!OssList.Any())
                throw new BeltaroParametrosRequestInvalidos(string.Format("[Erro 2655] Nenhuma O.S. encontrada para o contato {0}.", contato));

            return OssList;
        }
    }
}
