/*
 * Reads and updates rows of the CAC_CONTATO table, each identified by EMPRESA, REVENDA and
 * CONTATO, by running SQL with named bind parameters through the class's DbContext. The readers
 * return the full contact detail, the user who opened it, a lookup by chassis and client, or
 * single columns such as ORIGEM and CONTATO_ORIGEM. The writers change one or a few columns.
 * Several of them can hit either the contact itself or the contacts whose CONTATO_ORIGEM points to
 * it, chosen by a flag. Many public methods take an optional IDbTransaction, so a caller can group
 * several reads and writes on the same contact into one unit of work.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Request;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using MelveLin.Utils;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Loads one contact with nearly every CAC_CONTATO column, looked up by its full key. Pass
        /// the caller's transaction when the row was just changed in that same transaction, so the
        /// read sees those changes.
        /// </summary>
        public CacContatoModel ObterDetalheCacContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
           
                // Each column is aliased to the CacContatoModel property of the same name, which
                // is how the mapper fills the model. A column added here needs a matching
                // property, and a renamed alias leaves its property at its default value.
                string sqlContato = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DTA_CONTATO DtaContato,
						SITUACAO Situacao,
						DES_CONTATO DesContato,
						ATIVO_PASSIVO AtivoPassivo,
						DEPARTAMENTO Departamento,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						USUARIO_ABRIU UsuarioAbriu,
						USUARIO_ENCAMINHADO_ORIGINAL UsuarioEncaminhadoOriginal,
						USUARIO_ENCAMINHADO UsuarioEncaminhado,
						CLIENTE Cliente,
						FORMA_CONTATO FormaContato,
						ORIGEM Origem,
						NRO_OS NroOs,
						ORIGEM_TRAFEGO OrigemTrafego,
						DTA_FECHAMENTO DtaFechamento,
						PESSOA_CONTATO PessoaContato,
						DTA_NOVO_CONTATO DtaNovoContato,
						MELHOR_HORARIO MelhorHorario,
						MELHOR_TELEFONE MelhorTelefone,
						DDD_1 Ddd1,
						TELEFONE_1 Telefone1,
						DDD_2 Ddd2,
						TELEFONE_2 Telefone2,
						DDD_3 Ddd3,
						TELEFONE_3 Telefone3,
						MELHOR_PERIODO MelhorPeriodo,
						FORMA_CONTATO_NOVO FormaContatoNovo,
						RESULTADO Resultado,
						CODIGO_LEAD_NA_RENAULT CodigoLeadNaRenault,
						CODIGO_LEAD_NA_ORIGEM CodigoLeadNaOrigem,
						STATUS_LEADS StatusLeads,
						NUMERO_DN NumeroDn,
						EH_CLIENTE_RENAULT EhClienteRenault,
						DTA_LEADS_ORIGEM DtaLeadsOrigem,
						SITUACAO_CONTEMPLACAO SituacaoContemplacao,
						HORARIO_ATENDIMENTO HorarioAtendimento,
						CONTATO_POSVENDA ContatoPosvenda,
						RESPOSTA Resposta,
						CAMPANHA Campanha,
						RETORNO_CAMPANHA RetornoCampanha,
						REAGENDAMENTO Reagendamento,
						POSVENDA Posvenda,
						MOTIVO_NAOATENDIMENTO_LIGACAO MotivoNaoatendimentoLigacao,
						CONTATO_CLIENTE ContatoCliente,
						FORMA_CADASTRO FormaCadastro,
						CONTATO_SINCRONIZACAO ContatoSincronizacao,
						DTA_VALIDADE_SERVICO DtaValidadeServico,
						CONTATO_ORIGEM ContatoOrigem,
						CHASSI Chassi,
						NUMERO_COO_CUPOM NumeroCooCupom,
						DTA_ORIGINAL DtaOriginal,
						PROSPECTADO Prospectado,
						NAO_AGENDADA NaoAgendada,
						AXOR Axor,
						TIPO_FROTA TipoFrota,
						PENDENCIAS_BRIRAZO PendenciasBrirazo,
						BOLSAO Bolsao,
						TIPO_SISTEMATICA TipoSistematica,
						MOTIVO_CONTATO MotivoContato,
						DTA_TEST_DRIVE_AGE DtaTestDriveAge,
						DTA_TEST_DRIVE_REA DtaTestDriveRea,
						OBS_TEST_DRIVE ObsTestDrive,
						DTA_NEGOCIACAO DtaNegociacao,
						OBS_NEGOCIACAO ObsNegociacao,
						DTA_ENTREGA_AGEN DtaEntregaAgen,
						DTA_ENTREGA_REAL DtaEntregaReal,
						ENTREGA_DOCUMENTOS EntregaDocumentos,
						ENTREGA_TECNICA EntregaTecnica,
						OBS_ENTREGA ObsEntrega,
						CONTATO_AGENDA_ENTREGA ContatoAgendaEntrega,
						CONTATO_FORD ContatoFord,
						MOTIVO_VENDA MotivoVenda,
						ENVIADO_AGE_H3S EnviadoAgeH3s,
						ENVIADO_VEIC_H3S EnviadoVeicH3s,
						ENVIADO_OFI_H3S EnviadoOfiH3s,
						ENVIADO_PEC_H3S EnviadoPecH3s,
						ENVIADO_PRO_H3S EnviadoProH3s,
						ENVIADO_PED_H3S EnviadoPedH3s,
						ENVIADO_DMS_H3S EnviadoDmsH3s,
						ENVIADO_TES_H3S EnviadoTesH3s,
						TIPO_ATENDIMENTO TipoAtendimento,
						TITULO Titulo,
						DUPLICATA Duplicata,
						TIPO_DUPLICATA TipoDuplicata,
						ATIVIDADE_FORD AtividadeFord,
						SMS Sms,
						PAIS_CELULAR_SMS PaisCelularSms,
						DDD_CELULAR_SMS DddCelularSms,
						CELULAR_SMS CelularSms,
						DTA_ENVIO_SMS DtaEnvioSms,
						STATUS_SMS StatusSms,
						TIPO_SMS TipoSms,
						AGENDA_PESQUISA AgendaPesquisa,
						RESGATE Resgate,
						USUARIO_RESGATE UsuarioResgate,
						STATUS_CONTATO StatusContato,
						STATUS_AGENDA StatusAgenda,
						ULTIMA_TENTATIVA UltimaTentativa,
						TIPO_TRAFEGO TipoTrafego,
						CANAL_ACESSO CanalAcesso,
						DTA_AGENDAMENTO_LOJA DtaAgendamentoLoja,
						DTA_BLOQUEIO_CONTATO DtaBloqueioContato,
						USU_BLOQUEIO_CONTATO UsuBloqueioContato,
						ANO_AGENDAMENTO AnoAgendamento,
						MES_AGENDAMENTO MesAgendamento,
						CORREIO_ENVIADO CorreioEnviado,
						PRE_VENDA PreVenda,
						LEMBRAR Lembrar,
						CONTATO_ORIGEM_SMS ContatoOrigemSms,
						PERIODO_TROCA PeriodoTroca,
						OS_CONTINUACAO OsContinuacao,
						CONTATO_ORIGEM_POSVENDA ContatoOrigemPosvenda,
						PRE_VENDA_LINXPOS PreVendaLinxpos,
						SEXO Sexo,
						NOVO_USADO NovoUsado,
						CPF_NFG CpfNfg,
						SUBTIPO_TRAFEGO SubtipoTrafego,
						TIPO_REVISAO_SERVICO TipoRevisaoServico,
						NOTA_QUESTIONARIO NotaQuestionario,
						MOTIVO_VENDA_TIPO_CLIENTE MotivoVendaTipoCliente,
						CLIENTE_INDICOU_VENDEDOR ClienteIndicouVendedor,
						NRO_TENTATIVAS NroTentativas,
						RESGATE_PENDENTE ResgatePendente,
						ORIGEM_INTEGRACAO OrigemIntegracao,
						LEAD_ID_ICARROS LeadIdIcarros,
						FINAN_ID_ICARROS FinanIdIcarros,
						PROXIMO_CONTATO_PERSEGUIDORA ProximoContatoPerseguidora,
						ATENCAO_VENDEDOR AtencaoVendedor,
						DTA_VISITA_AGENDADA_PERSEG DtaVisitaAgendadaPerseg,
						EMPRESA_ORIGEM_TRANS EmpresaOrigemTrans,
						REVENDA_ORIGEM_TRANS RevendaOrigemTrans,
						CONTATO_ORIGEM_TRANS ContatoOrigemTrans,
						WEB_ATENDIMENTO WebAtendimento,
						REFERE_OUTRA_NF RefereOutraNf,
						CONTATO_CANCEL_INDEVIDA ContatoCancelIndevida,
						PLACA Placa,
						EMAIL Email,
						FATOPERACAO_ORIGINAL_PT FatoperacaoOriginalPt,
						CREDITO_PRE_ANALISADO_LANRERIA CreditoPreAnalisadoLanreria,
						STATUS_ITAUCARD_LANRERIA StatusItaucardLanreria,
						OBSERVACAO_CLIENTE_LANRERIA ObservacaoClienteLanreria,
						INFO_OFERTA_LANRERIA InfoOfertaLanreria,
						CANAL_LINXIO CanalLinxio,
						ID_PAYHUB_PAGTO IdPayhubPagto,
						ORDER_ID_AUTO_BUSCA OrderIdAutoBusca,
						STATUS_AUTO_BUSCA StatusAutoBusca,
						DTA_STATUS_AUTO_BUSCA DtaStatusAutoBusca,
						ENDERECO_AUTO_BUSCA EnderecoAutoBusca,
						PERIODO_PRE_AGENDADA PeriodoPreAgendada,
						CLIENTE_MARCA ClienteMarca,
						REALIZOU_TEST_DRIVE RealizouTestDrive,
						LOCAL_TEST_DRIVE LocalTestDrive,
						POSSUI_FINANCIAMENTO PossuiFinanciamento,
						VAL_PARCELA_FINANCIAMENTO ValParcelaFinanciamento,
						FINANCIAMENTO_PRE_APROVADO FinanciamentoPreAprovado,
						POSSUI_CONSORCIO PossuiConsorcio,
						DATA_PRE_AGENDADA_LEAD DataPreAgendadaLead,
						ID_VENDA_ECOMMERCE_LANRERIA IdVendaEcommerceLanreria,
						CLIENTE_RESPONDEU ClienteRespondeu,
						ENVIADO_FL001 EnviadoFl001,
						ENVIADO_FL002 EnviadoFl002,
						ENVIADO_FL003 EnviadoFl003,
						ENVIADO_FL004 EnviadoFl004,
						ENVIADO_FL005 EnviadoFl005,
						ENVIADO_FL006 EnviadoFl006,
						ENVIADO_FL008 EnviadoFl008,
						ENVIADO_FL009 EnviadoFl009,
						ENVIADO_FL010 EnviadoFl010,
						CONTATO_REPARO_PEND ContatoReparoPend,
						NRO_SOLICITACAO_REPARO_PEND NroSolicitacaoReparoPend,
						ALERTA_REPARO_PEND AlertaReparoPend,
						ACORDO_CSS_POSVENDA AcordoCssPosvenda,
						ACORDO_CSS_VENDA AcordoCssVenda,
						ACEITA_ACAO_MARKETING AceitaAcaoMarketing,
						ACEITA_PESQUISA_SATISFACAO AceitaPesquisaSatisfacao,
						ACEITA_PESQUISA_MARCA AceitaPesquisaMarca,
						FORMA_CONTATO_PSA FormaContatoPsa,
						EMPRESA_REPARO_PEND EmpresaReparoPend,
						REVENDA_REPARO_PEND RevendaReparoPend,
						SCORE Score,
						AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId,
						AGENDA_ONLINE_SITUACAO AgendaOnlineSituacao,
						ENVIADO_NF001 EnviadoNf001,
						ENVIADO_NF002 EnviadoNf002,
						ID_DDT IdDdt,
						NIS_FORMA_CONTATO NisFormaContato,
						TIPO_TRANSACAO TipoTransacao,
						DTA_CONTATO_LIMITE DtaContatoLimite,
						CAMPANHA_RECALL CampanhaRecall,
						CD_PEDIDO_RIM CdPedidoRim,
						ID_LOCAL_OPERACAO_CWS IdLocalOperacaoCws,
						ID_CLIENTE_CWS IdClienteCws
					FROM CAC_CONTATO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";
                var retornoDetalhe = DbContext.Obter<CacContatoModel>(sqlContato,
                    new { empresa = empresa, revenda = revenda, contato = contato}, transaction: transaction);

                return retornoDetalhe;
            
        }

        /// <summary>
        /// Returns the name and code of the user recorded in USUARIO_ABRIU for the given contact.
        /// </summary>
        public UsuarioContatoModel RetornaUsuarioContato(int empresa, int revenda, long contato)
        {
            // This is an inner join on USU.USUARIO = CAC.USUARIO_ABRIU. A contact whose opening
            // user has no GER_USUARIO row therefore yields no row at all, not a row with an empty
            // name.
            string sqlSelect = @"SELECT USU.NOME Nome,                          
                          USU.USUARIO Usuario                
                     FROM CAC_CONTATO CAC, GER_USUARIO USU   
                    WHERE CAC.EMPRESA = :empresa
                      AND CAC.REVENDA = :revenda
                      AND CAC.CONTATO = :contato
                      AND USU.USUARIO = CAC.USUARIO_ABRIU ";

            return DbContext.Obter<UsuarioContatoModel>(sqlSelect, new { empresa = empresa, revenda = revenda, contato = contato });
        }

        /// <summary>
        /// Finds a contact key (empresa, revenda, contato) by chassis, client, origin and
        /// situation. All four filters must match. The origin and situation are passed as single
        /// characters.
        /// </summary>
        public ClientePossuiContatoModel ObterContatoCliente(string chassi, int cliente, char origem, char situacao)
        {
            // Only the three key columns are selected. The result can then be fed to
            // ObterDetalheCacContato when the full record is needed.
            string sqlSelect = @"Select EMPRESA Empresa, REVENDA Revenda, CONTATO Contato
                         from   CAC_CONTATO 
                         where  CHASSI   = :chassi
                           and  CLIENTE  = :cliente
                           and  ORIGEM   = :origem
                           and  SITUACAO = :situacao ";
            var clienteContato = DbContext.Obter<ClientePossuiContatoModel>(sqlSelect, new { chassi = chassi, cliente = cliente, origem = origem, situacao = situacao });

            return clienteContato;

        }
        
        /// <summary>
        /// Overwrites the contact's CHASSI with the value given. The key filter limits the change
        /// to at most one row.
        /// </summary>
        public void AtualizaChassiContato(int empresa, int revenda, long contato, string chassi, IDbTransaction transaction = null)
        {
            string oracleCommand = @"UPDATE CAC_CONTATO SET CHASSI = :chassi
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and CONTATO = :contato";

            DbContext.Execute(oracleCommand,
                new { chassi = chassi, empresa = empresa, revenda = revenda, contato = contato}, transaction);
        }
        
        /// <summary>
        /// Lists the contacts tied to a service order number within one empresa and revenda. Only
        /// DtaContato, Situacao and DesContato are filled; every other property of the returned
        /// models keeps its default.
        /// </summary>
        public IEnumerable<CacContatoModel> ListarContatoPorNroOs(int empresa, int revenda, int nroOs)
        {
            string sqlSelect = @"SELECT DTA_CONTATO DtaContato, 
                                 SITUACAO Situacao, 
                                 DES_CONTATO DesContato
                            FROM CAC_CONTATO 
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND NRO_OS = :nroOs";

            var retorno = DbContext.ObterLista<CacContatoModel>(sqlSelect, new { empresa = empresa, revenda = revenda, nroOs = nroOs});

            return retorno;
        }

        /// <summary>
        /// Returns the contact's ORIGEM code as a nullable char read as a scalar.
        /// </summary>
        public char? RetornaOrigemContato(int empresa, int revenda, long contato)
        {
            string sqlSelect = @"SELECT ORIGEM
                            FROM CAC_CONTATO
                        where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato";

            return DbContext.ExecuteScalar<char?>(sqlSelect, new { empresa = empresa, revenda = revenda, contato = contato });
        }

        /// <summary>
        /// Finds the client of the contact linked to a service order. OFI_ORDEM_SERVICO.CONTATO is
        /// joined to CAC_CONTATO.CONTATO, and the EMPRESA and REVENDA of both tables must be equal
        /// too.
        /// </summary>
        public int? ProcuraClienteOrdemServico(int empresa, int revenda, int nroOs)
        {
            // Matching on CONTATO alone could pair an order with a contact of another store. The
            // two extra equalities keep the order and the contact inside the same empresa and
            // revenda passed in.
            string sqlSelect = @" select CC.CLIENTE from CAC_CONTATO CC, OFI_ORDEM_SERVICO OOS
                    where OOS.NRO_OS  = :nroOs  and OOS.CONTATO = CC.CONTATO
                      and CC.EMPRESA = :empresa
                      and CC.REVENDA = :revenda
                      and CC.REVENDA = OOS.REVENDA 
                      and CC.EMPRESA = OOS.EMPRESA ";

            return DbContext.ObterScalar<int?>(sqlSelect, new { empresa = empresa, revenda = revenda, nroOs = nroOs });
        }

        /// <summary>
        /// Builds a dotted key from the pending-repair empresa, revenda and contact. A null part
        /// becomes an empty piece: (1, 2, 55) gives "1.2.55", (1, null, 55) gives "1..55", and all
        /// nulls give "..".
        /// </summary>
        private string RetornaCampoReparoPendente(int? empresaReparoPendente = null, int? revendaReparoPendente = null, long? contatoReparoPendente = null)
        {
            string empresa = empresaReparoPendente != null ? empresaReparoPendente.ToString() : "";
            string revenda = revendaReparoPendente != null ? revendaReparoPendente.ToString() : "";
            string contato = contatoReparoPendente != null ? contatoReparoPendente.ToString() : "";

            return $"{empresa}.{revenda}.{contato}";
        }

        /// <summary>
        /// Resolves a client code to its name for display. A null, zero or negative code returns an
        /// empty string without querying.
        /// </summary>
        private string RetornaNomeClienteContatosInteresses(int? cliente)
        {
            string clienteRetorno = string.Empty;

            if (cliente != null && cliente > 0)
            {
                // A new FatClienteModulo is created on each call to look up the name.
                clienteRetorno = new FatClienteModulo().ObterClienteNome(cliente.Value);
                // A positive code with no name found is shown as the placeholder text instead of a
                // blank. Client 0 gives "", while an unknown client 999 gives "< NAO ENCONTRADO
                // >".
                if (string.IsNullOrEmpty(clienteRetorno))
                {
                    clienteRetorno = "< NAO ENCONTRADO >";
                }
            }

            return clienteRetorno;
        }

        /// <summary>
        /// Sets SITUACAO, DTA_FECHAMENTO and RESULTADO from the request. The request itself is the
        /// parameter object, so its property names must match the bind names Situacao,
        /// DtaFechamento, Resultado, Empresa, Revenda and Contato.
        /// </summary>
        public void AtualizaCacContatoSituacaoFechamentoResultado(AtualizaSituacaoFechamentoResultadoRequest request, bool usaContatoOrigem, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE CAC_CONTATO set SITUACAO = :Situacao,
                                                DTA_FECHAMENTO = :DtaFechamento,
                                                RESULTADO = :Resultado
                                          where EMPRESA = :Empresa
                                            and REVENDA = :Revenda ";
            // With usaContatoOrigem, the update hits the derived contacts whose CONTATO_ORIGEM is
            // request.Contato and whose description contains the no-show text. That can be zero or
            // several rows, and the contact named in the request is not touched. The leading space
            // in each appended piece keeps the concatenated SQL valid.
            if (usaContatoOrigem)
            {
                sqlUpdate += @" and CONTATO_ORIGEM = :Contato
                           and DES_CONTATO like '%não comparecimento na oficina%'";
            }
            else
            {
                // Without the flag, only the contact whose own key is request.Contato is updated.
                sqlUpdate += @" and CONTATO = :Contato";
            }

            DbContext.Execute(sqlUpdate, request, transaction);

        }

        /// <summary>
        /// Returns the CONTATO_ORIGEM of one contact, which links it to the contact it was derived
        /// from. Pass the caller's transaction to read a link written earlier in that transaction.
        /// </summary>
        public long? RetornaContatoOrigem(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sqlSelect = @"SELECT CONTATO_ORIGEM
                                                     from CAC_CONTATO
                                                    where EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and CONTATO = :contato";

            return DbContext.ObterScalar<long?>(sqlSelect,
                new { empresa = empresa, revenda = revenda, contato = contato }, transaction);

        }

        /// <summary>
        /// Links a contact to a copy by writing contatoCopia into its CONTATO_ORIGEM, and sets
        /// OS_CONTINUACAO to 'N' in the same statement.
        /// </summary>
        public void AtualizaOsContinuacaoContatoOrigem(int empresa, int revenda, long contato, long contatoCopia, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE CAC_CONTATO
                                    set OS_CONTINUACAO = 'N',
                                        CONTATO_ORIGEM = :contatoCopia
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                contatoCopia = contatoCopia
            }, transaction);
        }

        
        /// <summary>
        /// Closes contacts by setting SITUACAO to 'F', with DTA_FECHAMENTO taken from dtaPrevista,
        /// which may be null.
        /// </summary>
        public void AtualizaSituacaoEAdicionais(int empresa, int revenda, long contato, DateTime? dtaPrevista, string enderecoBusca, bool usaContatoOrigem = false, IDbTransaction transaction = null)
        {
            var sqlUpdate = @"UPDATE CAC_CONTATO set SITUACAO = 'F',
                                                        DTA_FECHAMENTO = :dtaPrevista ";

            // ENDERECO_AUTO_BUSCA is added to the SET list only when an address is given. A null
            // or empty address therefore leaves the stored address as it was instead of blanking
            // it.
            if (!string.IsNullOrEmpty(enderecoBusca))
            {
                sqlUpdate += @" , ENDERECO_AUTO_BUSCA = :enderecoBusca ";
            }

            // The WHERE clause is appended after the optional SET item because the SQL text is
            // built in order. Moving it earlier would place the address assignment after WHERE.
            sqlUpdate += @"  where EMPRESA = :empresa
                          and REVENDA = :revenda";

            // As in AtualizaCacContatoSituacaoFechamentoResultado, the flag switches the target
            // from the contact itself to every contact whose CONTATO_ORIGEM equals it.
            if (usaContatoOrigem)
            {
                sqlUpdate += " and CONTATO_ORIGEM = :contato";
            }
            else
            {
                sqlUpdate += " and CONTATO = :contato";
            }

            // enderecoBusca is always supplied as a parameter, even when the SQL above does not
            // reference it.
            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                dtaPrevista = dtaPrevista,
                enderecoBusca = enderecoBusca
            }, transaction);

        }

        /// <summary>
        /// Sets the given situation on every contact derived from the contact passed in, meaning
        /// every row with CONTATO_ORIGEM equal to it. The contact's own row is changed only if its
        /// CONTATO_ORIGEM equals its own number.
        /// </summary>
        public void AtualizaSituacaoContatoOrigem(int empresa, int revenda, long contato, string situacao, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE CAC_CONTATO set SITUACAO = :situacao
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO_ORIGEM = :contato";

            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                situacao = situacao
            }, transaction);
        }

        /// <summary>
        /// Stores the service order number on one contact.
        /// </summary>
        public void AtualizaNroOsContato(int empresa, int revenda, long contato, int nroOs, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"UPDATE CAC_CONTATO set NRO_OS = :nroOs
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                nroOs = nroOs
            }, transaction);
        }

        /// <summary>
        /// Moves the contact to another client (CAC_CONTATO.CLIENTE), as when the customer of a
        /// visit or counter sale is replaced.
        /// </summary>
        public void AtualizaClienteContato(int empresa, int revenda, long contato, int cliente, IDbTransaction transaction = null)
        {
            // The key filter restricts the move to the single contact, and CLIENTE is replaced
            // with no check on the previous value.
            string sqlUpdate = @"UPDATE CAC_CONTATO set CLIENTE = :cliente
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                cliente = cliente
            }, transaction);
        }

        /// <summary>
        /// Counts the contacts of a client, with the given origin and SMS type, that were created
        /// from the given contact through CONTATO_ORIGEM_SMS. For example, a result of 0 means no
        /// SMS contact of that type exists for it yet.
        /// </summary>
        public int? RetornaQuantidadeContato(int empresa, int revenda, long contato, int cliente, string origem, string tipoSms, IDbTransaction transaction = null)
        {
            // count(*) always returns exactly one row, so the scalar holds a number (possibly 0)
            // rather than an empty result.
            string sqlSelect = @"select count(*) QTDE
                                                   from CAC_CONTATO
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CLIENTE = :cliente
                                                    and ORIGEM = :origem
                                                    and TIPO_SMS = :tipoSms
                                                    and CONTATO_ORIGEM_SMS = :contato";

            return DbContext.ObterScalar<int?>(sqlSelect, new
            {
                empresa = empresa,
                revenda = revenda,
                cliente = cliente,
                origem = origem,
                tipoSms = tipoSms,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Closes or reopens the origin contact of a scheduling request, then records a follow-up
        /// action for it. The origin contact is read first, in the same transaction, because the
        /// update and the follow-up both target it and not request.Contato.
        /// </summary>
        public void AtualizaContatoRevisao(SalvarAgendamentoConsultorContato request, int usuario, string opcao, DateTime dataHoraAgenda, IDbTransaction transaction = null)
        {
            string sqlSelect = @"SELECT CONTATO_ORIGEM from CAC_CONTATO
                                                                where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            // The CONTATO_ORIGEM of the request's contact is read as a plain long.
            long contatoOrigem = DbContext.ObterScalar<long>(sqlSelect, new { empresa = request.Empresa, revenda = request.Revenda, contato = request.Contato }, transaction);

            // The defaults describe closing: situation 'F', result 'R' and the current time as the
            // closing date.
            char situacao = 'F';
            char? resultado = 'R';
            DateTime? dtaFechamento = DateTime.Now;

            // A contact with no origin (0) ends the method here. Nothing is updated and no
            // follow-up is recorded.
            if (contatoOrigem == 0) { return; }

            // The comparison with "F" is exact and case-sensitive. Any other value, including "f"
            // or null, takes the reopen path: situation 'A' with a null result and a null closing
            // date.
            if (opcao != "F")
            {
                situacao = 'A';
                resultado = null;
                dtaFechamento = null;
            }

            // The update always targets the origin contact found above and writes all three
            // columns together, so reopening also clears RESULTADO and DTA_FECHAMENTO.
            string sqlUpdate = @"UPDATE CAC_CONTATO set SITUACAO = :situacao,
                                                        RESULTADO = :resultado,
                                                        DTA_FECHAMENTO = :dtaFechamento
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contatoOrigem";
           
            DbContext.Execute(sqlUpdate, new
            {
                situacao = situacao,
                resultado = resultado,
                dtaFechamento = dtaFechamento,
                empresa = request.Empresa,
                revenda = request.Revenda,
                contatoOrigem = contatoOrigem
            }, transaction);

            // The follow-up mirrors the choice above. The 'F' path records the scheduled workshop
            // date in its text, formatted by DateTime's default ToString under the current
            // culture. The other path records the no-show text. DateTime.Now is read again here,
            // so its time can differ slightly from the closing date written above.
            if (opcao == "F")
            {
               cacProvidenciaModulo.IncluiProvidenciaFechamentoVenda(request.Empresa, request.Revenda, contatoOrigem, usuario, request.FormaContato,
                                                                               'F', 'R', 'P', $"AGENDADO SERVIÇO NA OFICINA: {dataHoraAgenda}", DateTime.Now);
            }
            else
            {
                cacProvidenciaModulo.IncluiProvidenciaFechamentoVenda(request.Empresa, request.Revenda, contatoOrigem, usuario, request.FormaContato,
                                                                                'C', 'N', 'P', "CLIENTE NÃO COMPARECEU", DateTime.Now);
            }

        }

        /// <summary>
        /// Writes SITUACAO, NRO_OS and DTA_FECHAMENTO in one statement. All three are always set,
        /// so a caller that wants to keep the current order number or date must pass the current
        /// value, and a null replaces the stored value.
        /// </summary>
        public void AtualizaContatoFechamento(int empresa, int revenda, long contato, char novaSituacao, int? novaNroOs,
            DateTime? novaDtaFechamento, IDbTransaction transaction = null)
        {
            string sqlUpdate = @" UPDATE CAC_CONTATO set SITUACAO = :novaSituacao,
                                                        NRO_OS = :novaNroOs,
                                                        DTA_FECHAMENTO = :novaDtaFechamento
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contato ";

            DbContext.Execute(sqlUpdate, new 
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                novaSituacao = novaSituacao,
                novaNroOs = novaNroOs,
                novaDtaFechamento = novaDtaFechamento

            }, transaction);
             
        }

        /// <summary>
        /// Stores the sale reason code on one contact, identified by its full key.
        /// </summary>
        public void AtualizaMotivoVendaContato(int empresa, int revenda, long contato, int motivoVenda, IDbTransaction transaction = null)
        {
            string sqlUpdate = @" UPDATE CAC_CONTATO set MOTIVO_VENDA = :motivoVenda
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contato ";

            DbContext.Execute(sqlUpdate, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                motivoVenda = motivoVenda
            }, transaction);
        }
    }
}
