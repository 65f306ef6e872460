/*
 * Handles attendance-level actions for the workshop agenda. It reassigns a chassis to the
 * configured default client, validates and forwards appointment deletion, and reads solicitation
 * lists for agenda hints. It also opens the ElsaPro link for a saved attendance and decides
 * whether motorcycle check-in and the ElsaPro button apply to a revenda. When a precondition
 * fails, most methods throw BeltaroException with status 412. Deletion is split in two:
 * ValidaExcluirAgendamento checks the rules and ExcluirAgendamento only forwards to
 * IAtendimentoOficinaModulo. AbreElsaPro depends on the private BuscaDtaContatoOficina query to
 * know whether the attendance was saved.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Makes the client in the CAC parameter AgendaClienteNaoidentificado the current owner of
        /// the chassis for the empresa and revenda, then returns a fixed success message.
        /// </summary>
        public string AtualizaProprietarioFicha(string chassi, int empresa, int revenda, ICacParametroModulo cacParametro)
        {
            var clienteIdentificado = cacParametro.ObterRegistroCacParametro(empresa, revenda).AgendaClienteNaoidentificado.GetValueOrDefault();

            var fichaProprietarioModulo = new OfiFichaProprietarioModulo();

            // GetValueOrDefault turns a null parameter into 0, so both an unset and a zero value
            // stop here before any owner row is touched.
            if (clienteIdentificado == 0)
            {
                throw new BeltaroException($"Para marcar o veículo como vendido, é necessário preencher o parâmetro <Cliente padrão para veículo vendido>, disponível em:Módulo CRM Plus > Parâmetros > Módulo, aba CRM Plus > Central de Agendamentos Avançada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            var nomeCliente = new FatClienteModulo().ObterClienteNome(clienteIdentificado);

            // The chassis-wide call with 'N' runs before the client's row is set to 'S' or
            // inserted, so the parameter client is the last one marked as current.
            fichaProprietarioModulo.AtualizaProprietarioAtual('N', chassi);

            if (fichaProprietarioModulo.ObterProprietarioAtualPeloChassiECliente(chassi, clienteIdentificado).HasValue)
            {
                fichaProprietarioModulo.AtualizaProprietarioAtual('S', chassi, clienteIdentificado);
            }
            else
            {
                // No row exists yet for this chassis and client, so a new one is created with the
                // current time as acquisition date, user type 'P' and the client name read above.
                fichaProprietarioModulo.Insere(new OfiFichaProprietarioModel()
                {
                    Chassi = chassi,
                    Cliente = clienteIdentificado,
                    DtaAquisicao = DateTime.Now,
                    UsuarioVeiculo = 'P',
                    NomeUsuario = nomeCliente,
                    ProprietarioAtual = 'S'
                });
            }
            return "Registro atualizado com sucesso!";
        }
        /// <summary>
        /// Runs no checks of its own and sends a null Motivo as 0; the deletion rules are in
        /// ValidaExcluirAgendamento.
        /// </summary>
        public string ExcluirAgendamento(ExcluirAgendamentoRequest request, IAtendimentoOficinaModulo atendimentoOfiModulo)
        {
            return atendimentoOfiModulo.ExcluirAgendamentoFluxoReceptivoOficina(request.Empresa, request.Revenda, request.Contato, request.Motivo ?? 0, request.Usuario, request.FormaContato);
        }
        /// <summary>
        /// Returns true or throws, and never returns false. The checks run in order: the user must
        /// have permission 96, the attendance must not be in situation "E", and it must have an
        /// appointment date.
        /// </summary>
        public bool ValidaExcluirAgendamento(ExcluirAgendamentoRequest request, IAtendimentoOficinaModulo atendimentoOfiModulo)
        {
            var funcoesGerais = new FuncoesGerais();

            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 96))
            {
                throw new BeltaroException("Usuário não possui permissão", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            var atendimento = this.ObterAtendimento(request.Empresa, request.Revenda, request.Contato);

            if (atendimento.SituacaoAgendamento == "E")
            {
                throw new BeltaroException("Agendamento já excluído.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            if (!atendimento.DtaAgendamento.HasValue)
            {
                throw new BeltaroException("Contato selecionado não possui horário agendado.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
            return true;
        }
        /// <summary>
        /// Fuller hint list: the attendance's solicitations plus contact, client name, OS number
        /// and model. The inner join drops attendances that have no solicitations. The left joins
        /// keep a solicitation even when the contact, client, model or OS is missing, and leave
        /// those columns null. The OS is matched through CC.CONTATO, so NroOs is null when there is
        /// no CAC_CONTATO row, and several OS rows for one contact repeat each solicitation.
        /// </summary>
        public List<ObterListaSolicitacoesRennotiaHintAgendaModel> ObterListaSolicitacoesRennotiaHintAgenda(int empresa, int revenda, long contato)
        {
            var cmd = @"SELECT 
	CC.CONTATO Contato,
	SOL.NRO_SOLICITACAO NroSolicitacao,
	SOL.DES_SOLICITACAO DesSolicitacao,
	FC.NOME Nome,
	OOS.NRO_OS NroOs,
	VM.DES_MODELO DesModelo
FROM
	OFI_ATENDIMENTO ATE
	INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = ATE.EMPRESA 
								and SOL.REVENDA = ATE.REVENDA 
								and SOL.CONTATO = ATE.CONTATO)
	LEFT JOIN CAC_CONTATO CC ON (CC.EMPRESA = ATE.EMPRESA 
						    AND CC.REVENDA = ATE.REVENDA 
						    AND CC.CONTATO = ATE.CONTATO)
	LEFT JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
	LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = ATE.EMPRESA 
						   AND VM.MODELO = ATE.MODELO)
	LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = ATE.EMPRESA 
								   AND OOS.REVENDA = ATE.REVENDA 
								   AND OOS.CONTATO = CC.CONTATO)
WHERE ATE.EMPRESA =  :empresa
	AND ATE.REVENDA =  :revenda
	AND ATE.CONTATO =  :contato
	AND ATE.SITUACAO <> 8";

            return DbContext.ObterLista<ObterListaSolicitacoesRennotiaHintAgendaModel>(cmd, new { empresa, revenda, contato }, null, true);
        }
        /// <summary>
        /// Uses the same filter as the list above, including the exclusion of situation 8, but
        /// returns only the solicitation number and description through implicit joins.
        /// </summary>
        public List<ObterListaSolicitacoesHintAgendaModel> ObterListaSolicitacoesHintAgenda(int empresa, int revenda, long contato)
        {
            var cmd = @"Select SOL.DES_SOLICITACAO DesSolicitacao, SOL.NRO_SOLICITACAO NroSolicitacao 
  from OFI_ATENDIMENTO ATE, OFI_SOLICITACAO SOL
 where ATE.EMPRESA = :empresa
   and ATE.REVENDA = :revenda
   and ATE.CONTATO   = :contato
   and SOL.EMPRESA = ATE.EMPRESA
   and SOL.REVENDA = ATE.REVENDA
   and SOL.CONTATO = ATE.CONTATO
   and ATE.SITUACAO <> 8 ";

            return DbContext.ObterLista<ObterListaSolicitacoesHintAgendaModel>(cmd, new { empresa, revenda, contato }, null, true);
        }

        /// <summary>
        /// Returns the CAC_CONTATO date for a workshop-origin ('O') attendance that is not a
        /// delivery scheduling; a null AGENDAMENTO_ENTREGA counts as 'N'. The request object
        /// supplies :Empresa, :Revenda and :Contato by property name.
        /// </summary>
        private DateTime BuscaDtaContatoOficina(ContatoBaseRequest request)
        {
            var cmd = @"  SELECT  CONTATO.DTA_CONTATO
                                                        FROM    OFI_ATENDIMENTO ATENDE
                                                        INNER   JOIN CAC_CONTATO CONTATO
                                                        ON      CONTATO.EMPRESA = ATENDE.EMPRESA
                                                        AND     CONTATO.REVENDA = ATENDE.REVENDA
                                                        AND     CONTATO.CONTATO = ATENDE.CONTATO
                                                        WHERE   ATENDE.EMPRESA = :Empresa
                                                        AND     ATENDE.REVENDA = :Revenda
                                                        AND     ATENDE.ORIGEM = 'O'
                                                        AND     COALESCE(ATENDE.AGENDAMENTO_ENTREGA, 'N') <> 'S'
                                                        AND     ATENDE.CONTATO = :Contato";
            return DbContext.ObterScalar<DateTime>(cmd, request);
        }

        public string AbreElsaPro(ContatoBaseRequest request, IOfiOrdemServicoModulo ofiOrdemServicoModulo)
        {
            var dtaContato = BuscaDtaContatoOficina(request);
            // A date later than 1 January 1900 is taken as proof that the attendance was saved;
            // any other date falls through to the exception at the end.
            if (dtaContato > Convert.ToDateTime("01/01/1900"))
            {
                // An attendance whose OS number is above zero must open ElsaPro from the OS
                // screen; a null number counts as 0 and lets the call go on.
                if (ofiOrdemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato).GetValueOrDefault(0) > 0)
                {
                    throw new BeltaroException("O atendimento já possui OS gerada. O acesso ao ElsaPro deve ser feito pela manutenção da OS.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                }
                // The contact is passed as text with "X" appended, so contato 4512 becomes
                // "4512X", and is sent together with the contact date.
                return ofiOrdemServicoModulo.AbreElsaProUrlOs(request.Empresa, request.Revenda, request.Contato + "X", dtaContato);
            }
            throw new BeltaroException("É necessário gravar o atendimento primeiro.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
        }
        /// <summary>
        /// Returns true only when all of these hold: the brand matches "HOND", the brand type is
        /// "M", project P758 is active, the workshop parameter UTILIZA_CHECKIN is "S" and
        /// MOB_LICENCA has no identification. Every other path returns false.
        /// </summary>
        public bool UsaCheckInLornerenMotos(int empresa, int revenda, string marca, string tipoMarca, DbTransaction transaction = null)
        {
            var geral = new GerProjetosModulo();
            // If either marca or tipoMarca is empty, both are replaced with the revenda's values,
            // so a given marca is never combined with the revenda's type.
            if (string.IsNullOrEmpty(marca) || string.IsNullOrEmpty(tipoMarca))
            {
                var GerRevenda = new GerRevendaModulo(empresa, revenda);
                marca = GerRevenda.Marca;
                tipoMarca = GerRevenda.TipoMarca;
            }
            if (CNPMarcas.VerificaMarca(marca, "HOND") && tipoMarca == "M")
            {
                if (geral.ProjetoAtivoGerProjetos(new GerProjetosModel() { Descricao = "(HON) P758 - Adequacao Processo Servico Expresso Desktop 2W", Projeto = "P758" }))
                {
                    if (ofiParametroModulo.ObterParametroOficina(empresa, revenda, "UTILIZA_CHECKIN", transaction) == "S")
                    {
                        return !PossuiIdentificacaoMobLicenca();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when the IDENTIFICACAO read from MOB_LICENCA is neither null nor empty; the
        /// query has no filter.
        /// </summary>
        public bool PossuiIdentificacaoMobLicenca(DbTransaction transaction = null)
        {
            var cmd = @"SELECT IDENTIFICACAO 
                                  FROM MOB_LICENCA";

            return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(cmd, null, transaction));
        }
        public bool BotaoElsaProVisivel(int empresa, int revenda)
        {
            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            bool ehMarcaESConcessionaria = CNPMarcas.VerificaMarca(revendaModulo.Marca, "VW") && revendaModulo.TipoMarca == "A";
            // The button shows only for a "VW" brand with type "A" and a non-empty ElsaPro URL.
            // The non-short-circuit & means UrlElsapro is called even when the brand test fails.
            return new VwbParametroModulo().UrlElsapro(empresa, revenda) != string.Empty & ehMarcaESConcessionaria;
        }

        private enum TipoSituacaoAtendimento
        {
            Todos = 0,
            Aberto = 1,
            OrdemServico = 2,
            Encerrado = 3,
            Cancelado = 4,
            FrenteCaixa = 5,
            Orcado = 6
        }

    }
}
