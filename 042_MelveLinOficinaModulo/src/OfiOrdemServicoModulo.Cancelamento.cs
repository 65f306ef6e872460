/*
 * Reopens or cancels a workshop service order (O.S.) inside one database transaction, and returns
 * a message for the user. CancelarOrdemServico first loads the order. When moduloOficina is true
 * it also runs the interactive checks: permissions, overdue authorisations, brand rules, and the
 * confirmation questions, which are sent back to the caller as exceptions carrying a dialog. It
 * then either puts the order's service types back into progress (reopen) or checks and returns
 * parts before calling CancelarOS (cancel). A transaction passed in by the caller stays under the
 * caller's control. Otherwise the method opens, commits and rolls back its own.
 */
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Seguranca;
using MelveLin.Utils;
using System;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.DTO.Results.CRM;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Enums;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Interfaces;
using QRCoder;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Data.SqlTypes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Pecas;
using Z.BulkOperations;
using MelveLin.DTO.Models.Geral;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// The optional module parameters are only used on some paths. dadosGarantiaScania is used
        /// for Scania brands when moduloOficina is true. pecParametrosDmsModulo, ordemServicoModulo
        /// and configuraRomaneioModulo go to the automatic parts return. cacContato goes to vehicle
        /// invoice generation. The result is an empty string unless parts were returned, an invoice
        /// was generated, or this method committed its own transaction in workshop mode.
        /// </summary>
        public string CancelarOrdemServico(CancelarOrdemServicoRequest request, DbTransaction transaction = null, bool moduloOficina = false, ICacContatoModulo cacContato = null, IScaDadosGarantiaModulo dadosGarantiaScania = null, IPecParametrosDMSModulo pecParametrosDmsModulo = null, IOrdemServicoModulo ordemServicoModulo = null, IConfiguraRomaneioModulo configuraRomaneioModulo = null)
        {
            // A new solicitation module is created on every call over the current DbContext,
            // replacing whatever the field held before. The PAF-ECF check further down depends on
            // it.
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);

            string retornoMensagem = string.Empty;
            int empresa = request.Empresa;
            int revenda = request.Revenda;
            long contato = request.Contato;
            int nroOS = request.NroOS;
            string motivo = request.Motivo;
            int usuario = request.Usuario;
            // The brand decides which brand-specific rules run below: Scania, Ford, VW and
            // RENNOTIA.
            string marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            // reabrir can only become true in workshop mode. Without moduloOficina, the reopen
            // path is chosen by situation 7 alone.
            bool reabrir = false;
            // retorno is reused. First it flags an overdue order. After the validations it holds
            // whether a cancellation reason is mandatory. It starts as true, so without
            // moduloOficina a reason is always required.
            bool retorno = true;
            OrdemServicoDataResult dadosOrdemServico = ObterDadosOrdemServico(empresa, revenda, contato, nroOS, transaction);
            // A missing order stops the method before any validation or transaction work.
            if (dadosOrdemServico == null)
                throw new BeltaroParametrosRequestInvalidos("Ordem de serviço inválida ou não encontrada");

            // The vehicle invoice flag starts as "N" and is only changed on the workshop cancel
            // path. Calls with moduloOficina false therefore never generate the invoice.
            string imprimeBD = "N";
            string sql = string.Empty;

            #region Ação do Objeto
            int pessoa;
            bool veiculoCaminhao, servicoRR;
            if (moduloOficina)
            {
                servicoRR = false;
                if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "SCA"))
                {

                    // The RR lookup only happens for Scania, so dadosGarantiaScania must be
                    // supplied whenever a Scania order is handled in workshop mode.
                    servicoRR = dadosGarantiaScania.PossuiRR(empresa, revenda, nroOS);
                }
                // The order is reopened instead of cancelled when its situation is 7 or 9. A
                // Scania order in situation 8 without RR is reopened too. For example, Scania,
                // situation 8, no RR gives a reopen, while the same order with RR goes on to the
                // RR checks below.
                if ((dadosOrdemServico.SituacaoOs == 7) || (dadosOrdemServico.SituacaoOs == 9)
                || (CNPComponentes.CNPMarcas.VerificaMarca(marca, "SCA") && !servicoRR && dadosOrdemServico.SituacaoOs == 8))
                    reabrir = true;

                // Scania-only blocks. An order with RR cannot be reopened from situation 8. A
                // cancel is refused when the PMS service is at 8 or 9. An order with RR cannot be
                // cancelled while its PMS service is 7 or its situation is 8.
                if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "SCA"))
                {
                    if (reabrir)
                    {
                        if (servicoRR && dadosOrdemServico.SituacaoOs == 8)
                            throw new BeltaroException("Ordem de Serviço possui RR, não é possível reabrir a O.S.");
                    }
                    else if (dadosOrdemServico.ServicoPmsScania == 8 || dadosOrdemServico.ServicoPmsScania == 9)
                        throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa");
                    else
                    {
                        if (servicoRR)
                            if (dadosOrdemServico.ServicoPmsScania == 7 || dadosOrdemServico.SituacaoOs == 8)
                                throw new BeltaroException("Ordem de Serviço possui RR, não é possível cancelar");
                    }
                }


                #region REABRIR
                if (reabrir)
                {
                    #region VALIDAÇÕES
                    // Reopening needs function 767. Without it the user gets the function number
                    // in the message.
                    if (!funcoesGerais.PermissaoFuncao(usuario, 767))
                        throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 767));

                    // The confirmation round-trip works like this. The first call arrives without
                    // an answer and throws with HTTP code 208 and a yes/no dialog. The client
                    // calls again with PerguntaConfirmaCancelamento filled in, and the check near
                    // the end of this block then requires "S".
                    if (string.IsNullOrEmpty(request.PerguntaConfirmaCancelamento))
                    {
                        var dialogResult = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma reabertura da O.S.?");
                        throw new BeltaroException("Operação necessita de confirmação", detailedMessage: null, httpCode: 208, dialog: dialogResult);
                    }

                    #endregion
                }
                #endregion
                #region CANCELAR OS
                else
                {
                    #region VALIDAÇÕES

                    // Blocks editing an order whose DAV already has a COO number from the fiscal
                    // printer. This only applies when the resale is in homologation and uses
                    // PAF-ECF.
                    if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda) && gerRevendaModulo.UsaPAFECF(request.Empresa, request.Revenda) && ofiSolicitacaoModulo.ObterNumeroCOODav(empresa, revenda, contato) != 0)
                        throw new BeltaroException("DAV já emitido pelo ECF, não poderá mais ser alterada, só encerrada!");

                    DadosVencimentoOS dadosOS = ObterDadosVencimentoOS(empresa, revenda, nroOS, transaction);
                    retorno = false;
                    // An order is overdue when any of the external, internal, warranty or revision
                    // service types has a due date at or before now and an empty-string
                    // authoriser. A single expired type is enough to block cancellation.
                    if ((dadosOS.VencimentoOSExt != null && dadosOS.VencimentoOSExt <= DateTime.Now && dadosOS.AutorizanteOSExt == "")
                      || (dadosOS.VencimentoOSInt != null && dadosOS.VencimentoOSInt <= DateTime.Now && dadosOS.AutorizanteOSInt == "")
                      || (dadosOS.VencimentoOSGar != null && dadosOS.VencimentoOSGar <= DateTime.Now && dadosOS.AutorizanteOSGar == "")
                      || (dadosOS.VencimentoOSRev != null && dadosOS.VencimentoOSRev <= DateTime.Now && dadosOS.AutorizanteOSRev == ""))
                    {
                        retorno = true;
                    }
                    // Scania also checks the PMS due date and authoriser in the same way.
                    if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "SCA"))
                    {
                        if (dadosOS.VencimentoOSPms != null && dadosOS.VencimentoOSPms <= DateTime.Now && dadosOS.AutorizanteOSPms == "")
                        {
                            retorno = true;
                        }
                    }
                    if (retorno)
                    {
                        throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].");
                    }
                    // A default parts packing-list form must be configured for the user, because
                    // the automatic parts return later relies on it.
                    if (gerUsuarioModulo.ObterRomaneioPecas(empresa, revenda, usuario) == 0)
                        throw new BeltaroException("[Erro 2038] Usuário não possui formulário de romaneio de peças padrão.");
                    // A Ford vehicle counts as a truck when its chassis family type is "C". If no
                    // chassis is found, the truck checks are skipped.
                    if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "FORD"))
                    {
                        var chassi = ofiAtendimentoModulo.ObterChassi(empresa, revenda, contato);
                        veiculoCaminhao = false;
                        if ((chassi.Length > 0))
                            veiculoCaminhao = veiFamiliaModulo.ObterTipoFamilia(empresa, chassi) == "C";

                        if (veiculoCaminhao)
                        {
                            var ordens = ObterDadosOsCaminhoesFord(empresa, revenda, nroOS, transaction);
                            // A truck order must have a Ford truck type and a non-empty reason.
                            // The reasons BO, FPE and PT also need a non-zero B.O. number.
                            if (!ordens.TipoOSFordCam.HasValue || ordens.MotivoOSFordCam == "")
                                throw new BeltaroException("Dados da Aba O.S. Caminhões Ford não informados.");
                            if (ordens.MotivoOSFordCam == "BO" || ordens.MotivoOSFordCam == "FPE" || ordens.MotivoOSFordCam == "PT")
                                if (ordens.NumeroBOFordCam == 0)
                                    throw new BeltaroException("O campo Número do B.O é obrigatório para os Motivos BO, FPE e PT.");
                        }
                    }
                    if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
                    {
                        var fontePgtoAutoService = ObterFontePagadoraAutoService(empresa, revenda, nroOS, transaction);
                        // For VW, each service type in use (flag above zero) must have its
                        // AutoService paying source filled in. For example, ServicoGarantia 1 with
                        // FontePagadoraGar 0 blocks the cancel.
                        if (dadosOrdemServico.ServicoExterno > 0 && fontePgtoAutoService.FontePagadoraExt == 0
                            || dadosOrdemServico.ServicoRevisao > 0 && fontePgtoAutoService.FontePagadoraRev == 0
                            || dadosOrdemServico.ServicoInterno > 0 && fontePgtoAutoService.FontePagadoraInt == 0
                            || dadosOrdemServico.ServicoGarantia > 0 && fontePgtoAutoService.FontePagadoraGar == 0)
                            throw new BeltaroException("É necessário informar a Fonte Pagadora do AutoService.");
                    }
                    // A production order ("S") cannot be cancelled once its industrialisation
                    // situation is "F".
                    if (dadosOrdemServico.OrdemProducao == "S" && ofiIndustrializacaoModulo.ObterSituacaoIndustrializacao(empresa, revenda, nroOS) == "F")
                    {
                        throw new BeltaroException("O.P. já fechada. Não é possível cancelar.");
                    }
                    // Same confirmation round-trip as the reopen path. It is asked only after all
                    // the cancel validations have passed.
                    if (string.IsNullOrEmpty(request.PerguntaConfirmaCancelamento))
                    {
                        var dialogResult = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma cancelamento da O.S.?");
                        throw new BeltaroException("Operação necessita de confirmação", detailedMessage: null, httpCode: 208, dialog: dialogResult);
                    }
                    #endregion

                    // From here on retorno means the workshop parameter requires a cancellation
                    // reason. It is checked later, before the services query.
                    retorno = moduloOfiParametro.ObterParametroOficina(empresa, revenda, "INFORMAR_MOTIVO_CANCELAR_OS", transaction) == "S";
                    #region RESPOSTA DE PERGUNTAS - "false, true,"

                    pessoa = ofiAtendimentoModulo.ObterClienteAtendimento(empresa, revenda, contato, "F");
                    TipoPessoaEnum tipoPessoa = fatClienteModulo.ObterTipoPessoa(pessoa);
                    string ufCliente = fatClienteModulo.ObterUf(pessoa);
                    string ufRevenda = gerRevendaModulo.ObterUf(empresa, revenda);
                    bool forasp = false, isPessoaFisica = false;

                    // The customer counts as out of state when their UF differs from the resale's
                    // UF. Together with the person type, this selects which vehicle invoice
                    // printing setting applies.
                    if (ufCliente != ufRevenda)
                    {
                        forasp = true;
                    }


                    if (tipoPessoa == TipoPessoaEnum.Fisica)
                    {
                        isPessoaFisica = true;
                    }

                    ImpressaoNFVeiculosOSModel impressaoNFVeiculosOSModel = moduloOfiParametro.ObterImpressaoNFVeiculosOS(empresa, revenda, false,  isPessoaFisica, forasp);

                    // The final flag is "N" if either the BD setting or ImprimeBD is "N" or null.
                    // Otherwise it takes the BD setting's value. For example, BD "O" with
                    // ImprimeBD "S" gives "O", which triggers the question below.
                    if (impressaoNFVeiculosOSModel.ImpressaoNFVeiculosOSBD == "N" || impressaoNFVeiculosOSModel.ImpressaoNFVeiculosOSBD == null)
                    {
                        imprimeBD = "N";
                    }
                    else
                    {
                        if (impressaoNFVeiculosOSModel.ImprimeBD == "N" || impressaoNFVeiculosOSModel.ImprimeBD == null)
                        {
                            imprimeBD = "N";
                        }
                        else
                        {
                            imprimeBD = impressaoNFVeiculosOSModel.ImpressaoNFVeiculosOSBD;
                        }
                    }

                    // "O" means ask the user. The method throws with HTTP code 209 until
                    // PerguntaGerarNFSaidaVeiculo comes back. Then "S" enables the invoice, and
                    // any other answer disables it.
                    if (imprimeBD == "O")
                    {
                        if (string.IsNullOrEmpty(request.PerguntaGerarNFSaidaVeiculo))
                        {
                            var dialogResult = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Gerar a Nota Fiscal de entrada / saída do veículo na oficina?");
                            throw new BeltaroException("Operação necessita de confirmação", detailedMessage: null, httpCode: 209, dialog: dialogResult);
                        }
                        else
                        {
                            if (request.PerguntaGerarNFSaidaVeiculo == "S")
                            {
                                imprimeBD = "S";
                            }
                            else
                            {

                                imprimeBD = "N";
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                // Both workshop paths end here. A confirmation answer other than "S" stops the
                // operation before any database change.
                if (request.PerguntaConfirmaCancelamento != "S")
                {
                    throw new BeltaroException("Operação não confirmada pelo usuário.");
                }
            }
            #endregion

            #region Ação do Módulo
            // manterTransacao records that this method owns the transaction. Only then does it
            // commit, roll back or build the final success message. A transaction passed in is
            // left for the caller to finish.
            bool manterTransacao = false;
            if (transaction == null)
            {
                manterTransacao = true;
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                // Anonymous parameters bound by name to the :Empresa, :Revenda, :Contato and
                // :NroOs placeholders in every statement below.
                var parametros = new { Empresa = empresa, Revenda = revenda, Contato = contato, NroOs = nroOS };
                // Situation 7 alone also selects the reopen path, which covers calls made without
                // moduloOficina.
                if (dadosOrdemServico.SituacaoOs == 7 || reabrir)
                {
                    #region REABERTURA DE O.S

                    #region Update serviço de OS
                    sql = @"UPDATE OFI_ORDEM_SERVICO SET SERVICO_EXTERNO = 1, DTA_FIM_EXTERNO = NULL WHERE EMPRESA = :Empresa
	AND REVENDA = :Revenda
	AND NRO_OS  = :NroOs
	AND EXISTS (SELECT TIPO_SERVICO_OS FROM OFI_SOLICITACAO 
                WHERE EMPRESA = OFI_ORDEM_SERVICO.EMPRESA
                AND REVENDA = OFI_ORDEM_SERVICO.REVENDA
                AND CONTATO = OFI_ORDEM_SERVICO.CONTATO
                AND TIPO_SERVICO_OS = 'E')";

                    DbContext.Execute(sql, parametros, transaction, true, false);

                    sql = @"UPDATE OFI_ORDEM_SERVICO SET SERVICO_REVISAO = 1, DTA_FIM_REVISAO = NULL WHERE EMPRESA = :Empresa
	AND REVENDA = :Revenda
	AND NRO_OS  = :NroOs
	AND EXISTS (SELECT TIPO_SERVICO_OS FROM OFI_SOLICITACAO
                WHERE EMPRESA = OFI_ORDEM_SERVICO.EMPRESA
                  AND REVENDA = OFI_ORDEM_SERVICO.REVENDA
                  AND CONTATO = OFI_ORDEM_SERVICO.CONTATO
                  AND TIPO_SERVICO_OS = 'R')";

                    DbContext.Execute(sql, parametros, transaction, true, false);

                    sql = @"UPDATE OFI_ORDEM_SERVICO SET SERVICO_GARANTIA = 1, DTA_FIM_GARANTIA = NULL WHERE EMPRESA = :Empresa
	AND REVENDA = :Revenda
	AND NRO_OS  = :NroOs
	AND EXISTS (SELECT TIPO_SERVICO_OS FROM OFI_SOLICITACAO
                WHERE EMPRESA = OFI_ORDEM_SERVICO.EMPRESA
                  AND REVENDA = OFI_ORDEM_SERVICO.REVENDA
                  AND CONTATO = OFI_ORDEM_SERVICO.CONTATO
                  AND TIPO_SERVICO_OS = 'G')";

                    DbContext.Execute(sql, parametros, transaction, true, false);

                    sql = @"UPDATE OFI_ORDEM_SERVICO SET SERVICO_INTERNO = 1, DTA_FIM_INTERNO = NULL WHERE EMPRESA = :Empresa
	AND REVENDA = :Revenda
	AND NRO_OS  = :NroOs
	AND EXISTS (SELECT TIPO_SERVICO_OS FROM OFI_SOLICITACAO
                WHERE EMPRESA = OFI_ORDEM_SERVICO.EMPRESA
                  AND REVENDA = OFI_ORDEM_SERVICO.REVENDA
                  AND CONTATO = OFI_ORDEM_SERVICO.CONTATO
                  AND TIPO_SERVICO_OS = 'I')";

                    DbContext.Execute(sql, parametros, transaction, true, false);

                    // A closed order (situation 9) goes back to situation 7. Its solicitations in
                    // situation 9 move to situation 6, so they show as open again.
                    if (dadosOrdemServico.SituacaoOs == 9)
                    {
                        sql = "UPDATE OFI_ORDEM_SERVICO SET SITUACAO_OS = 7 WHERE EMPRESA = :Empresa    AND REVENDA = :Revenda    AND NRO_OS  = :NroOs";
                        DbContext.Execute(sql, parametros, transaction, true, false);

                        sql = "UPDATE OFI_SOLICITACAO SET SITUACAO = 6 WHERE EMPRESA = :Empresa    AND REVENDA = :Revenda    AND CONTATO = :Contato    AND SITUACAO = 9";
                        DbContext.Execute(sql, parametros, transaction, true, false);
                    }
                    #endregion

                    // The reopen path also ends in CancelarOS, with the same reason and date/time
                    // arguments as the cancel path.
                    moduloFuncoesGeraisOficina.CancelarOS(empresa, revenda, contato, nroOS, motivo, DateTime.Now.Date, DateTime.Now, DateTime.Now.Date, usuario, transaction);
                    #endregion
                }
                else
                {

                    #region Verificação de Etapa de OS

                    // The reason is mandatory when the workshop parameter asks for it, and always
                    // when called without moduloOficina.
                    if (retorno && string.IsNullOrEmpty(motivo))
                    {
                        throw new BeltaroParametrosRequestInvalidos("Informe o motivo do cancelamento");
                    }


                    #region Verificação
                    // Oracle uses (+) outer-join syntax and other databases use ANSI LEFT OUTER
                    // JOIN. Both count the order's service rows that have matching service,
                    // labour, type and solicitation rows, with the mechanic optional. Any count
                    // above zero blocks the cancel.
                    if (DbContext.IsOracle())
                    {
                        sql = @"SELECT COUNT(1)
  FROM OFI_SERVICO_OS SOS, OFI_SERVICO SERV,
        OFI_MAODEOBRA MO,   OFI_TIPO_SERVICO TIPO,
        OFI_MECANICO MEC,   OFI_SOLICITACAO SOL
  WHERE SOS.EMPRESA = :Empresa
     AND SOS.REVENDA = :Revenda
     AND SOS.NRO_OS  = :NroOs
     AND SERV.EMPRESA = SOS.EMPRESA
    AND SERV.SERVICO = SOS.SERVICO
    AND MO.EMPRESA   = SERV.EMPRESA
    AND MO.MAODEOBRA = SERV.MAODEOBRA
    AND TIPO.EMPRESA = SOS.EMPRESA
    AND TIPO.REVENDA = SOS.REVENDA
    AND TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
    AND SOL.EMPRESA  = SOS.EMPRESA
    AND SOL.REVENDA  = SOS.REVENDA
    AND SOL.CONTATO  = SOS.CONTATO
    AND SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
    AND MEC.EMPRESA  (+) = SOS.EMPRESA
    AND MEC.REVENDA  (+) = SOS.REVENDA
    AND MEC.MECANICO (+) = SOS.MECANICO";
                    }
                    else
                    {
                        sql = @"SELECT COUNT(1)
  FROM OFI_SERVICO_OS SOS
  LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA   = SOS.EMPRESA
    AND MEC.REVENDA   = SOS.REVENDA
    AND MEC.MECANICO  = SOS.MECANICO,
  OFI_SERVICO SERV, OFI_MAODEOBRA MO, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL
WHERE SOS.EMPRESA = :Empresa
    AND SOS.REVENDA = :Revenda
    AND SOS.NRO_OS  = :NroOs
    AND SERV.EMPRESA = SOS.EMPRESA
    AND SERV.SERVICO = SOS.SERVICO
    AND MO.EMPRESA   = SERV.EMPRESA
    AND MO.MAODEOBRA = SERV.MAODEOBRA
    AND TIPO.EMPRESA = SOS.EMPRESA
    AND TIPO.REVENDA = SOS.REVENDA
    AND TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
    AND SOL.EMPRESA  = SOS.EMPRESA
    AND SOL.REVENDA  = SOS.REVENDA
    AND SOL.CONTATO  = SOS.CONTATO
    AND SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO 
";
                    }

                    if (DbContext.ObterScalar<int>(sql, parametros, transaction) > 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Não é possível cancelar a O.S. Existem serviços em andamento.\r\n\r\nNa [Manutenção da O.S - Aba Serviços] clique com o botão direito sobre o serviço e selecione a opção [Excluir Serviço (440)].");

                    }
                    #endregion
                    #endregion


                    // A service type flag above 1 is treated as already sent to the cashier. The
                    // reopen updates set these flags back to 1.
                    if (dadosOrdemServico.ServicoInterno > 1 || dadosOrdemServico.ServicoExterno > 1 || dadosOrdemServico.ServicoGarantia > 1 || dadosOrdemServico.ServicoRevisao > 1)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço enviada para o frente de caixa");
                    }
                    // Closed orders cannot be cancelled here. In workshop mode they normally take
                    // the reopen path instead.
                    if (dadosOrdemServico.SituacaoOs == 9)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço já encerrada.");
                    }
                    // Cancelling needs function 11. The message combines the code with its
                    // description from the function table.
                    if (!funcoesGerais.PermissaoFuncao(usuario, 11, transaction))
                    {
                        string descricaoM = funcoesGerais.BuscaDescricaoFuncao(11, transaction);
                        throw new BeltaroParametrosRequestInvalidos("11-" + descricaoM);
                    }

                    #region Devolução de peças

                    bool temDevolucao = false;
                    bool temReq = false;

                    // Rows with launch type 2 mark the order as already having returns.
                    sql = "SELECT COUNT(ITEM_ESTOQUE) FROM OFI_PECA_OS WHERE EMPRESA = :Empresa    AND REVENDA = :Revenda   AND NRO_OS  = :NroOs   AND TIPO_LANCAMENTO = 2";
                    if (DbContext.ObterScalar<int>(sql, parametros, transaction) > 0)
                    {
                        temDevolucao = true;
                    }

                    // Grouped per stock item, this yields a positive count when some item's summed
                    // quantity is above zero. For example, +3 requisitioned and -3 returned sum to
                    // 0, so that item does not count.
                    sql = @"SELECT COUNT(ITEM_ESTOQUE)
  FROM OFI_PECA_OS
  WHERE EMPRESA = :Empresa
    AND REVENDA = :Revenda
    AND NRO_OS  = :NroOs
  GROUP BY ITEM_ESTOQUE HAVING SUM(QUANTIDADE) > 0";
                    if (DbContext.ObterScalar<int>(sql, parametros, transaction) > 0)
                    {
                        temReq = true;
                    }

                    // An order that has returns and still holds parts cannot be returned
                    // automatically, so the user must finish the returns by hand.
                    if (temDevolucao && temReq)
                    {
                        throw new BeltaroParametrosRequestInvalidos("A O.S. já possui devoluções. A devolução das peças restantes deve ser realizada manualmente");
                    }

                    // Sums the quantities of parts in situation 'R' on the contact's solicitations
                    // of one service type. It throws when that sum is positive and the user lacks
                    // the permission function given for that type.
                    Func<string, int, bool> existePecaRequisitada = (PTipoServico, PCodigoFuncao) =>
                    {
                        var balcaoReq = true;

                        sql = @"SELECT SUM(OPO.QUANTIDADE) QTDE
   FROM OFI_SOLICITACAO OSL
   INNER JOIN OFI_PECA_OS OPO on (OPO.EMPRESA         = OSL.EMPRESA
                                   and OPO.REVENDA    = OSL.REVENDA
                                   and OPO.CONTATO    = OSL.CONTATO
                                   and OPO.NRO_SOLICITACAO = OSL.NRO_SOLICITACAO
                                   and OPO.SITUACAO   = 'R')
  where OSL.EMPRESA         = :Empresa
   and OSL.REVENDA         = :Revenda
   and OSL.CONTATO         = :Contato
   and OSL.TIPO_SERVICO_OS = :TipoServicoOs";

                        var qtdePecasRequisitadas = DbContext.ObterScalar<int?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, TipoServicoOs = PTipoServico },
                            transaction);

                        if (qtdePecasRequisitadas.HasValue && qtdePecasRequisitadas > 0 && !funcoesGerais.PermissaoFuncao(usuario, PCodigoFuncao, transaction))
                        {
                            string descricaoTS = funcoesGerais.BuscaDescricaoFuncao(PCodigoFuncao, transaction);
                            throw new BeltaroParametrosRequestInvalidos("A O.S. possui peças requisitadas. " +
                                $"O usuário não possui permissão na função [{$"{PCodigoFuncao}-{descricaoTS}"}]. " +
                                "Processo abortado.");
                        }

                        return balcaoReq;
                    };

                    // Each service type has its own permission function: internal 443, external
                    // 444, warranty 445, revision 446.
                    if (!existePecaRequisitada("I", 443))
                        return retornoMensagem;

                    if (!existePecaRequisitada("E", 444))
                        return retornoMensagem;

                    if (!existePecaRequisitada("G", 445))
                        return retornoMensagem;

                    if (!existePecaRequisitada("R", 446))
                        return retornoMensagem;

                    // Requested parts in situation 2 or 4 that have no matching launch on the
                    // order must be deleted before cancelling.
                    sql = @"SELECT COUNT(ITEM_ESTOQUE) FROM OFI_PECA_SOLICITADA OPS WHERE OPS.EMPRESA = :Empresa
    AND OPS.REVENDA = :Revenda
    AND OPS.CONTATO = :Contato
    AND OPS.SITUACAO in (2, 4)
   and not exists (select OPO.ITEM_ESTOQUE from OFI_PECA_OS OPO
                    where OPO.EMPRESA = OPS.EMPRESA
                      and OPO.REVENDA = OPS.REVENDA
                      and OPO.CONTATO = OPS.CONTATO
                      and OPO.NRO_SOLICITACAO    = OPS.NRO_SOLICITACAO
                      and OPO.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)";

                    if (DbContext.ObterScalar<int>(sql, parametros, transaction) > 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço possui peças com situação ORÇADA/PEDIDA. Efetue a exclusão destas peças para cancelar a Ordem de Serviço.");
                    }

                    bool devolveu = true;
                    // The automatic return only runs when the order has no earlier returns.
                    // Otherwise devolveu stays true and the cancel goes ahead without returning
                    // parts.
                    if (!temDevolucao)
                    {

                        var lstPecasOS = ObterConPecaOs(empresa, revenda, nroOS, transaction);
                        devolveu = moduloFuncoesGeraisOficina.DevolucaoItens(empresa, revenda, usuario, contato, nroOS, 0, 0, lstPecasOS, out _, out _, out _, out _, pecParametrosDmsModulo, ordemServicoModulo, configuraRomaneioModulo, transaction);

                        // The success note is added only when there were parts to return and the
                        // return reported success.
                        if (lstPecasOS.Count > 0 & devolveu)
                        {
                            retornoMensagem += "Devolução automática das peças realizada com sucesso.\r\n\r\n";
                        }
                    }
                    // If the return fails, the order is not cancelled and the operation is
                    // aborted.
                    if (devolveu)
                    {

                        moduloFuncoesGeraisOficina.CancelarOS(empresa, revenda, contato, nroOS, motivo, DateTime.Now.Date, DateTime.Now, DateTime.Now.Date, usuario, transaction);
                    }
                    else
                    {
                        throw new BeltaroParametrosRequestInvalidos("Não foi possível realizar a devolução automática das peças. Processo abortado.");
                    }

                    #endregion

                    if (moduloOficina)
                    {
                        #region GERACAO DA NOTA FISCAL DE ENTRADA/SAIDA DO VEICULO
                        // "S" comes from the user's answer and "R" comes directly from the
                        // settings. Either one generates the vehicle entry/exit invoice inside the
                        // same transaction.
                        if (imprimeBD == "S" || imprimeBD == "R")
                        {
                            geraNFEntradaSaidaVeiculoModulo.GeraNF(empresa, revenda, contato, nroOS, usuario, false, transaction, cacContato);
                            retornoMensagem += "Nota fiscal de saída do veículo enviada ao frente de caixa.\r\n\r\n";
                        }
                        #endregion

                        // Closes the contact's after-sales follow-up and records a new after-sales
                        // contact with code "9" for this order.
                        gravaContatoPosVenda.FechaContatoPosVenda(empresa, revenda, (int)contato, -1, transaction);
                        gravaContatoPosVenda.GravaContatoPV(empresa, revenda, 0, contato, usuario, "9", transaction);

                        // Queues a Xentry job for RENNOTIA resales that use it, but only when the
                        // order's Xentry situation is "D".
                        if (CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA") && moduloRENNOTIAParametro.UtilizaXentry(request.Empresa, request.Revenda) && dadosOrdemServico.SituacaoXentry == "D")
                        {
                            // The job record gets its next id from the module. It is written with
                            // type 'S', operation '5' and situation 'I' inside the current
                            // transaction.
                            rennotiaProcessoXentryModulo.CriaRegistroRennotiaProcessoXentry(new RennotiaProcessoXentryModel
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                IdInterno = rennotiaProcessoXentryModulo.ProximoId(),
                                TipoJob = 'S',
                                Operacao = '5',
                                Situacao = 'I',
                                Contato = contato,
                                NroOs = nroOS,
                                DataUltAtualizacao = DateTime.Now
                            }, transaction);
                        }


                        // The last-change date is updated after all workshop-side writes. It takes
                        // the keys as strings.
                        moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS(empresa.ToString(), revenda.ToString(), nroOS.ToString(), transaction);
                    }
                }
                // The success text is only set when this method committed. With a caller-owned
                // transaction only the accumulated notes are returned. A reopen replaces any
                // notes, while a cancel appends to them.
                if (manterTransacao)
                {
                    DbContext.CommitTransaction();
                    if (moduloOficina)
                    {
                        if (reabrir)
                        {
                            retornoMensagem = "O.S. reaberta com sucesso.";
                        }
                        else
                        {
                            retornoMensagem += "Ordem de serviço cancelada com sucesso!";
                        }
                    }
                }
            }
            #endregion
            catch (Exception)
            {
                // Rolls back only a transaction this method opened, then rethrows the original
                // exception. That includes the confirmation exceptions carrying dialogs.
                if (manterTransacao)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
            return retornoMensagem;
        }
    }
}
