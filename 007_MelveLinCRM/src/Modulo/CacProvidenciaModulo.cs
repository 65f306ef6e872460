using MelveLin.CRM.Modulos;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.SMS;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.CRM.Modulo
{
    public partial class CacProvidenciaModulo : BaseModulo, ICacProvidenciaModulo
    {
        /// <summary>
        /// Connection object created per instance. RealizaCriacao begins, commits and rolls back on
        /// it. The literal-SQL branches of the creation steps write through it whenever
        /// dbTransaction is null, so those writes share one transaction per RealizaCriacao call.
        /// </summary>
        private readonly Conexao con;
        /// <summary>
        /// Caller-owned transaction. When it is non-null, the creation steps switch to
        /// parameterised DbContext statements on it, and RealizaCriacao neither commits nor rolls
        /// back, leaving that to the owner. The third constructor sets it, and so do the
        /// RetornaUltimaProvidenciaContato overload that takes a transaction and
        /// NovaProvidenciaVendaDireta. After either of those calls, every later method on the same
        /// instance runs against that transaction, or against none if null was passed.
        /// </summary>
        private IDbTransaction dbTransaction;
        /// <summary>
        /// Activity code written as COD_ATIVIDADE on providências and as Atividade on CAC_ATIVIDADE
        /// rows by the fact, commitment and transfer flows. TransferirFicha also compares pending
        /// activities against it before deciding whether to cancel them.
        /// </summary>
        private const string ATIVIDADE = "ACO";

        /// <summary>
        /// Composite-format version of the main-contact lookup. String.Format replaces {0}, {1} and
        /// {2} with the company, branch and contact values, and TransferirFicha runs the result
        /// through the Conexao singleton. The joins walk from the activity to its ficha, take the
        /// ficha's CONTATO_PRINCIPAL and read that contact's FORMA_CONTATO. DISTINCT removes
        /// repeats coming from several activities, and the caller reads only the first row.
        /// </summary>
        public const string SQL_OBTER_FORMACONTATO_CONTATOPRINCIPAL =
                                          @"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {0}
                                                                           and CA.REVENDA = {1}
                                                                           and CA.CONTATO = {2}";
        /// <summary>
        /// Same lookup with named parameters. Callers pass their whole request object, so it must
        /// expose properties named Empresa, Revenda and Contato, and the result is read as a single
        /// scalar value.
        /// </summary>
        public const string SQL_DAPPER_OBTER_FORMACONTATO_CONTATOPRINCIPAL =
                                          @"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = :Empresa
                                                                           and CA.REVENDA = :Revenda
                                                                           and CA.CONTATO = :Contato ";
        /// <summary>
        /// Full column list of CAC_PROVIDENCIA, with each column aliased to its PascalCase property
        /// name so a name-based mapper can fill a model. It carries no WHERE clause.
        /// ObterRegistroProvidenciaPorContato repeats the same list with a contact filter.
        /// </summary>
        private const string SELECT_STRING = @" SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						PROVIDENCIA Providencia,
						USUARIO Usuario,
						FORMA_CONTATO FormaContato,
						TIPO_PROVIDENCIA TipoProvidencia,
						SUB_TIPO_PROVIDENCIA SubTipoProvidencia,
						DTA_PROVIDENCIA DtaProvidencia,
						DES_PROVIDENCIA DesProvidencia,
						ATIVO_PASSIVO AtivoPassivo,
						USUARIO_ENCAMINHADO UsuarioEncaminhado,
						DTA_NOVO_CONTATO DtaNovoContato,
						MELHOR_HORARIO MelhorHorario,
						FORMA_CONTATO_NOVO FormaContatoNovo,
						MELHOR_PERIODO MelhorPeriodo,
						MARCA Marca,
						MOTIVO Motivo,
						CONCESSIONARIA Concessionaria,
						VEICULO Veiculo,
						VENDEDOR Vendedor,
						TIPO_ATENDIMENTO TipoAtendimento,
						RECLAMACAO Reclamacao,
						TIPO_MENSAGEM_ENVIADA TipoMensagemEnviada,
						VLR_NEGOCIADO VlrNegociado,
						LOCAL_ENTREGA LocalEntrega,
						RESPONSAVEL_ENTREGA ResponsavelEntrega,
						RESPONSAVEL_MANUTENCAO ResponsavelManutencao,
						RESPONSAVEL_PESQUISA ResponsavelPesquisa,
						VLR_VENDA_PERDIDA VlrVendaPerdida,
						CONCORRENTE Concorrente,
						DES_CONDICAO_PAGAMENTO DesCondicaoPagamento,
						CLIENTE Cliente,
						CONTATO_CLIENTE ContatoCliente,
						OV_CONCESSIONARIO OvConcessionario,
						OV_NOVO_PRODUTO OvNovoProduto,
						OV_ENTENDER OvEntender,
						OV_DESPERTAR OvDespertar,
						OV_ATUALIZAR OvAtualizar,
						OV_CONVIDAR OvConvidar,
						OV_OUTROS OvOutros,
						PREPARACAO_VISITA PreparacaoVisita,
						CONFIRMACAO Confirmacao,
						RESULTADO_OK ResultadoOk,
						PREPARACAO_OK PreparacaoOk,
						FICHA_ATUALIZADA FichaAtualizada,
						FROTA_ATUALIZADA FrotaAtualizada,
						TIPO_FROTA TipoFrota,
						PARTICIPA_NEGOCIACAO ParticipaNegociacao,
						NEGOCIACAO Negociacao,
						OFERTADO Ofertado,
						OFERTADO_OUTROS OfertadoOutros,
						JUSTIFICATIVA Justificativa,
						PLANO_ACAO PlanoAcao,
						QTD_CONCORRENTE QtdConcorrente,
						PRAZO_PAGTO_CONCORRENTE PrazoPagtoConcorrente,
						DTA_COMPRA_CONCORRENTE DtaCompraConcorrente,
						TAXA_CONCORRENTE TaxaConcorrente,
						ICMS_CONCORRENTE IcmsConcorrente,
						FATURAMENTO_CONCORRENTE FaturamentoConcorrente,
						SEGUIMENTO_CONCORRENTE SeguimentoConcorrente,
						PROVIDENCIA_ENCERRADA ProvidenciaEncerrada,
						DTA_FECHAMENTO DtaFechamento,
						DTA_ORIGINAL DtaOriginal,
						DES_CONDICAO_PROPOSTA DesCondicaoProposta,
						DTA_VENDA_PERDIDA DtaVendaPerdida,
						MOTIVO2 Motivo2,
						MOTIVO3 Motivo3,
						WALK_AROUND WalkAround,
						CUSTO_BENEFICIO CustoBeneficio,
						DEMONSTRACAO Demonstracao,
						RELACIONAMENTO_CLIENTE RelacionamentoCliente,
						EXPERIENCIA_CLIENTE ExperienciaCliente,
						VENDA_PERDIDA_CONFIRMADA VendaPerdidaConfirmada,
						OV_FOLLOW_UP OvFollowUp,
						OV_SATISFACAO OvSatisfacao,
						OV_SOLUCAO_PROB OvSolucaoProb,
						OV_ACOMPANHAMENTO OvAcompanhamento,
						OV_PROSPECCAO_PECAS OvProspeccaoPecas,
						OV_AVAL_CONTRATO OvAvalContrato,
						OV_MANUTENCAO_PREV OvManutencaoPrev,
						OV_APRESENTAR_SERVICO OvApresentarServico,
						OV_LANCAMENTO_PRODUTO OvLancamentoProduto,
						TIPO_TRANSACAO TipoTransacao,
						QTD_PARCELA_CONSORCIO QtdParcelaConsorcio,
						MOTIVO_ESCOLHA_CONSORCIO MotivoEscolhaConsorcio,
						PLANO_CONSORCIO PlanoConsorcio,
						TAXA_ADM_CONSORCIO TaxaAdmConsorcio,
						TIPO_QUOTA_CONSORCIO TipoQuotaConsorcio,
						EXPECTATICA_CONSORCIO ExpectaticaConsorcio,
						RECEPTIVIDADE Receptividade,
						POSSIBILIDADE_FECHAR PossibilidadeFechar,
						DTA_VISITA_REALIZADA DtaVisitaRealizada,
						NRO_REAGENDAMENTO NroReagendamento,
						OV_CONSORCIO OvConsorcio,
						OV_NEGOCIACAO_FECHAMENTO OvNegociacaoFechamento,
						OV_APRESENTAR_PROPOSTA OvApresentarProposta,
						OV_ASSUNTOS_PENDENTES OvAssuntosPendentes,
						OV_AVALIAR_POTENCIAL OvAvaliarPotencial,
						OV_BANCO OvBanco,
						OV_PROSPECCAO OvProspeccao,
						NRO_ANTECIPACAO NroAntecipacao,
						STATUS_CONTATO StatusContato,
						TENTATIVA_VALIDA TentativaValida,
						VISITA_MANUAL VisitaManual,
						TIPO_TRAFEGO TipoTrafego,
						SMS Sms,
						PAIS_CELULAR_SMS PaisCelularSms,
						DDD_CELULAR_SMS DddCelularSms,
						CELULAR_SMS CelularSms,
						DTA_ENVIO_SMS DtaEnvioSms,
						STATUS_SMS StatusSms,
						TIPO_SMS TipoSms,
						AGENDA_TIPO_PROV AgendaTipoProv,
						DES_ACAO_CORRETIVA DesAcaoCorretiva,
						DES_JUSTIFICATIVA_ACAO DesJustificativaAcao,
						PRAZO_ACAO_CORRETIVA PrazoAcaoCorretiva,
						RESPONSAVEL_ACAO ResponsavelAcao,
						SEXO Sexo,
						PART_VENDA PartVenda,
						MOTIVO_NAO_VENDA MotivoNaoVenda,
						COD_ATIVIDADE CodAtividade,
						RESGATE_SVT ResgateSvt,
						DES_MOTIVO_SVT_OUTROS DesMotivoSvtOutros
					FROM CAC_PROVIDENCIA";

        /// <summary>
        /// Passes no DbContext to the base and starts dbTransaction as null. A providência created
        /// through this instance therefore runs in a transaction that RealizaCriacao opens and
        /// commits on con. The flows below create their providências through new instances built
        /// this way.
        /// </summary>
        public CacProvidenciaModulo()
            : base()
        {
            con = new Conexao();
            dbTransaction = null;
        }

        /// <summary>
        /// Same as the parameterless form but with an injected DbContext. dbTransaction still
        /// starts null, so creation still manages its own transaction on con.
        /// </summary>
        public CacProvidenciaModulo(IMelveLinDbContext _dbContext)
                    : base(_dbContext)
        {
            con = new Conexao();
            dbTransaction = null;
        }

        /// <summary>
        /// Joins an outer transaction: creation steps bind to _transacao through DbContext, and
        /// nothing is committed or rolled back here. The caller must finish the transaction after
        /// its last call.
        /// </summary>
        public CacProvidenciaModulo(IMelveLinDbContext _dbContext, IDbTransaction _transacao)
                    : base(_dbContext)
        {
            con = new Conexao();
            dbTransaction = _transacao;
        }

        /// <summary>
        /// Records a contact that already happened. It resolves the contact form if missing and
        /// maps the numeric result to a status letter. It then creates an ACO providência through a
        /// separate module instance and posts a realised CAC_ATIVIDADE row that points at the new
        /// providência number.
        /// </summary>
        public void GravarFatoOcorrido(GravarFatoOcorridoModel pFiltro)
        {
            try
            {
                // A zero or negative form means unknown, so the main contact's form is looked up
                // with pFiltro itself as the parameter object. The result overwrites
                // pFiltro.FormaContato, so the caller sees the changed value afterwards.
                if (pFiltro.FormaContato <= 0)
                {
                    pFiltro.FormaContato = base.DbContext.ObterScalar<int>(SQL_DAPPER_OBTER_FORMACONTATO_CONTATOPRINCIPAL, pFiltro);
                }

                // Resultado 0 gives status R and 1 gives N. Any other number keeps the initial R,
                // so Resultado 5, for example, is recorded the same way as 0.
                var resultado = "R";
                switch (pFiltro.Resultado)
                {
                    case 0:
                        resultado = "R";
                        break;
                    case 1:
                        resultado = "N";
                        break;
                }
                // Only the exact empty string is replaced with the default text; null or
                // whitespace descriptions go through unchanged. The chosen text becomes both the
                // providência description and the activity observation.
                if (pFiltro.Descricao == "")
                {

                    pFiltro.Descricao = "ACOMPANHAMENTO DA FICHA";
                }
                // A fresh instance with no outer transaction, so its own RealizaCriacao commits
                // the providência below before the activity is posted. A failure while posting the
                // activity therefore leaves the providência stored.
                var modulo = new CacProvidenciaModulo();

                // UsuarioEncaminhado -1 makes RealizaCriacao copy the contact's current forwarded
                // user into the row. Motivo -1 leaves MOTIVO out of the insert. The same form
                // fills both form arguments, and with no next-contact date the contact's schedule
                // is not touched. The returned number links the activity below.
                var pProv = modulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.CodigoUsuario, -1, pFiltro.FormaContato, pFiltro.FormaContato, pFiltro.Descricao, null, -1, false, ATIVIDADE);

                // Realised activity: DtaContatoRealizado is now, no scheduled date is set,
                // Integrado is N, and Providencia ties it to the row just created.
                CacAtividadeModel bCacAtividade = new CacAtividadeModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = ATIVIDADE,
                    Status = resultado,
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = null,
                    DtaContatoRealizado = DateTime.Now,
                    Observacao = pFiltro.Descricao,
                    Integrado = "N",
                    Providencia = pProv
                };
                var cacAtividadeModulo = new CacAtividadeModulo();
                cacAtividadeModulo.PostCacAtividade(bCacAtividade);

            }
            catch (Exception erro)
            {
                // BeltaroException is rethrown as is, keeping the 412 status the callers rely on.
                // Any other exception is replaced by a plain Exception carrying only the message,
                // so its type, inner exception and stack are not passed up.
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }

        /// <summary>
        /// Returns the forwarded user of the contact's highest-numbered providência. The correlated
        /// subquery picks max(PROVIDENCIA) for the same key, and the outer query reads
        /// USUARIO_ENCAMINHADO from that row. Example: with providências 1 to 4 it returns the
        /// value stored on number 4.
        /// </summary>
        public int ObterVendedorContato(int empresa, int revenda, int contato)
        {
            try
            {
                var sql = $@" select CP1.USUARIO_ENCAMINHADO
                                  from CAC_PROVIDENCIA CP1
                                 where CP1.EMPRESA = :empresa
                                   and CP1.REVENDA = :revenda
                                   and CP1.CONTATO = :contato
                                   and CP1.PROVIDENCIA =
                                       (select max(CP2.PROVIDENCIA)
                                          from CAC_PROVIDENCIA CP2
                                         where CP2.EMPRESA = CP1.EMPRESA
                                           and CP2.REVENDA = CP1.REVENDA
                                           and CP2.CONTATO = CP1.CONTATO) ";
                return base.DbContext.ObterScalar<int>(sql, new { empresa = empresa, revenda = revenda, contato = contato });
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }
        /// <summary>
        /// Schedules a future ACO commitment. It rejects a past date with a 412 BeltaroException
        /// and applies the branch's day limit. It then creates a providência for the ficha's user
        /// and posts a pending activity carrying the scheduled date. Both checks run before any
        /// write, so a rejected date stores nothing.
        /// </summary>
        public void GravarCompromissoFuturo(GravarCompromissoFuturoModel pFiltro)
        {
            try
            {
                // The date is compared against the current moment, so a time earlier today is also
                // rejected. When DtaProximoContato is null, the lifted comparison is false and
                // execution reaches the .Value call below, which throws InvalidOperationException;
                // the catch then rethrows it as a plain Exception.
                if (pFiltro.DtaProximoContato < DateTime.Now)
                    throw new MelveLin.ExceptionManager.BeltaroException("Data/hora do compromisso inferior à data/hora corrente", null, 412);

                // Throws a plain Exception naming the configured limit when the date lies too far
                // ahead.
                ValidarLimiteDiasProximoContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.DtaProximoContato.Value);


                // Unlike in GravarFatoOcorrido, the form is always looked up from the main contact
                // here, and any form in the request is ignored. Both form arguments of the
                // providência get this value.
                var FormaContato = base.DbContext.ObterScalar<int>(SQL_DAPPER_OBTER_FORMACONTATO_CONTATOPRINCIPAL, pFiltro);
                // The user attached to the ficha, not the caller, becomes the providência's
                // USUARIO.
                var UsuarioFicha = new CacFichaModulo().ObterCodigoUsuarioFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

                var cacProvidenciaModulo = new CacProvidenciaModulo();
                int pProv = cacProvidenciaModulo.IncluirProvidencia
                (
                    pFiltro.Empresa,
                    pFiltro.Revenda,
                    pFiltro.Contato,
                    UsuarioFicha,
                    -1,
                    FormaContato,
                    FormaContato,
                    pFiltro.Descricao,
                    null,
                    -1,
                    false,
                    ATIVIDADE
                );

                // Pending ACO activity with DtaContatoAgendado set to the requested date and
                // nothing realised yet. ObterAcompanhamento reads back exactly this kind of row,
                // with status P, to show the next follow-up.
                CacAtividadeModel bCacAtividade = new CacAtividadeModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = ATIVIDADE,
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.DtaProximoContato,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.Descricao,
                    Integrado = "N",
                    Providencia = pProv
                };
                var cacAtividadeModulo = new CacAtividadeModulo();
                cacAtividadeModulo.PostCacAtividade(bCacAtividade);
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }

        /// <summary>
        /// Works like GravarCompromissoFuturo but without the past-date and day-limit checks. It
        /// writes the providência, a realised ACO activity linked to it, and then a pending CVP
        /// activity scheduled for DtaProximoContato. Both activities are flagged Integrado S, and
        /// the CVP row carries no providência number.
        /// </summary>
        public void GravarCompromissoColaboracaoVendas(GravarCompromissoFuturoModel pFiltro)
        {
            try
            {
                var FormaContato = base.DbContext.ObterScalar<int>(SQL_DAPPER_OBTER_FORMACONTATO_CONTATOPRINCIPAL, pFiltro);
                var UsuarioFicha = new CacFichaModulo().ObterCodigoUsuarioFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

                var cacProvidenciaModulo = new CacProvidenciaModulo();

                int pProv = cacProvidenciaModulo.IncluirProvidencia(
                    pFiltro.Empresa,
                    pFiltro.Revenda,
                    pFiltro.Contato,
                    UsuarioFicha,
                    -1,
                    FormaContato,
                    FormaContato,
                    pFiltro.Descricao,
                    null,
                    -1,
                    false,
                    ATIVIDADE);

                // DtaContatoAgendado is not assigned here, so the model's default value stays on
                // the realised ACO row.
                CacAtividadeModel bCacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = ATIVIDADE,
                    Status = "R",
                    DtaAtividade = DateTime.Now,
                    DtaContatoRealizado = DateTime.Now,
                    Observacao = pFiltro.Descricao,
                    Integrado = "S",
                    Providencia = pProv
                };
                var cacAtividadeModulo = new CacAtividadeModulo();
                cacAtividadeModulo.PostCacAtividade(bCacAtividade);
                // A new model rather than a reused one, so nothing from the ACO row, including
                // Providencia, carries into the CVP activity.
                bCacAtividade = new CacAtividadeModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = "CVP",
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.DtaProximoContato,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.Descricao,
                    Integrado = "S"
                };
                cacAtividadeModulo.PostCacAtividade(bCacAtividade);
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }

        #region [ Validações de Datas ]

        /// <summary>
        /// Reads DIAS_LIMITE_PROXIMO_CONTATO for the branch and, when it is positive, rejects dates
        /// later than now plus that many days. A missing parameter row, or a limit of zero or less,
        /// disables the check. Example: a limit of 30 allows a date exactly now plus 30 days and
        /// rejects one a minute later.
        /// </summary>
        public void ValidarLimiteDiasProximoContato(int Empresa, int Revenda, DateTime DtaProximoContato)
        {
            try
            {
                var sql = string.Empty;
                // Taken once before the query, so the limit window is measured from the start of
                // the call.
                DateTime calcDtaProximoContato = DateTime.Now;
                int limitedias = 0;


                // Company and branch are integers concatenated into the SQL text. The query runs
                // through the Conexao singleton rather than con or DbContext, outside any
                // transaction of this instance.
                sql = @" select DIAS_LIMITE_PROXIMO_CONTATO as Label
                        from CAC_PARAMETRO
                       where EMPRESA = " + Empresa.ToString() + @"
                        and REVENDA = " + Revenda.ToString();

                DataTable dt = Conexao.GetInstance().GetData(sql).Tables[0];

                // Only the first row is read; limitedias stays 0 when the table returns no row.
                if (dt.Rows.Count > 0)
                    limitedias = dt.Rows[0][0].ToString().ToInt();

                if (limitedias > 0)
                {
                    // The comparison is strictly greater, so a date exactly on the limit passes.
                    // The thrown type is a plain Exception, not a BeltaroException, so this error
                    // carries no 412 status to callers.
                    if (DtaProximoContato > calcDtaProximoContato.AddDays(limitedias))
                        throw new Exception("Data/Hora do novo contato superior ao limite de " + limitedias.ToString() + " dias.");
                }
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }
        #endregion


        #region [ Acompanhamento Pessoal ]

        /// <summary>
        /// Fetches the ficha's ACO activity and fills the result only when its status is P;
        /// otherwise an empty model is returned. The code value is passed with its single quotes
        /// included.
        /// </summary>
        public ObterAcompanhamentoModel ObterAcompanhamento(FiltroObterAcompanhamentoModel pFiltro)
        {
            try
            {
                ObterAcompanhamentoModel bObterAcompanhamento = new ObterAcompanhamentoModel();
                var modulo = new CacAtividadeModulo();
                var atividade = modulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "'ACO'");
                if (atividade != null && !string.IsNullOrEmpty(atividade.Status) && atividade.Status == "P")
                {
                    // A null DtaContatoAgendado becomes DateTime.MinValue through
                    // GetValueOrDefault. The format writes seven fractional digits, and K adds an
                    // offset for local times, Z for UTC, and nothing for an unspecified kind. For
                    // example, an unspecified 14:30 ends in T14:30:00.0000000.
                    bObterAcompanhamento = new ObterAcompanhamentoModel
                    {
                        DtaAgendamento = atividade.DtaContatoAgendado.GetValueOrDefault().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK"),
                        Observacao = atividade.Observacao
                    };
                }
                return bObterAcompanhamento;
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }
        #endregion

        #region [ Módulos Ralretor ]

        /// <summary>
        /// Inserts a providência written as literal SQL text with the contact's next number. The
        /// char arguments are wrapped in quotes, the date goes through
        /// CNPUtils.PreparaSqlGravaData, and the same user fills both USUARIO and
        /// USUARIO_ENCAMINHADO. It runs on the Conexao singleton and leaves CAC_CONTATO untouched.
        /// </summary>
        public void IncluiProvidenciaFechamentoVenda(int empresa, int revenda, long contato, int usuario, int formaContato,
                                                     char tipoProvidencia, char subtipoProvidencia, char ativoPassivo,
                                                     string descricao, DateTime? dataProcessamento)
        {
            // The number is read through DbContext with the current dbTransaction field, while the
            // insert below uses the singleton connection. It is the maximum plus one, so a contact
            // with no rows gets 1.
            long iProv = RetornaUltimaProvidenciaContato(empresa, revenda, contato) + 1;
            // Doubling single quotes keeps text with an apostrophe valid inside the literal; it's
            // becomes it''s. A null description stays null, interpolates as nothing, and gives an
            // empty string literal.
            var descricaoSql = descricao?.Replace("'", "''");
            string sql = $@"INSERT INTO CAC_PROVIDENCIA
                    ( EMPRESA, REVENDA, CONTATO, 
                      PROVIDENCIA, USUARIO, FORMA_CONTATO,
                      TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA,
                      DTA_PROVIDENCIA, DES_PROVIDENCIA, 
                      ATIVO_PASSIVO, USUARIO_ENCAMINHADO ) 
                VALUES (
                    {empresa}, 
                    {revenda},
                    {contato},
                    {iProv},
                    {usuario},
                    {formaContato},
                    '{tipoProvidencia}',
                    '{subtipoProvidencia}',
                    {CNPUtils.PreparaSqlGravaData(dataProcessamento)},
                    '{descricaoSql}',
                    '{ativoPassivo}',
                    {usuario} ) ";
            Conexao.GetInstance().ManipulasiData(sql);
        }
        #endregion

        #region [Transferir Ficha]
        /// <summary>
        /// Builds an INSERT from the model's properties with CNPUtils.MontaSQLInsert and runs it in
        /// the given transaction. Every failure, BeltaroException included, is rethrown as a plain
        /// Exception prefixed with the table name, so a 412 status is lost here.
        /// </summary>
        public void IncluiCacProvidencia(object Model, System.Data.Common.DbTransaction DbContextTransacao)
        {
            try
            {
                var sql = CNPUtils.MontaSQLInsert(Model, "CAC_PROVIDENCIA");
                base.DbContext.Execute(sql, null, DbContextTransacao);
            }
            catch (Exception ex)
            {
                throw new Exception($"Falha ao gravar CAC_PROVIDENCIA. {ex.Message}");
            }
        }
        /// <summary>
        /// Transfers a contact's ficha. It validates the target user, gathers the ficha's ACO
        /// counts and scheduled date, and writes the transfer providência. When Revalidacao is
        /// requested or the pending follow-up has expired, it also cancels old pending activities
        /// and records the revalidation activities and the next step. Each providência is committed
        /// on its own as it is created, so an exception thrown midway leaves the earlier ones
        /// stored.
        /// </summary>
        public void TransferirFicha(TransferirFichaModel pFiltro, bool Revalidacao = false)
        {
            try
            {
                // Only negative values are rejected; user 0 passes this check.
                if (pFiltro.UsuarioEncaminhado < 0)
                    throw new MelveLin.ExceptionManager.BeltaroException("Selecione um usuário!", null, 412);

                var cacAtividadeModulo = new CacAtividadeModulo();
                // The first column of the first row of ObterFichaContato is the contact's current
                // ficha. When no row comes back, indexing Rows[0] throws, and the catch turns that
                // into a plain Exception.
                long fichaAtualContato = cacAtividadeModulo.ObterFichaContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato).Rows[0][0].ToString().ToLong();
                // Counts the ficha's ACO agendamentos with status R. The next line counts those
                // with status P, and the two counts are compared to decide expiry.
                var qtdAgendamentos = cacAtividadeModulo.ObterQuantidadeAgendamentosACO(fichaAtualContato, pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "R");
                var qtdAgendamentosARealizar = cacAtividadeModulo.ObterQuantidadeAgendamentosACO(fichaAtualContato, pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "P");
                var terExpirado = false;
                // Date of the pending scheduled contact. It feeds the expiry test and the
                // revalidation condition.
                var cacAtividadeDtaModel = cacAtividadeModulo.RetornaDataContatoAgendado(fichaAtualContato, pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);

                int formaContato = pFiltro.FormaContato;

                // A missing form falls back to the main-contact lookup, here through String.Format
                // and the Conexao singleton. Rows[0] needs at least one result row.
                if (formaContato <= 0)
                    formaContato = Conexao.GetInstance().GetData(String.Format(SQL_OBTER_FORMACONTATO_CONTATOPRINCIPAL, pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato)).Tables[0].Rows[0][0].ToString().ToInt();

                // Written before any revalidation logic and committed through a separate module,
                // so the transfer record stays even if the revalidation below throws.
                int pProv = TransferirFichaVendedor(pFiltro, formaContato);

                // Expiry needs more pending than realised ACO agendamentos and a scheduled date
                // before now. Example: 2 pending, 1 realised and a date an hour ago set
                // terExpirado to true. With 1 pending and 1 realised it stays false whatever the
                // date.
                if (qtdAgendamentosARealizar > qtdAgendamentos)
                {
                    if (cacAtividadeDtaModel.DtaContatoAgendado < DateTime.Now)
                        terExpirado = true;
                }
                // Revalidacao true enters the block even without expiry. The extra null test
                // guards the expired path.
                if (Revalidacao || (terExpirado && cacAtividadeDtaModel != null))
                {
                    // Pipe-separated activity codes passed as a regular-expression pattern, so the
                    // pipes act as alternation. Matching ignores case.
                    var atividades = "PH1|PH2|HPP|PBR|CKL|COE|CVP|RBV|FWP|ISC|LIB|RNG|RCP|PRO|ACG|DCG|VDG|ACO";

                    // Filter model used to fetch every pending (status P) activity of the current
                    // ficha. It is replaced inside the loop for each row.
                    var cacAtividade = new CacAtividadeModel()
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = pFiltro.Contato,
                        Ficha = fichaAtualContato,
                        Status = "P"
                    };

                    var dtActividade = cacAtividadeModulo.GetCacAtividade(cacAtividade).AsEnumerable();
                    foreach (var atividade in dtActividade)
                    {
                        // Cancellation record for one pending row: the same code, status C, a
                        // fixed cancellation note, and DtaAtividade and DtaContatoRealizado both
                        // set to the moment of creation.
                        cacAtividade = new CacAtividadeModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            Contato = pFiltro.Contato,
                            Ficha = fichaAtualContato,
                            Atividade = atividade["COD_ATIVIDADE"].ToString(),
                            Status = "C",
                            Observacao = "COMPROMISSO CANCELADO DEVIDO A REVALIDAÇÃO DO NEGÓCIO",
                            DtaAtividade = DateTime.Now,
                            DtaContatoRealizado = DateTime.Now
                        };

                        // Only codes from the list are considered; any other pending activity is
                        // left untouched.
                        if (cacAtividade.Atividade.Match(atividades, RegexOptions.IgnoreCase).Success)
                        {
                            DateTime dtaContatoAgendado;

                            // Non-ACO codes always qualify. An ACO code qualifies only when
                            // AtividadeGeraEvento returns false for the row's ID_ATIVIDADE.
                            if ((cacAtividade.Atividade != ATIVIDADE ||
                                    cacAtividade.Atividade == ATIVIDADE && !cacAtividadeModulo.AtividadeGeraEvento(atividade["ID_ATIVIDADE"].ToString().ToInt())))
                            {
                                // An empty scheduled date falls back to the current time. That
                                // time is taken after DtaAtividade was set, so it is never
                                // earlier, and such a row always ends in the exception below.
                                if (!string.IsNullOrEmpty(atividade["DTA_CONTATO_AGENDADO"].ToString()))
                                {
                                    // Convert.ToDateTime parses the column's text form with the
                                    // current culture.
                                    dtaContatoAgendado = Convert.ToDateTime(atividade["DTA_CONTATO_AGENDADO"].ToString());
                                }
                                else
                                {
                                    dtaContatoAgendado = DateTime.Now;
                                }

                                // Only overdue pending rows, scheduled before the cancellation
                                // timestamp, are cancelled. A row scheduled in the future aborts
                                // the whole transfer with a 412 BeltaroException, by which time
                                // earlier rows may already have been cancelled and given
                                // providências.
                                if (dtaContatoAgendado < cacAtividade.DtaAtividade)
                                {
                                    cacAtividadeModulo.PostCacAtividade(cacAtividade);

                                    // Calls NovaProvidencia directly, so none of
                                    // IncluirProvidencia's follow-up updates run. Passing
                                    // UsuarioEncaminhado makes RealizaCriacao also set the
                                    // contact's forwarded user, and the cancelled activity's code
                                    // is stored as COD_ATIVIDADE.
                                    pProv = new CacProvidenciaModulo().NovaProvidencia(
                                        pFiltro.Empresa,
                                        pFiltro.Revenda,
                                        pFiltro.Contato,
                                        pFiltro.CodigoUsuario,
                                        pFiltro.UsuarioEncaminhado,
                                        formaContato,
                                        formaContato,
                                        cacAtividade.Observacao,
                                        null,
                                        -1,
                                        cacAtividade.Atividade,
                                        "S",
                                        "N",
                                        "M",
                                        "N",
                                        "",
                                        null
                                    );
                                }
                                else
                                {
                                    throw new MelveLin.ExceptionManager.BeltaroException("Revalidação não Executada, Status do Negócio Inválido", null, 412);
                                }
                            }
                        }
                    }
                    #region <Distribuição e Revalidação>
                    // Realised RNG record of the revalidation. A non-blank request observation is
                    // appended after a period: Observacao "retorno" gives "AGENDA DE REVALIDAÇÃO.
                    // retorno", while a blank or whitespace observation keeps the fixed text
                    // alone.
                    var cacAtividadeModel = new CacAtividadeModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = pFiltro.Contato,
                        Ficha = fichaAtualContato,
                        Atividade = "RNG",
                        Status = "R",
                        DtaAtividade = DateTime.Now,
                        DtaContatoAgendado = null,
                        DtaContatoRealizado = DateTime.Now,
                        Observacao = "AGENDA DE REVALIDAÇÃO" + (!string.IsNullOrWhiteSpace(pFiltro.Observacao) ? $". {pFiltro.Observacao}" : ""),
                        Integrado = "S"
                    };
                    // Providência for the RNG activity. Its number is copied into the activity
                    // before posting so the two stay linked.
                    pProv = new CacProvidenciaModulo().NovaProvidencia(
                        pFiltro.Empresa,
                        pFiltro.Revenda,
                        pFiltro.Contato,
                        pFiltro.CodigoUsuario,
                        pFiltro.UsuarioEncaminhado,
                        formaContato,
                        formaContato,
                        cacAtividadeModel.Observacao,
                        null,
                        -1,
                        cacAtividadeModel.Atividade,
                        "S",
                        "N",
                        "M",
                        "N",
                        "",
                        null
                    );
                    cacAtividadeModel.Providencia = pProv;
                    cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);

                    // Runs only on the expiry path, not for a pure Revalidacao request. A new
                    // pending ACO follow-up is posted, scheduled at DataNovoContato when one is
                    // given and left unscheduled otherwise. The observation embeds DateTime.Now
                    // formatted with the current culture.
                    if (terExpirado && cacAtividadeDtaModel != null)
                    {
                        cacAtividadeModel = new CacAtividadeModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            Contato = pFiltro.Contato,
                            Ficha = fichaAtualContato,
                            Atividade = ATIVIDADE,
                            Status = "P",
                            DtaAtividade = DateTime.Now,
                            DtaContatoAgendado = (!string.IsNullOrEmpty(pFiltro.DataNovoContato) ? pFiltro.DataNovoContato.ToDateTime() : null),
                            DtaContatoRealizado = null,
                            Observacao = $"NEGÓCIO REVALIDADO PELO GERENTE EM {DateTime.Now}",
                            Integrado = "S"
                        };
                        cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);
                    }
                    // Loads the ficha's RVN activity, then marks it realised now and saves it with
                    // PutCacAtividade.
                    cacAtividadeModel = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, fichaAtualContato, "'RVN'");
                    cacAtividadeModel.Status = "R";
                    cacAtividadeModel.DtaContatoRealizado = DateTime.Now;
                    cacAtividadeModulo.PutCacAtividade(cacAtividadeModel);

                    // The same model object is then turned into a new realised RVF record, with
                    // the request observation and Integrado N, and posted. Because the object is
                    // reused, the later steps start from these values.
                    cacAtividadeModel.Atividade = "RVF";
                    cacAtividadeModel.Status = "R";
                    cacAtividadeModel.DtaAtividade = DateTime.Now;
                    cacAtividadeModel.DtaContatoAgendado = null;
                    cacAtividadeModel.DtaContatoRealizado = DateTime.Now;
                    cacAtividadeModel.Observacao = pFiltro.Observacao;
                    cacAtividadeModel.Integrado = "N";

                    cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);

                    //Agendamentos - Próximo passo
                    if (!cacAtividadeModulo.VerificaQtdAtividade(cacAtividadeModel.Empresa, cacAtividadeModel.Revenda, (int)cacAtividadeModel.Ficha, "HPP", "P"))
                    {
                        // When VerificaQtdAtividade returns false for a pending HPP on this ficha,
                        // the next step is a PH2 activity scheduled by RetornaDataAgendada from
                        // now. Its status is null, and its Observacao and Integrado are still
                        // carried over from the RVF record.
                        cacAtividadeModel.Atividade = "PH2";
                        cacAtividadeModel.DtaAtividade = DateTime.Now;
                        cacAtividadeModel.DtaContatoRealizado = null;
                        cacAtividadeModel.DtaContatoAgendado = cacAtividadeModulo.RetornaDataAgendada(DateTime.Now, cacAtividadeModulo.ObterBuscaResgate(cacAtividadeModel));
                        cacAtividadeModel.Status = null;
                        cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);
                    }
                    else
                    {
                        // Otherwise two HPP rows are posted. The first has status R, DtaAtividade
                        // null and its scheduled date set to now. The second has status null and a
                        // date from RetornaDataAgendada, mirroring the PH2 path.
                        cacAtividadeModel.Atividade = "HPP";
                        cacAtividadeModel.DtaAtividade = null;
                        cacAtividadeModel.DtaContatoRealizado = null;
                        cacAtividadeModel.DtaContatoAgendado = DateTime.Now;
                        cacAtividadeModel.Status = "R";
                        cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);

                        cacAtividadeModel.Atividade = "HPP";
                        cacAtividadeModel.DtaAtividade = DateTime.Now;
                        cacAtividadeModel.DtaContatoRealizado = null;
                        cacAtividadeModel.DtaContatoAgendado = cacAtividadeModulo.RetornaDataAgendada(DateTime.Now, cacAtividadeModulo.ObterBuscaResgate(cacAtividadeModel));
                        cacAtividadeModel.Status = null;
                        cacAtividadeModulo.PostCacAtividade(cacAtividadeModel);
                    }
                    #endregion
                }

            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }
        /// <summary>
        /// Builds the transfer providência. The description defaults to the fixed transfer text
        /// unless an observation is given. DataNovoContato is parsed from the request string with
        /// the ToDateTime extension only when it is not empty. The new forwarded user is passed on,
        /// so RealizaCriacao also updates CAC_CONTATO, and the empty activity code leaves
        /// COD_ATIVIDADE out. Returns the new number.
        /// </summary>
        public int TransferirFichaVendedor(TransferirFichaModel pFiltro, int iLcFormaContato)
        {
            var Descricao = "Transferência de Ficha";

            if (!string.IsNullOrEmpty(pFiltro.Observacao))
            {
                Descricao = pFiltro.Observacao;
            }

            DateTime? DataNovoContato = null;
            if (!string.IsNullOrEmpty(pFiltro.DataNovoContato))
            {
                DataNovoContato = pFiltro.DataNovoContato.ToDateTime();
            }

            var cacProvidenciaModulo = new CacProvidenciaModulo();

            var pProv = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa,
                                                                pFiltro.Revenda,
                                                                pFiltro.Contato,
                                                                pFiltro.CodigoUsuario,
                                                                pFiltro.UsuarioEncaminhado,
                                                                iLcFormaContato,
                                                                iLcFormaContato,
                                                                Descricao,
                                                                DataNovoContato,
                                                                -1,
                                                                false,
                                                                "");
            return pProv;
        }

        /// <summary>
        /// Creates a providência through NovaProvidencia and then applies optional updates to that
        /// same row. Reason and MARCA are set when ManterCodigoProvidencia is true, and within that
        /// branch the client link is set when both client values are given. The lead status is
        /// stamped for the matching MARCA. Reclamacao is passed as N and Justificativa as empty, so
        /// those columns are left out of the insert.
        /// </summary>
        public int IncluirProvidencia(int Empresa,int Revenda,long Contato,int Usuario,int UsuarioEncaminhado,int FormaContato,int FormaNovoContato,string Descricao,DateTime? DataNovoContato,
            int Motivo,bool ManterCodigoProvidencia, string Atividade = "",string TentativaValida = "S",string VendaPerdida = "N", string AgendaTipoProvidencia = "M", int? ContatoCliente = null, int? Cliente = null, string IdStatusOportunidade = null)
        {
            try
            {
                // Creation runs first. With no outer transaction it is already committed when the
                // updates below execute, and those updates are separate statements on the same key
                // plus the returned number.
                var iPfProvidencia = NovaProvidencia(Empresa, Revenda, Contato, Usuario, UsuarioEncaminhado, FormaContato, FormaNovoContato, Descricao, DataNovoContato,
                                                     Motivo, Atividade, TentativaValida, VendaPerdida, AgendaTipoProvidencia, "N", "", null);
                // Read on every call because the MARCA comparison below needs it even when
                // ManterCodigoProvidencia is false.
                var marca = new MelveLin.Geral.Modulos.GerRevendaModulo(Empresa, Revenda).Marca;

                if (ManterCodigoProvidencia)
                {
                    var listaCampos = new List<string>();

                    // TIPO_MOTIVO is compared with '%' by equality, so the percent sign is a
                    // literal value here, not a LIKE wildcard.
                    var sqlMotivoId = "select MOTIVO from GER_MOTIVO where TIPO_MOTIVO = '%' and EMPRESA = :Empresa and REVENDA = :Revenda";
                    var motivoId = base.DbContext.ExecuteScalar<int?>(sqlMotivoId, new { Empresa = Empresa, Revenda = Revenda } , dbTransaction);
                    // Each SET fragment is added only when its value is usable, and the fragments
                    // are joined with commas. Example: motivo 3 and a non-empty MARCA give set
                    // MOTIVO_NAO_VENDA = :motivoNaoVenda , MARCA = :Marca; with neither, no update
                    // runs at all.
                    if (motivoId.GetValueOrDefault() > 0)
                    {
                        listaCampos.Add(" MOTIVO_NAO_VENDA = :motivoNaoVenda ");
                    }
                    if (!string.IsNullOrEmpty(marca))
                    {
                        listaCampos.Add(" MARCA = :Marca ");
                    }

                    if (listaCampos.Count > 0)
                    {
                        var sql = $@"update CAC_PROVIDENCIA set {string.Join(" , ", listaCampos)}
                                         where EMPRESA = :Empresa
                                           and REVENDA = :Revenda
                                           and CONTATO = :Contato
                                           and PROVIDENCIA = :iLcProv";

                        base.DbContext.Execute(sql, new { Empresa = Empresa, Revenda = Revenda, Contato = Contato, iLcProv = iPfProvidencia, motivoNaoVenda = motivoId, Marca = marca }, dbTransaction);
                    }

                    // Atualiza o ContatoCliente e o Cliente na CacProvidencia
                    if (ContatoCliente != null && Cliente != null)
                    {
                        // Runs only when both client values are non-null; a single one is ignored.
                        var sql = $@"update CAC_PROVIDENCIA 
                                         set CONTATO_CLIENTE = :ContatoCliente,
                                             CLIENTE = :Cliente
                                         where EMPRESA = :Empresa
                                           and REVENDA = :Revenda
                                           and CONTATO = :Contato
                                           and PROVIDENCIA = :iLcProv";

                        base.DbContext.Execute(sql, new { Empresa = Empresa, Revenda = Revenda, Contato = Contato, iLcProv = iPfProvidencia, ContatoCliente = ContatoCliente, Cliente = Cliente }, dbTransaction);
                    }
                }
                // For RENNOTIA branches, the lead/opportunity status is stamped on every new row,
                // whatever ManterCodigoProvidencia is. It only does something when a lead id and
                // IdStatusOportunidade both exist.
                if (marca == "RENNOTIA")
                {
                    var dados = new GravarLeadStatusOportunidadeRennotia
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Contato = Contato,
                        Providencia = iPfProvidencia,
                        IdStatusOportunidade = IdStatusOportunidade
                    };
                    GravarLeadStatusOportunidadeRennotia(dados, dbTransaction);
                }
                // Returns the number RealizaCriacao computed, whether or not the optional updates
                // changed anything.
                return iPfProvidencia;
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }

        /// <summary>
        /// Packs the arguments into a CacProvidenciaModel, hands it to RealizaCriacao and returns
        /// the new number. The defaults are: attempt S, no lost sale, agenda type M, no complaint,
        /// no justification, and no processing date, so the insert uses the current time.
        /// </summary>
        public int NovaProvidencia(int iPfEmpresa, int iPfRevenda, long iPfContato, int iPfUsuario, int iPfUsuarioEncaminhado,
                                   int iPfFormaContato, int iPfFormaNovoContato, string sPfDescricao, DateTime? tPfDataNovoContato,
                                   int Ipfmotivo, string Atividade = "", string sPfTentativaValida = "S", string sPfVendaPerdida = "N", string sPfAgendaTipoProvidencia = "M", string sPfReclamacao = "N",
                                   string sPfJustificativa = "", DateTime? tPfDataProcessamento = null)
        {

            var bCacProvidencia = new CacProvidenciaModel
            {
                Empresa = iPfEmpresa,
                Revenda = iPfRevenda,
                Contato = iPfContato,
                Usuario = iPfUsuario,
                UsuarioEncaminhado = iPfUsuarioEncaminhado,
                FormaContato = iPfFormaContato,
                FormaNovoContato = iPfFormaNovoContato,
                DescricaoProvidencia = sPfDescricao,
                DataNovoContato = tPfDataNovoContato,
                Motivo = Ipfmotivo,
                Atividade = Atividade,
                TentativaValida = sPfTentativaValida,
                VendaPerdida = sPfVendaPerdida,
                AgendaTipoProvidencia = sPfAgendaTipoProvidencia,
                Reclamacao = sPfReclamacao,
                Justificativa = sPfJustificativa,
                DataProcessamento = tPfDataProcessamento

            };
            return RealizaCriacao(bCacProvidencia);

        }

        /// <summary>
        /// Creates one providência and applies its effects on the contact, in this order. It
        /// normalises the model, computes the next number and the forwarded user, and inserts the
        /// row. It then sets the next-contact date, sets the contact's forwarded user, and closes
        /// the contact for a lost sale. The writes of these steps share either con's transaction or
        /// dbTransaction, so they commit or roll back together.
        /// </summary>
        public int RealizaCriacao(CacProvidenciaModel cacProvidencia)
        {
            // A lost sale forces agenda type T. That triggers the prefix removal below, makes the
            // insert use types F and P, and makes FechaContato close the contact.
            if (cacProvidencia.VendaPerdida == "S")
                cacProvidencia.AgendaTipoProvidencia = "T";

            // For every agenda type except M, the automatic prefix is removed wherever it appears;
            // "Providência Automática: Retorno" becomes "Retorno". A null description stays null.
            if (cacProvidencia.AgendaTipoProvidencia != "M")
            {
                cacProvidencia.DescricaoProvidencia = cacProvidencia.DescricaoProvidencia?.Replace("Providência Automática: ", "");
            }
            // Opens its own transaction only when there is no outer one; with dbTransaction set,
            // the steps join that transaction instead.
            if (dbTransaction == null)
            {
                con.IniciaTransacao();
            }

            try
            {
                // The next number is the maximum plus one, and the maximum query returns 0 for a
                // contact with no rows. The first providência is therefore 1, and a contact whose
                // highest is 4 gets 5.
                long numeroNovaProvidencia = RetornaUltimaProvidenciaContato(cacProvidencia.Empresa, cacProvidencia.Revenda, cacProvidencia.Contato) + 1;
                // A negative model value means keep the contact's current forwarded user, and the
                // value resolved here is what the new row stores.
                int usuarioEncaminhadoNovaProvidencia = RetornaUsuarioEncaminhado(cacProvidencia);

                IncluiNovaProvidenciaNoBanco(cacProvidencia, numeroNovaProvidencia, usuarioEncaminhadoNovaProvidencia);
                DefineDataNovoContato(cacProvidencia);
                // Reads the model's original UsuarioEncaminhado, not the resolved one. A -1
                // therefore leaves CAC_CONTATO unchanged even though the row received the
                // contact's user.
                AlteraUsuarioEncaminhadoContato(cacProvidencia);
                FechaContato(cacProvidencia);

                if (dbTransaction == null)
                {
                    con.FazCommit();
                }
                // The long number is cast to int for callers.
                return (int)numeroNovaProvidencia;
            }
            catch (Exception erro)
            {
                // Rolls back only the transaction it opened; an outer transaction is left for its
                // owner to end.
                if (dbTransaction == null)
                {
                    con.FazRollback();
                }

                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }
        }

        /// <summary>
        /// coalesce turns an empty set into 0, so callers that add one get 1 for a new contact. The
        /// query runs through DbContext with whatever dbTransaction currently holds.
        /// </summary>
        public long RetornaUltimaProvidenciaContato(int empresa, int revenda, long contato)
        {
            var sql = $@"select coalesce( max(PROVIDENCIA), 0 ) 
                                  from CAC_PROVIDENCIA 
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and CONTATO = :contato ";
            return base.DbContext.ObterScalar<long>(sql, new { empresa, revenda, contato }, dbTransaction);
        }
        /// <summary>
        /// Stores the given transaction in the field before querying, so it stays in effect for
        /// later calls on this instance. Passing null clears a transaction set earlier.
        /// </summary>
        public long RetornaUltimaProvidenciaContato(int empresa, int revenda, long contato, IDbTransaction transaction)
        {
            dbTransaction = transaction;
            return RetornaUltimaProvidenciaContato(empresa, revenda, contato);
        }

        /// <summary>
        /// Reads MAX without coalesce through the Conexao singleton and returns it as is, without
        /// adding one. The three key values are concatenated into the SQL text.
        /// </summary>
        public int RetornaUltimaProvidenciaContato(CacProvidenciaModel parametro)
        {
            string sql = @"select MAX(PROVIDENCIA)
                   from CAC_PROVIDENCIA
                  where EMPRESA = " + parametro.Empresa.ToString() + @"
                   and REVENDA = " + parametro.Revenda.ToString() + @"
                   and CONTATO = " + parametro.Contato.ToString();
            var data = Conexao.GetInstance().GetData(sql);
            return data.Tables[0].Rows[0][0].ToString().ToInt();
        }

        /// <summary>
        /// Closes the contact only for a lost sale, with situation F and result P. The closing date
        /// is the date part of DataProcessamento, or of today, combined with the current clock
        /// time. Example: a processing date at midnight and a clock at 15:42:10 give that same day
        /// at 15:42:10.
        /// </summary>
        public void FechaContato(CacProvidenciaModel parametro)
        {
            // On the outer-transaction path, IncluiNovaProvidenciaNoBanco has already filled a
            // null DataProcessamento with now, so both paths end on today's date.
            var dt = (!parametro.DataProcessamento.HasValue ? DateTime.Now : parametro.DataProcessamento.Value);
            DateTime agora = DateTime.Now;

            if (parametro.VendaPerdida == "S")
            {
                dt = dt.Date;
                dt = dt.AddHours(agora.Hour);
                dt = dt.AddMinutes(agora.Minute);
                dt = dt.AddSeconds(agora.Second);

                ParametrosFechaContato pParFim = new ParametrosFechaContato
                {
                    Empresa = parametro.Empresa,
                    Revenda = parametro.Revenda,
                    Contato = parametro.Contato,
                    Situacao = "F",
                    Resultado = "P",
                    DataFechamento = dt
                };
                RealizaFechamento(pParFim);
            }
        }

        /// <summary>
        /// Sets CAC_CONTATO.USUARIO_ENCAMINHADO from the model when the value is zero or more; a
        /// negative value skips the update. Example: TransferirFicha with user 12 sets the contact
        /// to 12, while GravarFatoOcorrido with -1 changes nothing.
        /// </summary>
        public void AlteraUsuarioEncaminhadoContato(CacProvidenciaModel parametro)
        {
            if (parametro.UsuarioEncaminhado >= 0)
            {
                // Without an outer transaction, the values go into the SQL text and run on con,
                // inside the transaction RealizaCriacao opened. The early return keeps the
                // parameterised branch from running as well.
                if (dbTransaction == null)
                {
                    var sql = @"update CAC_CONTATO 
                            set USUARIO_ENCAMINHADO = " + parametro.UsuarioEncaminhado.ToString() + @"
                         where EMPRESA = " + parametro.Empresa.ToString() + @"
                           and REVENDA = " + parametro.Revenda.ToString() + @"
                           and CONTATO = " + parametro.Contato.ToString();

                    con.ManipulasiData(sql);
                    return;
                }
                // Parameterised form, bound to the model's properties inside the outer
                // transaction.
                var sql1 = @"update CAC_CONTATO set USUARIO_ENCAMINHADO = :UsuarioEncaminhado
                        where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

                base.DbContext.Execute(sql1, parametro, dbTransaction);
            }

        }

        /// <summary>
        /// Deletes one providência by its full key on the singleton connection. When nothing
        /// matches, nothing is deleted and no error is raised.
        /// </summary>
        public void RemoveProvidencia(int Empresa,int Revenda,long Contato,int Providencia)
        {
            try
            {
                var sql = @"delete from CAC_PROVIDENCIA 
                 where EMPRESA = " + Empresa.ToString() + @"
                  and REVENDA = " + Revenda.ToString() + @"
                  and CONTATO = " + Contato.ToString() + @"
                  and PROVIDENCIA = " + Providencia.ToString();

                Conexao.GetInstance().ManipulasiData(sql);
            }
            catch (Exception erro)
            {
                if (erro.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
                {
                    throw erro;
                }
                else
                {
                    throw new Exception(erro.Message);
                }
            }

        }


        /// <summary>
        /// Finds the highest providência whose description is exactly 'ATENDIMENTO INICIADO.' and
        /// deletes it through RemoveProvidencia. Only that one row goes, even when several match.
        /// The positive check skips the delete when nothing matched.
        /// </summary>
        public void RemoveProvidenciaAutomatica(int Empresa, int Revenda, int Contato)
        {

            var sql = @"select MAX(PROVIDENCIA) PROVIDENCIA
                  from CAC_PROVIDENCIA
                 where EMPRESA = " + Empresa.ToString() + @"
                  and REVENDA = " + Revenda.ToString() + @"
                  and CONTATO = " + Contato.ToString() + @"
                  and DES_PROVIDENCIA = 'ATENDIMENTO INICIADO.' ";

            int iPfProvidencia = Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt();

            if (iPfProvidencia > 0)
            {
                RemoveProvidencia(Empresa, Revenda, Contato, iPfProvidencia);
            }
        }

        /// <summary>
        /// A negative input means look up the contact's forwarded user; when the lookup gives null,
        /// the negative value itself is returned. Example: -1 with a contact holding 12 gives 12,
        /// and -1 with a null column gives -1.
        /// </summary>
        public int RetornaUsuarioEncaminhado(CacProvidenciaModel parametro)
        {
            if (parametro.UsuarioEncaminhado < 0)
            {
                var sql = @"select USUARIO_ENCAMINHADO
                            from CAC_CONTATO
                             where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato ";
                var result = base.DbContext.ObterScalar<int?>(sql, parametro, dbTransaction);

                return result.GetValueOrDefault(parametro.UsuarioEncaminhado);
            }

            return parametro.UsuarioEncaminhado;
        }

        /// <summary>
        /// Writes situation, closing date and result on CAC_CONTATO. Without an outer transaction
        /// it runs literal SQL on con; with one, a parameterised statement inside it. The date
        /// literal comes from CNPUtils.DataHoraPSql for the database type reported by
        /// Conexao.BancoDados.
        /// </summary>
        public void RealizaFechamento(ParametrosFechaContato parametro)
        {
            if (dbTransaction == null)
            {
                var banco = Conexao.BancoDados();
                var sql =
                @"update CAC_CONTATO 
                    set SITUACAO = '" + parametro.Situacao + @"', 
                       DTA_FECHAMENTO = " + CNPUtils.DataHoraPSql(parametro.DataFechamento, banco) + @",
                       RESULTADO = '" + parametro.Resultado + @"'
                  where EMPRESA = " + parametro.Empresa.ToString() + @"
                    and REVENDA = " + parametro.Revenda.ToString() + @"
                    and CONTATO = " + parametro.Contato.ToString();

                con.ManipulasiData(sql);
                return;
            }
            string sql1 = @"update CAC_CONTATO set SITUACAO = :Situacao, DTA_FECHAMENTO = :DataFechamento, RESULTADO = :Resultado
                    where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

            base.DbContext.Execute(sql1, parametro, dbTransaction);
        }

        /// <summary>
        /// Copies the next-contact date onto CAC_CONTATO, but only when the model carries one and
        /// the contact row exists. It also stores the time of day on the fixed date 1899-12-30, a
        /// period letter, the new form when positive, and the model's TentativaValida as
        /// ULTIMA_TENTATIVA.
        /// </summary>
        public void DefineDataNovoContato(CacProvidenciaModel parametro)
        {
            string sql = "";

            var banco = Conexao.BancoDados();
            if ((parametro.DataNovoContato).HasValue)
            {
                sql = @"select CONTATO from CAC_CONTATO
                       where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
                // Existence check: a missing contact yields null, defaulted to 0, so nothing is
                // updated and no error is raised.
                if (base.DbContext.ObterScalar<int?>(sql, parametro, dbTransaction).GetValueOrDefault(0) > 0)
                {
                    // Keeps only hour, minute and second; a next contact at 09:15:30 stores
                    // 09:15:30 on the fixed date.
                    DateTime tDtaMelhorHorario = new DateTime(1899, 12, 30, ((DateTime)parametro.DataNovoContato).Hour, ((DateTime)parametro.DataNovoContato).Minute, ((DateTime)parametro.DataNovoContato).Second);
                    // Hour 12 or less gives M, hour 18 or more gives N, and the rest give T.
                    // Because only the hour counts, 12:59 is M, 13:00 is T and 18:00 is N.
                    string cMelhorPeriodo = ((DateTime)parametro.DataNovoContato).Hour <= 12 ? "M" : ((DateTime)parametro.DataNovoContato).Hour >= 18 ? "N" : "T";
                    if (dbTransaction == null)
                    {
                        sql = @"update CAC_CONTATO 
                            set DTA_NOVO_CONTATO = " + CNPUtils.DataHoraPSql(parametro.DataNovoContato, banco) + @",
                                MELHOR_HORARIO   = " + CNPUtils.DataHoraPSql(tDtaMelhorHorario, banco) + @",  ";

                        sql = sql + @" MELHOR_PERIODO = '" + cMelhorPeriodo + @"', ";

                        // FORMA_CONTATO_NOVO is set only for a positive form; otherwise the
                        // contact keeps its current value.
                        if (parametro.FormaNovoContato > 0)
                        {
                            sql = sql + @" FORMA_CONTATO_NOVO =  " + parametro.FormaNovoContato.ToString() + @", ";
                        }

                        sql = sql + @" ULTIMA_TENTATIVA = '" + parametro.TentativaValida + @"'
                            where EMPRESA = " + parametro.Empresa.ToString() + @"
                            and REVENDA = " + parametro.Revenda.ToString() + @"
                            and CONTATO = " + parametro.Contato.ToString();

                        con.ManipulasiData(sql);
                        return;
                    }

                    // Same update with parameters inside the outer transaction. The optional form
                    // clause mirrors the literal branch, so both paths write the same columns.
                    sql = @"update CAC_CONTATO set DTA_NOVO_CONTATO = :DataNovoContato, MELHOR_HORARIO = :melhorHorario, MELHOR_PERIODO = :melhorPeriodo, ";
                    if (parametro.FormaNovoContato > 0)
                    {
                        sql += @" FORMA_CONTATO_NOVO =  :FormaNovoContato, ";
                    }
                    sql += @" ULTIMA_TENTATIVA = :TentativaValida
                            where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato ";
                    base.DbContext.Execute(sql, new { parametro.Empresa, parametro.Revenda, parametro.Contato, parametro.DataNovoContato, melhorHorario = tDtaMelhorHorario, melhorPeriodo = cMelhorPeriodo, parametro.FormaNovoContato, parametro.TentativaValida }, dbTransaction);

                }
            }
        }

        /// <summary>
        /// Inserts the providência row in one of two equivalent ways: through the Insert builder on
        /// con when there is no outer transaction, or as parameterised SQL through DbContext inside
        /// it. Both write the same fixed values (POSSIBILIDADE_FECHAR 0, ATIVO_PASSIVO P,
        /// TIPO_ATENDIMENTO 0) and the same optional columns under the same conditions. A change to
        /// one branch must be repeated in the other.
        /// </summary>
        public void IncluiNovaProvidenciaNoBanco(CacProvidenciaModel parametros, long numeroNovaProvidencia, int usuarioEncaminhadoNovaProvidencia)
        {
            if (dbTransaction == null)
            {
                MelveLin.Utils.CNPComponentes.Insert cmdIns = new MelveLin.Utils.CNPComponentes.Insert("CAC_PROVIDENCIA", con.BancoDeDados);
                cmdIns.AddCampo("EMPRESA", parametros.Empresa);
                cmdIns.AddCampo("REVENDA", parametros.Revenda);
                cmdIns.AddCampo("CONTATO", parametros.Contato);
                cmdIns.AddCampo("POSSIBILIDADE_FECHAR", 0);
                cmdIns.AddCampo("PROVIDENCIA", numeroNovaProvidencia);
                cmdIns.AddCampo("USUARIO", parametros.Usuario);
                cmdIns.AddCampo("AGENDA_TIPO_PROV", parametros.AgendaTipoProvidencia);
                cmdIns.AddCampo("FORMA_CONTATO", parametros.FormaContato);
                // A lost sale gives type F with subtype P; anything else gives C with N.
                if (parametros.VendaPerdida == "S")
                {
                    cmdIns.AddCampo("TIPO_PROVIDENCIA", "F");
                    cmdIns.AddCampo("SUB_TIPO_PROVIDENCIA", "P");
                }
                else
                {
                    cmdIns.AddCampo("TIPO_PROVIDENCIA", "C");
                    cmdIns.AddCampo("SUB_TIPO_PROVIDENCIA", "N");
                }
                // Uses the processing date when given, otherwise now.
                cmdIns.AddCampo("DTA_PROVIDENCIA", parametros.DataProcessamento ?? DateTime.Now);
                cmdIns.AddCampo("DES_PROVIDENCIA", parametros.DescricaoProvidencia);
                cmdIns.AddCampo("ATIVO_PASSIVO", "P");
                cmdIns.AddCampo("USUARIO_ENCAMINHADO", usuarioEncaminhadoNovaProvidencia);
                cmdIns.AddCampo("TIPO_ATENDIMENTO", 0);
                cmdIns.AddCampo("TENTATIVA_VALIDA", parametros.TentativaValida);

                // Motivo -1, or any negative value, leaves the column out of the insert.
                if (parametros.Motivo >= 0)
                {
                    cmdIns.AddCampo("MOTIVO", parametros.Motivo);
                }
                // Along with the next-contact date, the time is stored on the fixed date and the
                // period letter is set, using the same hour bands as DefineDataNovoContato.
                if ((parametros.DataNovoContato).HasValue)
                {
                    cmdIns.AddCampo("DTA_NOVO_CONTATO", parametros.DataNovoContato.Value);
                    cmdIns.AddCampo("MELHOR_HORARIO", new DateTime(1899, 12, 30, parametros.DataNovoContato.Value.Hour, parametros.DataNovoContato.Value.Minute, parametros.DataNovoContato.Value.Second));
                    if (parametros.DataNovoContato.Value.Hour <= 12)
                    {
                        cmdIns.AddCampo("MELHOR_PERIODO", "M");
                    }
                    else
                    {
                        if (parametros.DataNovoContato.Value.Hour >= 18)
                        {
                            cmdIns.AddCampo("MELHOR_PERIODO", "N");
                        }
                        else
                        {
                            cmdIns.AddCampo("MELHOR_PERIODO", "T");
                        }
                    }
                    if (parametros.FormaNovoContato > 0)
                    {
                        cmdIns.AddCampo("FORMA_CONTATO_NOVO", parametros.FormaNovoContato);
                    }

                }


                if (parametros.Reclamacao == "S")
                {
                    cmdIns.AddCampo("RECLAMACAO", "S");
                }
                // Only the exact empty string counts as absent, so a null Justificativa or
                // Atividade is still added as a column. NovaProvidencia defaults both to empty.
                if (parametros.Justificativa != "")
                {
                    cmdIns.AddCampo("JUSTIFICATIVA", parametros.Justificativa);
                }
                if (parametros.Atividade != "")
                {
                    cmdIns.AddCampo("COD_ATIVIDADE", parametros.Atividade);
                }
                con.ManipulasiData(CNPUtils.MontaSQLInsert(cmdIns));
                return;
            }

            // Type and subtype as chars: C and N normally, F and P for a lost sale, matching the
            // builder branch.
            char cTipo = 'C', cStatus = 'N';
            if (parametros.VendaPerdida == "S")
            {
                cTipo = 'F';
                cStatus = 'P';
            }

            // These placeholders are bound even when DataNovoContato is null. The SQL then
            // contains no matching parameters, so these values are not written.
            var tmelhorHorario = new DateTime(1899, 12, 30);
            var cmelhorPeriodo = Convert.ToChar("x");

            // Fills the model's DataProcessamento in place; FechaContato later reads the same
            // model.
            if (parametros.DataProcessamento == null)
            {
                parametros.DataProcessamento = DateTime.Now;
            }


            // The column list and the VALUES list are built in two passes that must test the same
            // conditions in the same order. Otherwise columns and values pair up wrongly.
            var sql = @"INSERT INTO CAC_PROVIDENCIA 
                        ( EMPRESA, REVENDA, CONTATO, POSSIBILIDADE_FECHAR, PROVIDENCIA,
                             USUARIO, AGENDA_TIPO_PROV, FORMA_CONTATO, TIPO_PROVIDENCIA,
                             SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA,
                             ATIVO_PASSIVO, USUARIO_ENCAMINHADO, TIPO_ATENDIMENTO, TENTATIVA_VALIDA";
            if (parametros.Motivo >= 0)
            {
                sql += @", MOTIVO";
            }
            if ((parametros.DataNovoContato).HasValue)
            {
                sql += @", DTA_NOVO_CONTATO, MELHOR_HORARIO, MELHOR_PERIODO";
                if (parametros.FormaNovoContato > 0)
                {
                    sql += @", FORMA_CONTATO_NOVO";
                }
            }
            if (parametros.Reclamacao == "S")
            {
                sql += @", RECLAMACAO";
            }
            if (parametros.Justificativa != "")
            {
                sql += @", JUSTIFICATIVA";
            }
            if (parametros.Atividade != "")
            {
                sql += @", COD_ATIVIDADE";
            }
            // POSSIBILIDADE_FECHAR 0, ATIVO_PASSIVO 'P' and TIPO_ATENDIMENTO 0 are written as
            // literals, in the positions matching the column list above.
            sql += @" )
                    VALUES (:Empresa, :Revenda, :Contato, 0, :numeroNovaProvidencia,
                        :Usuario, :AgendaTipoProvidencia, :FormaContato, :tipoProvidencia,
                        :subtipoProvidencia, :DataProcessamento, :DescricaoProvidencia,
                        'P', :usuarioEncaminhado, 0, :TentativaValida";
            if (parametros.Motivo >= 0)
            {
                sql += @", :Motivo";
            }
            if ((parametros.DataNovoContato).HasValue)
            {
                sql += @", :DataNovoContato, :melhorHorario, :melhorPeriodo";
                tmelhorHorario = new DateTime(1899, 12, 30, ((DateTime)parametros.DataNovoContato).Hour, ((DateTime)parametros.DataNovoContato).Minute, ((DateTime)parametros.DataNovoContato).Second);
                if (((DateTime)parametros.DataNovoContato).Hour <= 12)
                {
                    cmelhorPeriodo = 'M';
                }
                else
                {
                    if (((DateTime)parametros.DataNovoContato).Hour >= 18)
                    {
                        cmelhorPeriodo = 'N';
                    }
                    else
                    {
                        cmelhorPeriodo = 'T';
                    }
                }
                if (parametros.FormaNovoContato > 0)
                {
                    sql += @", :FormaNovoContato";
                }
            }
            if (parametros.Reclamacao == "S")
            {
                sql += @", :Reclamacao";
            }
            if (parametros.Justificativa != "")
            {
                sql += @", :Justificativa";
            }
            if (parametros.Atividade != "")
            {
                sql += @", :Atividade";
            }

            sql += @")";

            // Every possible parameter is supplied; those whose placeholders were not appended are
            // not referenced by the SQL text.
            base.DbContext.Execute(sql, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.Contato,
                numeroNovaProvidencia,
                parametros.Usuario,
                parametros.AgendaTipoProvidencia,
                parametros.FormaContato,
                tipoProvidencia = cTipo,
                subtipoProvidencia = cStatus,
                parametros.DataProcessamento,
                parametros.DescricaoProvidencia,
                usuarioEncaminhado = usuarioEncaminhadoNovaProvidencia,
                parametros.TentativaValida,
                parametros.Motivo,
                parametros.DataNovoContato,
                melhorHorario = tmelhorHorario,
                melhorPeriodo = cmelhorPeriodo,
                parametros.FormaNovoContato,
                parametros.Reclamacao,
                parametros.Justificativa,
                parametros.Atividade
            }, dbTransaction);
        }
        #endregion
        #region [M-BBDrabetixDealer]
        /// <summary>
        /// Reads the branch's SMS settings from CAC_PARAMETRO and the client's SMS consent and
        /// mobile number from FAT_CLIENTE. The two tables are listed without a join condition and
        /// each is filtered by its own key, so each matching parameter row is paired with each
        /// matching client row.
        /// </summary>
        public MelveLin.DTO.Models.Geral.IdentificadorClienteSMSModel ObtemDadosSmsDoCliente(int empresa, int revenda, int cliente)
        {
            var sql = @"SELECT CP.ENVIAR_MENSAGEM_SMS EnviarMensagemSms,
                                CP.FORMA_CONTATO_SMS FormaContatoSms,
                                FC.ACEITA_SMS AceitaSms, 
                                FC.PAIS_CELULAR PaisCelular, 
                                FC.DDD_CELULAR DddCelular, 
                                FC.CELULAR TelefoneCelular
                            FROM CAC_PARAMETRO CP, FAT_CLIENTE FC
                            WHERE CP.EMPRESA = :empresa AND CP.REVENDA = :revenda AND FC.CLIENTE = :cliente";

            return base.DbContext.Obter<IdentificadorClienteSMSModel>(sql, new { empresa, revenda, cliente });
        }

        /// <summary>
        /// Inserts an SMS providência with the next number and returns true when the insert
        /// affected a row. Type C, subtype N and ATIVO_PASSIVO P are fixed, and the user fills both
        /// USUARIO and USUARIO_ENCAMINHADO. A null SMS form becomes 0, a null country code becomes
        /// 55, and a null processing date becomes now.
        /// </summary>
        public bool GravaProvidenciaSMS(DadosIdentificacaoAtendimentoModel infoContato, string descricaoProvidencia, IdentificadorClienteSMSModel dadosSms,
                                            char tipoSms, DateTime? dataProcessamento)
        {
            // The number is read with the dbTransaction field, while the insert below is executed
            // without a transaction argument.
            long iProv = RetornaUltimaProvidenciaContato(infoContato.Empresa, infoContato.Revenda, infoContato.Contato) + 1;
            string sql = @"INSERT INTO CAC_PROVIDENCIA
                    ( EMPRESA, REVENDA, CONTATO, 
                      PROVIDENCIA, USUARIO, FORMA_CONTATO,
                      TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA,
                      DTA_PROVIDENCIA, DES_PROVIDENCIA, 
                      ATIVO_PASSIVO, USUARIO_ENCAMINHADO,
                      PAIS_CELULAR_SMS, DDD_CELULAR_SMS, CELULAR_SMS, TIPO_SMS) 
                VALUES (
                    :empresa, 
                    :revenda,
                    :contato,
                    :novaProvidencia,
                    :usuario,
                    :formaContato,
                    'C',
                    'N',
                    :dataProcessamento,
                    :descricaoProvidencia,
                    'P',
                    :usuario,
                    :paisCelular,
                    :dddCelular,
                    :telefoneCelular,
                    :tipoSms) ";
            return base.DbContext.Execute(sql, new
            {
                empresa = infoContato.Empresa,
                revenda = infoContato.Revenda,
                contato = infoContato.Contato,
                novaProvidencia = iProv,
                usuario = infoContato.Usuario,
                formaContato = dadosSms.FormaContatoSms.GetValueOrDefault(0),
                dataProcessamento = dataProcessamento.GetValueOrDefault(DateTime.Now),
                descricaoProvidencia = descricaoProvidencia,
                paisCelular = dadosSms.PaisCelular.GetValueOrDefault(55),
                dddCelular = dadosSms.DddCelular,
                telefoneCelular = dadosSms.TelefoneCelular,
                tipoSms = tipoSms
            }) > 0;
        }
        #endregion
        /// <summary>
        /// Returns a client's providência history from the last 1095 days, newest first. Users
        /// without the VisualizarHistorico permission see only rows of the filter's company and
        /// branch; users with it see every branch. Inner joins to contact, both users, department
        /// and contact form drop rows missing any of them, while the reason uses a left join and
        /// may be null.
        /// </summary>
        public List<HistoricoClienteRetorno> BuscaHistoricoCliente(HistoricoClienteConsulta filtro)
        {
            // A missing processing date is set to now on the filter object itself, so the caller
            // also sees it.
            if (!filtro.DataProcessamento.HasValue)
                filtro.DataProcessamento = DateTime.Now;

            //-- Gera uma data 3 anos atrás a partir da Data atual convertida em Ole para que o oracle tenha suporte
            DateTime novaDataProcessamento = DateTime.FromOADate(filtro.DataProcessamento.Value.ToOADate() - 1095);
            // Checked for the filter's user. The result only decides whether the company and
            // branch filter is appended below.
            bool PermissoVisualizarHistorico = new FuncoesGerais().PermissaoFuncao(filtro.Usuario, (int)eFuncao.VisualizarHistorico, null);
            var sql = $@"select PROV.EMPRESA as Empresa, 
                                PROV.REVENDA as Revenda, 
                                PROV.CONTATO as Contato, 
                                FORMA.DES_FORMA_CONTATO as DesFormaContato, 
                                CAC.CLIENTE as Cliente, 
                                PROV.DTA_PROVIDENCIA as DtaProvidencia, 
                                PROV.USUARIO as Usuario, 
                                PROV.DTA_NOVO_CONTATO as DtaNovoContato, 
                                USU.LOGIN as Login, 
                                PROV.AGENDA_TIPO_PROV as AgendaTipoProv, 
                                CAC.ORIGEM as Origem, 
                                USU2.LOGIN as UsuarioEncaminhado,       
                                PROV.DES_PROVIDENCIA as DesProvidencia, 
                                DEP.NOME_ABREV as NomeAbrev,
                                DEP.IDENTIFICACAO as Identificacao, 
                                MOT.DES_MOTIVO as DesMotivo, 
                                 case CAC.SITUACAO 
                                       when 'F' then 'Fechado'
                                       else 'Aberto' end Situacao 
                           from CAC_PROVIDENCIA PROV 
                              left join GER_MOTIVO MOT 
                                 on (PROV.EMPRESA = MOT.EMPRESA 
                                and PROV.REVENDA = MOT.REVENDA 
                                 and PROV.MOTIVO = MOT.MOTIVO), 
                                CAC_CONTATO CAC, 
                                GER_USUARIO USU, 
                                GER_USUARIO USU2, 
                                GER_DEPARTAMENTO DEP, 
                                CAC_FORMA_CONTATO FORMA 
                           where PROV.EMPRESA = CAC.EMPRESA 
                             and PROV.REVENDA = CAC.REVENDA 
                             and PROV.CONTATO = CAC.CONTATO 
                             and PROV.USUARIO = USU.USUARIO 
                             and PROV.USUARIO_ENCAMINHADO = USU2.USUARIO 
                           and CAC.EMPRESA = DEP.EMPRESA 
                             and CAC.REVENDA = DEP.REVENDA 
                             and CAC.DEPARTAMENTO = DEP.DEPARTAMENTO 
                           and PROV.EMPRESA = FORMA.EMPRESA 
                             and PROV.FORMA_CONTATO = FORMA.FORMA_CONTATO 
                             and PROV.DTA_PROVIDENCIA >= :novaDataProcessamento
                            and CAC.CLIENTE = :Cliente";
            if (!PermissoVisualizarHistorico)
            {
                sql += $@" AND CAC.EMPRESA = :Empresa 
                          AND CAC.REVENDA = :Revenda ";
            }
            sql += $@" order by PROV.DTA_PROVIDENCIA DESC, PROV.PROVIDENCIA DESC ";   
            return base.DbContext.ObterLista<HistoricoClienteRetorno>(sql, new { filtro.Empresa,filtro.Revenda, filtro.Cliente, novaDataProcessamento});
        }

        #region [CRM-Nissandealer-IncluirVisitaGerenciar]
        /// <summary>
        /// Inserts a visit providência with the next number, dated at the visit time. The contact
        /// form is the first returned form whose tipoFormaContato is "2", and First throws when
        /// there is none. Type C, subtype N, ATIVO_PASSIVO A and a fixed description are written,
        /// and the user is both author and forwarded user.
        /// </summary>
        public void IncluiProvidenciaDrabetixDealer(int empresa, int revenda, long contato, int usuario, DateTime dtaVisita)
        {
            var formaContatoList = new CacFormaContatoModulo().SelecionarFormaDeContato(empresa, true, false, false, "", false, true, false);
            var formaContato = formaContatoList.First(c => c.tipoFormaContato == "2").formaContato;
            long iProv = RetornaUltimaProvidenciaContato(empresa, revenda, contato) + 1;
            string sql = @"INSERT INTO CAC_PROVIDENCIA
                    ( EMPRESA, REVENDA, CONTATO, 
                      PROVIDENCIA, USUARIO, FORMA_CONTATO,
                      TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA,
                      DTA_PROVIDENCIA, DES_PROVIDENCIA, 
                      ATIVO_PASSIVO, USUARIO_ENCAMINHADO ) 
                VALUES (
                    :empresa, 
                    :revenda,
                    :contato,
                    :novaProvidencia,
                    :usuario,
                    :formaContato,
                    'C',
                    'N',
                    :dtaVisita,
                    'Registro de visita criado através do Drabetix Dealer Plus',
                    'A',
                    :usuario ) ";
            base.DbContext.Execute(sql, new { empresa, revenda, contato, novaProvidencia = iProv, usuario, formaContato, dtaVisita });
        }
        #endregion
        #region [CRM-Fabricas-SUPER-NEGOCIO-68880]
        /// <summary>
        /// Sets Model.Providencia to the next number and inserts the model through
        /// IncluiCacProvidencia. The number is read in the given transaction, which is also stored
        /// in dbTransaction. The cast to DbTransaction throws InvalidCastException for a
        /// transaction object that is not a DbTransaction.
        /// </summary>
        public void IncluiBrirazoProvidencia(CacProvidenciaColumnModel Model, IDbTransaction transaction)
        {
            Model.Providencia = RetornaUltimaProvidenciaContato(Model.Empresa, Model.Revenda, Model.Contato, transaction) + 1;
            IncluiCacProvidencia(Model, (System.Data.Common.DbTransaction)transaction);
        }
        #endregion
        #region [SUPERNEGOCIO-87710]
        /// <summary>
        /// Requires a providência with contact-form type 2 or 4 dated after midnight 30 days ago.
        /// With none, a 412 BeltaroException is thrown, so the method either returns true or
        /// throws. Example: the strict comparison excludes a row exactly at that midnight, while
        /// one a second later counts.
        /// </summary>
        public bool PermiteAlterarContatoFAA(int empresa, int revenda, long contato)
        {
            var sql = @"select PROV.PROVIDENCIA
                    from CAC_PROVIDENCIA PROV, CAC_FORMA_CONTATO CFC
                   where PROV.EMPRESA = CFC.EMPRESA
                     and PROV.FORMA_CONTATO = CFC.FORMA_CONTATO
                     and PROV.EMPRESA = :empresa
                     and PROV.REVENDA = :revenda
                     and PROV.CONTATO = :contato
                     and CFC.TIPO_FORMA_CONTATO in (2,4)
                     and PROV.DTA_PROVIDENCIA > :dataConsulta ";
            if (string.IsNullOrEmpty(base.DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, contato, dataConsulta = DateTime.Now.AddDays(-30).Date })))
                throw new MelveLin.ExceptionManager.BeltaroException("Cliente não possui atendimento pessoal nos últimos 30 dias.", null, 412);
            return true;
        }
        #endregion

        #region [CRM-CrmProvidencia_BuscaProvidencia]
        /// <summary>
        /// Lists a branch's providências with the names of the author and the forwarded user, taken
        /// from GER_USUARIO subqueries. The contact, forwarded-user and complaint filters are
        /// appended only when non-null, and the request object itself supplies the parameter
        /// values.
        /// </summary>
        public List<BuscaProvidenciasResult> BuscaProvidencias(BuscaProvidenciasRequest request)
        {
            var sql = $@"SELECT CPR.EMPRESA Empresa, 
                       CPR.REVENDA Revenda, 
                       CPR.CONTATO Contato, 
                       CPR.PROVIDENCIA Providencia, 
                       CPR.DTA_PROVIDENCIA DtaProvidencia, 
                       CPR.USUARIO Usuario, 
                       (SELECT GU.NOME 
                          FROM GER_USUARIO GU 
                         WHERE GU.USUARIO = CPR.USUARIO) NomeUsuAbriu, 
                       CPR.USUARIO_ENCAMINHADO UsuarioEncaminhado, 
                       (SELECT GU.NOME 
                          FROM GER_USUARIO GU 
                         WHERE GU.USUARIO = CPR.USUARIO_ENCAMINHADO) NomeUsuEncaminhado, 
                       CPR.DES_PROVIDENCIA DesProvidencia
                  FROM CAC_PROVIDENCIA CPR 
                 WHERE CPR.EMPRESA = :Empresa
                   AND CPR.REVENDA = :Revenda ";
            if (request.Contato != null)
                sql += $" AND CPR.CONTATO = :Contato ";
            if (request.UsuarioEncaminhado != null)
                sql += $" AND CPR.USUARIO_ENCAMINHADO = :UsuarioEncaminhado ";
            if (request.Reclamacao != null)
                sql += $" AND CPR.RECLAMACAO = :Reclamacao ";
            return base.DbContext.ObterLista<BuscaProvidenciasResult>(sql, request);
        }
        #endregion

        #region [CRM-Crm_AtualizaAcaoCorretiva]
        /// <summary>
        /// Overwrites the four corrective-action fields on the one providência identified by the
        /// full key in the request; when nothing matches, nothing is updated.
        /// </summary>
        public void AtualizaAcaoCorretiva(AtualizaAcaoCorretivaRequest model)
        {
            var sql = @"UPDATE CAC_PROVIDENCIA SET 
                                    DES_JUSTIFICATIVA_ACAO = :DesJustificativaAcao,
                                    DES_ACAO_CORRETIVA = :DesAcaoCorretiva,
                                    PRAZO_ACAO_CORRETIVA = :PrazoAcaoCorretiva,
                                    RESPONSAVEL_ACAO = :ResponsavelAcao  
                        where EMPRESA = :Empresa and 
                                REVENDA = :Revenda and 
                                CONTATO = :Contato and 
                                PROVIDENCIA = :Providencia";
            base.DbContext.Execute(sql, model);
        }
        #endregion

        #region [CRM-Crm_NovaProvidenciaVendaDireta]
        /// <summary>
        /// Inserts a direct-sale providência with the next number: type F, subtype R, the fixed
        /// description VENDA DIRETA and ATIVO_PASSIVO P. usuarioProvidencia becomes the author and
        /// usuarioOriginal the forwarded user.
        /// </summary>
        public void NovaProvidenciaVendaDireta(int empresa, int revenda, int contato, int usuarioProvidencia, 
                                              int formaContato, DateTime dtaProvidencia, int usuarioOriginal, IDbTransaction? transaction = null)
        {
            // The overload called here stores the transaction in dbTransaction, and the next line
            // sets it again, so later calls on this instance keep using it.
            var UltimaProvidenciaContato = RetornaUltimaProvidenciaContato(empresa, revenda, contato, transaction) + 1;
            dbTransaction = transaction;
            base.DbContext.Execute(@"INSERT INTO	CAC_PROVIDENCIA 
			(EMPRESA,REVENDA,CONTATO,PROVIDENCIA,USUARIO,FORMA_CONTATO,
			TIPO_PROVIDENCIA,SUB_TIPO_PROVIDENCIA,DTA_PROVIDENCIA,
			DES_PROVIDENCIA,ATIVO_PASSIVO,USUARIO_ENCAMINHADO)
			VALUES
			(:empresa,:revenda,:contato,:providencia,
			:usuarioProvidencia,:formaContato,'F','R',
			:dtaProvidencia,'VENDA DIRETA','P',:usuarioOriginal)", new
            {
                empresa,
                revenda,
                contato,
                providencia = UltimaProvidenciaContato,
                usuarioProvidencia,
                dtaProvidencia,
                formaContato,
                usuarioOriginal
            }, dbTransaction);
        }
        #endregion

        #region [CRM-CacSMS_ObterProvidenciaSms]

        /// <summary>
        /// Reads one providência's SMS data by full key. The country, area code and number are
        /// aliased to the Db properties, and the description becomes the message text.
        /// </summary>
        public EnvioSMSModel ObterProvidenciaSMS(int empresa, int revenda, long contato, long providencia, IDbTransaction? transaction = null)
        {
            var sql = @"
                        SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PAIS_CELULAR_SMS DdiDb,
                               DDD_CELULAR_SMS DddDb,
                               CELULAR_SMS CelularDb,
                               DES_PROVIDENCIA Mensagem, 
                               DTA_PROVIDENCIA DtaHora, 
                               SMS SmsId
                        FROM CAC_PROVIDENCIA
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND CONTATO = :Contato
                          AND PROVIDENCIA = :Providencia
                        ";
            return base.DbContext.Obter<EnvioSMSModel>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Providencia = providencia
            }, transaction);
        }

        /// <summary>
        /// Sets the status and send time. The SMS id column is added only when SmsId has a value,
        /// so an existing id is kept when none is given.
        /// </summary>
        public void AtualizaStatusSMS(AtualizaStatusSMSModel parametros, IDbTransaction? transaction = null)
        {
            var sql = @"UPDATE CAC_PROVIDENCIA 
                        SET STATUS_SMS = :Status,
                        DTA_ENVIO_SMS  = :DtaHora";
            if (parametros.SmsId.HasValue)
                sql += ", SMS = :SmsId ";
            sql += @" WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda 
                        AND CONTATO = :Contato
                        AND PROVIDENCIA = :Providencia";
            base.DbContext.Execute(sql, parametros, transaction);
        }
        #endregion

        #region [CRM-ObtemMaximoProvidencia]
        /// <summary>
        /// Returns the contact's highest number, or null when it has none;
        /// RetornaUltimaProvidenciaContato turns that case into 0 instead.
        /// </summary>
        public int? ObtemMaximoProvidencia(int empresa, int revenda, long contato, IDbTransaction? transaction = null)
        {
            return base.DbContext.ObterScalar<int?>($"Select max(PROVIDENCIA)\n                                                    from CAC_PROVIDENCIA\n                                                   where EMPRESA = :empresa\n                                                     and REVENDA = :revenda\n                                                     and CONTATO = :contato"
                , new { empresa, revenda, contato }, transaction);
        }
        #endregion

        #region [CRM_InsereCacProvidenciaOS]
        /// <summary>
        /// Inserts a providência with a number the caller chooses: type C, subtype R and the fixed
        /// description CANCELAMENTO DE NF. usuarioResp is the author and the nullable usuario the
        /// forwarded user.
        /// </summary>
        public void InsereDadosCacProvidenciaOS(int empresa, int revenda, long contato, int nroProvidencia, int usuarioResp, int formaContato,
                                                DateTime dtaReabertura, int? usuario, IDbTransaction transaction = null)
        {
            base.DbContext.Execute(@$"INSERT INTO CAC_PROVIDENCIA
                                                     (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, TIPO_PROVIDENCIA,
                                                      SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA, ATIVO_PASSIVO, USUARIO_ENCAMINHADO)
                                              values (:empresa, :revenda, :contato, :nroProvidencia, :usuarioResp, :formaContato, 'C', 'R',
                                                      :dtaReabertura, 'CANCELAMENTO DE NF', 'P', :usuario)",
            new
            {
                empresa,
                revenda,
                contato,
                nroProvidencia,
                usuarioResp,
                formaContato,
                dtaReabertura,
                usuario
            }, transaction);
        }
        #endregion

        #region [CRM-CacProvidencia_ObterProvidencia]
        /// <summary>
        /// Returns the number of a providência flagged as a complaint for the contact, or null when
        /// there is none. The query has no ORDER BY, so with several flagged rows the one returned
        /// is not fixed.
        /// </summary>
        public long? BuscaProvidenciaReclamacao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return base.DbContext.ObterScalar<long?>($"Select PROVIDENCIA\n                                                    from CAC_PROVIDENCIA\n                                                   where EMPRESA = :empresa\n                                                     and REVENDA = :revenda\n                                                     and CONTATO = :contato\n                                                     and RECLAMACAO = 'S' "
                , new { empresa, revenda, contato }, transaction);
        }
        #endregion

        #region [CRM_CriaRegistroCacProvidencia]
        /// <summary>
        /// Inserts a full row from the model. A Providencia of 0 is replaced by the next number,
        /// read in the given transaction, which the overload also stores in dbTransaction; any
        /// other value is kept as given. The column list matches what
        /// ObterRegistroProvidenciaPorContato reads into the same model type. A read row can
        /// therefore be written back as a new row after its Providencia is set to 0.
        /// </summary>
        public void CriaRegistroCacProvidencia(CacProvidenciaCompletaModel registro, IDbTransaction transaction = null)
        {
            if (registro.Providencia == 0)
                registro.Providencia = RetornaUltimaProvidenciaContato(registro.Empresa, registro.Revenda, registro.Contato, transaction) + 1;

            var sql = @"INSERT INTO CAC_PROVIDENCIA (
			EMPRESA,
			REVENDA,
			CONTATO,
			PROVIDENCIA,
			USUARIO,
			FORMA_CONTATO,
			TIPO_PROVIDENCIA,
			SUB_TIPO_PROVIDENCIA,
			DTA_PROVIDENCIA,
			DES_PROVIDENCIA,
			ATIVO_PASSIVO,
			USUARIO_ENCAMINHADO,
			DTA_NOVO_CONTATO,
			MELHOR_HORARIO,
			FORMA_CONTATO_NOVO,
			MELHOR_PERIODO,
			MARCA,
			MOTIVO,
			CONCESSIONARIA,
			VEICULO,
			VENDEDOR,
			TIPO_ATENDIMENTO,
			RECLAMACAO,
			TIPO_MENSAGEM_ENVIADA,
			VLR_NEGOCIADO,
			LOCAL_ENTREGA,
			RESPONSAVEL_ENTREGA,
			RESPONSAVEL_MANUTENCAO,
			RESPONSAVEL_PESQUISA,
			VLR_VENDA_PERDIDA,
			CONCORRENTE,
			DES_CONDICAO_PAGAMENTO,
			CLIENTE,
			CONTATO_CLIENTE,
			OV_CONCESSIONARIO,
			OV_NOVO_PRODUTO,
			OV_ENTENDER,
			OV_DESPERTAR,
			OV_ATUALIZAR,
			OV_CONVIDAR,
			OV_OUTROS,
			PREPARACAO_VISITA,
			CONFIRMACAO,
			RESULTADO_OK,
			PREPARACAO_OK,
			FICHA_ATUALIZADA,
			FROTA_ATUALIZADA,
			TIPO_FROTA,
			PARTICIPA_NEGOCIACAO,
			NEGOCIACAO,
			OFERTADO,
			OFERTADO_OUTROS,
			JUSTIFICATIVA,
			PLANO_ACAO,
			QTD_CONCORRENTE,
			PRAZO_PAGTO_CONCORRENTE,
			DTA_COMPRA_CONCORRENTE,
			TAXA_CONCORRENTE,
			ICMS_CONCORRENTE,
			FATURAMENTO_CONCORRENTE,
			SEGUIMENTO_CONCORRENTE,
			PROVIDENCIA_ENCERRADA,
			DTA_FECHAMENTO,
			DTA_ORIGINAL,
			DES_CONDICAO_PROPOSTA,
			DTA_VENDA_PERDIDA,
			MOTIVO2,
			MOTIVO3,
			WALK_AROUND,
			CUSTO_BENEFICIO,
			DEMONSTRACAO,
			RELACIONAMENTO_CLIENTE,
			EXPERIENCIA_CLIENTE,
			VENDA_PERDIDA_CONFIRMADA,
			OV_FOLLOW_UP,
			OV_SATISFACAO,
			OV_SOLUCAO_PROB,
			OV_ACOMPANHAMENTO,
			OV_PROSPECCAO_PECAS,
			OV_AVAL_CONTRATO,
			OV_MANUTENCAO_PREV,
			OV_APRESENTAR_SERVICO,
			OV_LANCAMENTO_PRODUTO,
			TIPO_TRANSACAO,
			QTD_PARCELA_CONSORCIO,
			MOTIVO_ESCOLHA_CONSORCIO,
			PLANO_CONSORCIO,
			TAXA_ADM_CONSORCIO,
			TIPO_QUOTA_CONSORCIO,
			EXPECTATICA_CONSORCIO,
			RECEPTIVIDADE,
			POSSIBILIDADE_FECHAR,
			DTA_VISITA_REALIZADA,
			NRO_REAGENDAMENTO,
			OV_CONSORCIO,
			OV_NEGOCIACAO_FECHAMENTO,
			OV_APRESENTAR_PROPOSTA,
			OV_ASSUNTOS_PENDENTES,
			OV_AVALIAR_POTENCIAL,
			OV_BANCO,
			OV_PROSPECCAO,
			NRO_ANTECIPACAO,
			STATUS_CONTATO,
			TENTATIVA_VALIDA,
			VISITA_MANUAL,
			TIPO_TRAFEGO,
			SMS,
			PAIS_CELULAR_SMS,
			DDD_CELULAR_SMS,
			CELULAR_SMS,
			DTA_ENVIO_SMS,
			STATUS_SMS,
			TIPO_SMS,
			AGENDA_TIPO_PROV,
			DES_ACAO_CORRETIVA,
			DES_JUSTIFICATIVA_ACAO,
			PRAZO_ACAO_CORRETIVA,
			RESPONSAVEL_ACAO,
			SEXO,
			PART_VENDA,
			MOTIVO_NAO_VENDA,
			COD_ATIVIDADE,
			RESGATE_SVT,
			DES_MOTIVO_SVT_OUTROS)
			VALUES (
			:Empresa,
			:Revenda,
			:Contato,
			:Providencia,
			:Usuario,
			:FormaContato,
			:TipoProvidencia,
			:SubTipoProvidencia,
			:DtaProvidencia,
			:DesProvidencia,
			:AtivoPassivo,
			:UsuarioEncaminhado,
			:DtaNovoContato,
			:MelhorHorario,
			:FormaContatoNovo,
			:MelhorPeriodo,
			:Marca,
			:Motivo,
			:Concessionaria,
			:Veiculo,
			:Vendedor,
			:TipoAtendimento,
			:Reclamacao,
			:TipoMensagemEnviada,
			:VlrNegociado,
			:LocalEntrega,
			:ResponsavelEntrega,
			:ResponsavelManutencao,
			:ResponsavelPesquisa,
			:VlrVendaPerdida,
			:Concorrente,
			:DesCondicaoPagamento,
			:Cliente,
			:ContatoCliente,
			:OvConcessionario,
			:OvNovoProduto,
			:OvEntender,
			:OvDespertar,
			:OvAtualizar,
			:OvConvidar,
			:OvOutros,
			:PreparacaoVisita,
			:Confirmacao,
			:ResultadoOk,
			:PreparacaoOk,
			:FichaAtualizada,
			:FrotaAtualizada,
			:TipoFrota,
			:ParticipaNegociacao,
			:Negociacao,
			:Ofertado,
			:OfertadoOutros,
			:Justificativa,
			:PlanoAcao,
			:QtdConcorrente,
			:PrazoPagtoConcorrente,
			:DtaCompraConcorrente,
			:TaxaConcorrente,
			:IcmsConcorrente,
			:FaturamentoConcorrente,
			:SeguimentoConcorrente,
			:ProvidenciaEncerrada,
			:DtaFechamento,
			:DtaOriginal,
			:DesCondicaoProposta,
			:DtaVendaPerdida,
			:Motivo2,
			:Motivo3,
			:WalkAround,
			:CustoBeneficio,
			:Demonstracao,
			:RelacionamentoCliente,
			:ExperienciaCliente,
			:VendaPerdidaConfirmada,
			:OvFollowUp,
			:OvSatisfacao,
			:OvSolucaoProb,
			:OvAcompanhamento,
			:OvProspeccaoPecas,
			:OvAvalContrato,
			:OvManutencaoPrev,
			:OvApresentarServico,
			:OvLancamentoProduto,
			:TipoTransacao,
			:QtdParcelaConsorcio,
			:MotivoEscolhaConsorcio,
			:PlanoConsorcio,
			:TaxaAdmConsorcio,
			:TipoQuotaConsorcio,
			:ExpectaticaConsorcio,
			:Receptividade,
			:PossibilidadeFechar,
			:DtaVisitaRealizada,
			:NroReagendamento,
			:OvConsorcio,
			:OvNegociacaoFechamento,
			:OvApresentarProposta,
			:OvAssuntosPendentes,
			:OvAvaliarPotencial,
			:OvBanco,
			:OvProspeccao,
			:NroAntecipacao,
			:StatusContato,
			:TentativaValida,
			:VisitaManual,
			:TipoTrafego,
			:Sms,
			:PaisCelularSms,
			:DddCelularSms,
			:CelularSms,
			:DtaEnvioSms,
			:StatusSms,
			:TipoSms,
			:AgendaTipoProv,
			:DesAcaoCorretiva,
			:DesJustificativaAcao,
			:PrazoAcaoCorretiva,
			:ResponsavelAcao,
			:Sexo,
			:PartVenda,
			:MotivoNaoVenda,
			:CodAtividade,
			:ResgateSvt,
			:DesMotivoSvtOutros)";

            base.DbContext.Execute(sql, registro, transaction);
        }
        #endregion

        #region [CRM-CacProvidencia_SelecionaMaximoProvidencia]
        /// <summary>
        /// Reads the contact's highest number as an int in the given transaction, without storing
        /// that transaction in dbTransaction.
        /// </summary>
        public int SelecionaMaximoProvidencia(int empresa, int revenda, long contato, IDbTransaction? transaction = null)
        {
            return base.DbContext.ObterScalar<int>(@"SELECT max(PROVIDENCIA) 
                                                   from CAC_PROVIDENCIA
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }
        #endregion

        #region [CRM-CacProvidencia_InsereCacProvidenciaNaoCompareceu]
        /// <summary>
        /// Inserts a providência built entirely from the request, including its number and type
        /// codes; nothing is computed here.
        /// </summary>
        public void InsereCacProvidenciaNaoCompareceu(InsereCacProvidenciaNaoCompareceu request, IDbTransaction? transaction = null)
        {
            base.DbContext.Execute(@"INSERT INTO CAC_PROVIDENCIA (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, TIPO_PROVIDENCIA,
                                                              SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA, ATIVO_PASSIVO, USUARIO_ENCAMINHADO)
                                                      values (:Empresa, :Revenda, :Contato, :NroProvidencia, :Usuario, :FormaContato, :TipoProvidencia,
                                                              :SubTipoProvidencia, :DtaProvidencia, :DesProvidencia, :AtivoPassivo, :UsuarioEncaminhado)",
                request, transaction);
        }
        #endregion

        /// <summary>
        /// Fixed in-memory list of six subtype ids, 0 to 5, each with its description; there is no
        /// database access.
        /// </summary>
        public List<ListaFixaSubtipoProvidenciaResult> RetornaListaFixaSubtipoProvidencia()
        {
            return new List<ListaFixaSubtipoProvidenciaResult>
            {
                new ListaFixaSubtipoProvidenciaResult {
                    IdSubtipoProvidencia = 0,
                    DescricaoSubtipoProvidencia = "Caído"
                },
                new ListaFixaSubtipoProvidenciaResult  {
                    IdSubtipoProvidencia = 1,
                    DescricaoSubtipoProvidencia = "Não Realizado"
                },
                new ListaFixaSubtipoProvidenciaResult  {
                    IdSubtipoProvidencia = 2,
                    DescricaoSubtipoProvidencia = "Normal"
                },
                new ListaFixaSubtipoProvidenciaResult  {
                    IdSubtipoProvidencia = 3,
                    DescricaoSubtipoProvidencia = "Perdido"
                },
                new ListaFixaSubtipoProvidenciaResult  {
                    IdSubtipoProvidencia = 4,
                    DescricaoSubtipoProvidencia = "Realizado"
                },
                new ListaFixaSubtipoProvidenciaResult  {
                    IdSubtipoProvidencia = 5,
                    DescricaoSubtipoProvidencia = "Rotina"
                },
            };
        }

        /// <summary>
        /// Reads every column of every providência of the contact, mapped by alias to
        /// CacProvidenciaCompletaModel. The query has no ORDER BY, so the row order is whatever the
        /// database returns.
        /// </summary>
        public List<CacProvidenciaCompletaModel> ObterRegistroProvidenciaPorContato(int empresa, int revenda, long contato, IDbTransaction? transaction = null)
        {
            string sql = $@"  SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						PROVIDENCIA Providencia,
						USUARIO Usuario,
						FORMA_CONTATO FormaContato,
						TIPO_PROVIDENCIA TipoProvidencia,
						SUB_TIPO_PROVIDENCIA SubTipoProvidencia,
						DTA_PROVIDENCIA DtaProvidencia,
						DES_PROVIDENCIA DesProvidencia,
						ATIVO_PASSIVO AtivoPassivo,
						USUARIO_ENCAMINHADO UsuarioEncaminhado,
						DTA_NOVO_CONTATO DtaNovoContato,
						MELHOR_HORARIO MelhorHorario,
						FORMA_CONTATO_NOVO FormaContatoNovo,
						MELHOR_PERIODO MelhorPeriodo,
						MARCA Marca,
						MOTIVO Motivo,
						CONCESSIONARIA Concessionaria,
						VEICULO Veiculo,
						VENDEDOR Vendedor,
						TIPO_ATENDIMENTO TipoAtendimento,
						RECLAMACAO Reclamacao,
						TIPO_MENSAGEM_ENVIADA TipoMensagemEnviada,
						VLR_NEGOCIADO VlrNegociado,
						LOCAL_ENTREGA LocalEntrega,
						RESPONSAVEL_ENTREGA ResponsavelEntrega,
						RESPONSAVEL_MANUTENCAO ResponsavelManutencao,
						RESPONSAVEL_PESQUISA ResponsavelPesquisa,
						VLR_VENDA_PERDIDA VlrVendaPerdida,
						CONCORRENTE Concorrente,
						DES_CONDICAO_PAGAMENTO DesCondicaoPagamento,
						CLIENTE Cliente,
						CONTATO_CLIENTE ContatoCliente,
						OV_CONCESSIONARIO OvConcessionario,
						OV_NOVO_PRODUTO OvNovoProduto,
						OV_ENTENDER OvEntender,
						OV_DESPERTAR OvDespertar,
						OV_ATUALIZAR OvAtualizar,
						OV_CONVIDAR OvConvidar,
						OV_OUTROS OvOutros,
						PREPARACAO_VISITA PreparacaoVisita,
						CONFIRMACAO Confirmacao,
						RESULTADO_OK ResultadoOk,
						PREPARACAO_OK PreparacaoOk,
						FICHA_ATUALIZADA FichaAtualizada,
						FROTA_ATUALIZADA FrotaAtualizada,
						TIPO_FROTA TipoFrota,
						PARTICIPA_NEGOCIACAO ParticipaNegociacao,
						NEGOCIACAO Negociacao,
						OFERTADO Ofertado,
						OFERTADO_OUTROS OfertadoOutros,
						JUSTIFICATIVA Justificativa,
						PLANO_ACAO PlanoAcao,
						QTD_CONCORRENTE QtdConcorrente,
						PRAZO_PAGTO_CONCORRENTE PrazoPagtoConcorrente,
						DTA_COMPRA_CONCORRENTE DtaCompraConcorrente,
						TAXA_CONCORRENTE TaxaConcorrente,
						ICMS_CONCORRENTE IcmsConcorrente,
						FATURAMENTO_CONCORRENTE FaturamentoConcorrente,
						SEGUIMENTO_CONCORRENTE SeguimentoConcorrente,
						PROVIDENCIA_ENCERRADA ProvidenciaEncerrada,
						DTA_FECHAMENTO DtaFechamento,
						DTA_ORIGINAL DtaOriginal,
						DES_CONDICAO_PROPOSTA DesCondicaoProposta,
						DTA_VENDA_PERDIDA DtaVendaPerdida,
						MOTIVO2 Motivo2,
						MOTIVO3 Motivo3,
						WALK_AROUND WalkAround,
						CUSTO_BENEFICIO CustoBeneficio,
						DEMONSTRACAO Demonstracao,
						RELACIONAMENTO_CLIENTE RelacionamentoCliente,
						EXPERIENCIA_CLIENTE ExperienciaCliente,
						VENDA_PERDIDA_CONFIRMADA VendaPerdidaConfirmada,
						OV_FOLLOW_UP OvFollowUp,
						OV_SATISFACAO OvSatisfacao,
						OV_SOLUCAO_PROB OvSolucaoProb,
						OV_ACOMPANHAMENTO OvAcompanhamento,
						OV_PROSPECCAO_PECAS OvProspeccaoPecas,
						OV_AVAL_CONTRATO OvAvalContrato,
						OV_MANUTENCAO_PREV OvManutencaoPrev,
						OV_APRESENTAR_SERVICO OvApresentarServico,
						OV_LANCAMENTO_PRODUTO OvLancamentoProduto,
						TIPO_TRANSACAO TipoTransacao,
						QTD_PARCELA_CONSORCIO QtdParcelaConsorcio,
						MOTIVO_ESCOLHA_CONSORCIO MotivoEscolhaConsorcio,
						PLANO_CONSORCIO PlanoConsorcio,
						TAXA_ADM_CONSORCIO TaxaAdmConsorcio,
						TIPO_QUOTA_CONSORCIO TipoQuotaConsorcio,
						EXPECTATICA_CONSORCIO ExpectaticaConsorcio,
						RECEPTIVIDADE Receptividade,
						POSSIBILIDADE_FECHAR PossibilidadeFechar,
						DTA_VISITA_REALIZADA DtaVisitaRealizada,
						NRO_REAGENDAMENTO NroReagendamento,
						OV_CONSORCIO OvConsorcio,
						OV_NEGOCIACAO_FECHAMENTO OvNegociacaoFechamento,
						OV_APRESENTAR_PROPOSTA OvApresentarProposta,
						OV_ASSUNTOS_PENDENTES OvAssuntosPendentes,
						OV_AVALIAR_POTENCIAL OvAvaliarPotencial,
						OV_BANCO OvBanco,
						OV_PROSPECCAO OvProspeccao,
						NRO_ANTECIPACAO NroAntecipacao,
						STATUS_CONTATO StatusContato,
						TENTATIVA_VALIDA TentativaValida,
						VISITA_MANUAL VisitaManual,
						TIPO_TRAFEGO TipoTrafego,
						SMS Sms,
						PAIS_CELULAR_SMS PaisCelularSms,
						DDD_CELULAR_SMS DddCelularSms,
						CELULAR_SMS CelularSms,
						DTA_ENVIO_SMS DtaEnvioSms,
						STATUS_SMS StatusSms,
						TIPO_SMS TipoSms,
						AGENDA_TIPO_PROV AgendaTipoProv,
						DES_ACAO_CORRETIVA DesAcaoCorretiva,
						DES_JUSTIFICATIVA_ACAO DesJustificativaAcao,
						PRAZO_ACAO_CORRETIVA PrazoAcaoCorretiva,
						RESPONSAVEL_ACAO ResponsavelAcao,
						SEXO Sexo,
						PART_VENDA PartVenda,
						MOTIVO_NAO_VENDA MotivoNaoVenda,
						COD_ATIVIDADE CodAtividade,
						RESGATE_SVT ResgateSvt,
						DES_MOTIVO_SVT_OUTROS DesMotivoSvtOutros
					FROM CAC_PROVIDENCIA 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND CONTATO = :contato";

            return base.DbContext.ObterLista<CacProvidenciaCompletaModel>(sql, new
            {
                empresa,
                revenda,
                contato
            }, 
            transaction: transaction);
        }
        /// <summary>
        /// Builds the rows of the providências tab. Each stored providência becomes one result with
        /// its dates, value, description and the login names of author and forwarded user, plus a
        /// situation text and a temperature label. A contact with no providências returns an empty
        /// list.
        /// </summary>
        public List<InicializaAbaProvidenciasResult> InicializaAbaProvidenciasContatosInteresses(int empresa, int revenda, long contato)
        {
            var gerUsuarioModulo = new GerUsuarioModulo();
            var lstResult = new List<InicializaAbaProvidenciasResult>();
            var buscaProvidencia = ObterRegistroProvidenciaPorContato(empresa, revenda, contato);

            if (buscaProvidencia.Any())
            {
                foreach (var providencia in buscaProvidencia)
                {
                    var linhaResult = new InicializaAbaProvidenciasResult
                    {
                        DtaProvidencia = providencia.DtaProvidencia,
                        Providencia = providencia.Providencia,
                        VlrNegociado = providencia.VlrNegociado,
                        NomeUsuarioEncaminhado = gerUsuarioModulo.RetornaLogin(providencia.UsuarioEncaminhado),
                        NomeUsuario = gerUsuarioModulo.RetornaLogin(providencia.Usuario),
                        StatusContato = providencia.StatusContato,
                        Reclamacao = providencia.Reclamacao,
                        DesProvidencia = providencia.DesProvidencia,

                    };

                    // Type C reads Aberta for providência 1 and Continuação for later ones; S
                    // reads Suspensa and F reads Fechada. Any other type leaves Situacao unset.
                    switch (providencia.TipoProvidencia)
                    {
                        case 'C':
                            linhaResult.Situacao = providencia.Providencia == 1 ? "Aberta" : "Continuação";
                            break;
                        case 'S':
                            linhaResult.Situacao = "Suspensa";
                            break;
                        case 'F':
                            linhaResult.Situacao = "Fechada";
                            break;
                        default:
                            break;
                    }

                    // Probabilities 0 to 3 map to a label followed by four spaces and the number;
                    // 2 gives "Quente    2". Other values leave Temperatura unset.
                    switch (providencia.PossibilidadeFechar)
                    {
                        case 0:
                            linhaResult.Temperatura = $"Frio    {providencia.PossibilidadeFechar}";
                            break;
                        case 1:
                            linhaResult.Temperatura = $"Morno    {providencia.PossibilidadeFechar}";
                            break;
                        case 2:
                            linhaResult.Temperatura = $"Quente    {providencia.PossibilidadeFechar}";
                            break;
                        case 3:
                            linhaResult.Temperatura = $"Super-Quente    {providencia.PossibilidadeFechar}";
                            break;
                        default:
                            break;
                    }
                    lstResult.Add(linhaResult);
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Sets the delete button and the description caption. Delete needs the
        /// BtnExcluirProvidencia permission and a selected providência that is not a complaint. The
        /// caption is evaluated only for situation A, and a null model returns the defaults.
        /// </summary>
        public InicializaComponentesAbaProvidenciaContatosInteresseResult InicializaComponentesAbaProvidenciaContatosInteresse(InicializaComponentesAbaProvidenciaContatosInteresseRequest model)
        {
            var result = new InicializaComponentesAbaProvidenciaContatosInteresseResult();
            if (model != null)
            {
                result.ButtonExcluirProvidenciaEnabled = new FuncoesGerais().PermissaoFuncao(model.Usuario, (int)eFuncao.BtnExcluirProvidencia, null) && model.PrivdenciaSelecionada.Reclamacao != 'S';

                if (model.Situacao == 'A')
                {
                    ValidaCaptionPainelProvidenciaContatosInteresses(model, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Método para alterar o nome da caption do campo da anotação
        /// </summary>
        private void ValidaCaptionPainelProvidenciaContatosInteresses(InicializaComponentesAbaProvidenciaContatosInteresseRequest model, InicializaComponentesAbaProvidenciaContatosInteresseResult result)
        {
            // With UtilizaWCD, a selected complaint row gets the caption Diagnóstico:, and any
            // other row gets Solução: when the contact has a complaint row. Without UtilizaWCD the
            // caption is never changed.
            if (model.PrivdenciaSelecionada.Reclamacao == 'S')
            {
                if (model.UtilizaWCD)
                {
                    result.PainelDescProvidenciaCaption = "Diagnóstico:";
                }
            }
            else
            {
                if (model.UtilizaWCD)
                {
                    if (PossuiProvidenciaReclamacao(model.Empresa, model.Revenda, model.Contato) != null)
                    {
                        result.PainelDescProvidenciaCaption = "Solução:";
                    }
                }
            }
        }

        /// <summary>
        /// Returns CONTATO from one of the contact's complaint rows, or null when there is none;
        /// the caller uses it only as a has-complaint flag.
        /// </summary>
        public int? PossuiProvidenciaReclamacao(int empresa, int revenda, long contato)
        {
            var sql = @" Select CONTATO from CAC_PROVIDENCIA
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and CONTATO = :contato
                      and RECLAMACAO = 'S' ";
            return base.DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato });
        }
        #region [CRM_AlteraDescricaoProvidencia]
        /// <summary>
        /// Reassigns one providência to the given user and rewrites its description with the user's
        /// number and name. Example: user 7 whose name is N gives "REF. AO FECHAMENTO DA ORDEM DE
        /// SERVIÇO. USUARIO: 7 - N".
        /// </summary>
        public void AtualizaUsuarioDesProvidencia(int empresa, int revenda, int usuario, long contato, int nroProvidencia, IDbTransaction? transaction = null)
        {
            string nomeUsuario = new GerUsuarioModulo().ObterNomeUsuario(usuario);
            var descricao = $@"REF. AO FECHAMENTO DA ORDEM DE SERVIÇO. USUARIO: {usuario} - {nomeUsuario}";

            var sql = $@"update CAC_PROVIDENCIA 
                                            set USUARIO = :usuario,
                                                DES_PROVIDENCIA = :descricao 
                         where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and PROVIDENCIA = :nroProvidencia";
            base.DbContext.Execute(sql, new { empresa, revenda, usuario, contato, nroProvidencia, descricao }, transaction);
        }
        #endregion
        #region [CRM_ObterRegistrosEnvioVisitasRennotia]
        /// <summary>
        /// Selects a branch's providências for the visits export, together with client and contact
        /// data. In manual mode the requested dates and client filter the rows. In automatic mode
        /// only unsent rows from Data onward are returned.
        /// </summary>
        public List<ObterRegistrosEnvioVisitasRennotia> ObterRegistrosEnvioVisitasRennotia(DateTime data, RennotiaParametroVisitasModel request, IDbTransaction? transaction = null)
        {
            // Chooses the dialect name that CNPUtils.DataHoraPSql needs for the date literals
            // below.
            var banco = base.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            string sql = @" SELECT CP.EMPRESA Empresa,
                                CP.REVENDA Revenda,
                                CP.CONTATO Contato,
                                CP.PROVIDENCIA Providencia,
                                CP.DTA_PROVIDENCIA DtaProvidencia,   
                                FC.CLIENTE Cliente,
                                FC.CLASSIFICACAO_RENNOTIA ClassificacaoRennotia,
                                FC.CLASSE_PECAS_RENNOTIA ClassePecasRennotia,
                                FC.CLASSE_OFICINA_RENNOTIA ClasseOficinaRennotia,
                                FC.IDC_RENNOTIA IDCRennotia,
                                C.RENNOTIA_ACAO_MKT RennotiaAcaoMkt,
                                C.RENNOTIA_DTA_ACAO_MKT RennotiaDtaAcaoMkt
                            FROM CAC_PROVIDENCIA CP 
                                INNER JOIN CAC_CONTATO C ON C.EMPRESA = CP.EMPRESA AND C.REVENDA = CP.REVENDA AND C.CONTATO = CP.CONTATO
                                INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = C.CLIENTE
                            WHERE CP.EMPRESA = :Empresa
                                AND CP.REVENDA = :Revenda ";

            var sqlEnvioManual = "";
            if (request.EnvioManual)
            {
                // The start and end bounds go in as literals built from PrimeiraHora and
                // UltimaHora of the requested dates, while the client filter uses the :Cliente
                // parameter.
                if (request.DataI.HasValue)
                    sqlEnvioManual += "AND CP.DTA_PROVIDENCIA >= " + CNPUtils.DataHoraPSql(request.DataI.Value.PrimeiraHora(), banco) + " ";
                if (request.DataF.HasValue)
                    sqlEnvioManual += "AND CP.DTA_PROVIDENCIA <= " + CNPUtils.DataHoraPSql(request.DataF.Value.UltimaHora(), banco) + " ";
                if (!string.IsNullOrEmpty(request.ClienteVisita)) { sqlEnvioManual += $@"AND CP.CLIENTE = :Cliente "; }
                // The not-yet-sent filter is added only when the start date, end date and client
                // are all missing. Example: with only DataF given, already-sent rows are included;
                // with nothing given, only unsent rows are returned.
                if (request.DataI == null) { if (request.DataF == null && string.IsNullOrEmpty(request.ClienteVisita)) { sqlEnvioManual += "AND CP.ENVIO_RENNOTIA <> 'S' "; } }
            }
            else
            {
                // Automatic export takes rows not yet marked 'S' from Data onward.
                // AtualizarEnvioRennotia sets the mark after sending.
                sqlEnvioManual = "  AND CP.ENVIO_RENNOTIA <> 'S' " +
                                 "  AND CP.DTA_PROVIDENCIA >= :Data ";
            }

            sql += sqlEnvioManual;

            return base.DbContext.ObterLista<ObterRegistrosEnvioVisitasRennotia>(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                DataI = request.DataI,
                DataF = request.DataF,
                Cliente = request.ClienteVisita,
                Data = data
            }, 
            transaction: transaction);
        }
        #endregion

        #region [CRM_AtualizarEnvioRennotia]
        /// <summary>
        /// Marks one providência as sent by setting ENVIO_RENNOTIA to S, so the automatic visits
        /// selection no longer returns it.
        /// </summary>
        public void AtualizarEnvioRennotia(int empresa, int revenda, long contato, int providencia, IDbTransaction? transaction = null)
        {
            string sql = @" UPDATE CAC_PROVIDENCIA
                            SET ENVIO_RENNOTIA = 'S'
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato
                                AND PROVIDENCIA = :Providencia ";

            base.DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Providencia = providencia
            }, 
            transaction: transaction);
        }
        #endregion
        #region [CRM_ExisteRegistroProvidencia]
        /// <summary>
        /// True when the contact has at least one providência; count(1) is read as a 64-bit
        /// integer.
        /// </summary>
        public bool ExisteRegistroProvidencia(int empresa, int revenda, long contato)
        {
            var sql = "select count(1) from CAC_PROVIDENCIA where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";
            return base.DbContext.ExecuteScalar<Int64>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }) > 0;
        }
        #endregion
        #region [CRM_GravarLeadStatusOportunidadeRennotia]
        public void GravarLeadStatusOportunidadeRennotia(GravarLeadStatusOportunidadeRennotia data, IDbTransaction? transaction = null)
        {
            // Looks up the contact's lead id through CacContatoFAAModulo before deciding whether
            // to write.
            var idLeadRENNOTIA = new CacContatoFAAModulo().ObtemIdLeadRENNOTIA(data.Empresa, data.Revenda, data.Contato);
            // Without either a lead id for the contact or a status, nothing is written. A written
            // row is flagged ENVIO_OPORT_RENNOTIA = 'N' so the opportunity export picks it up.
            if (!string.IsNullOrEmpty(idLeadRENNOTIA) && !string.IsNullOrEmpty(data.IdStatusOportunidade))
            {
                var sql = @"update CAC_PROVIDENCIA 
                                       set ID_LEAD_RENNOTIA = :idLeadRENNOTIA,
                                           ID_STATUS_OPORTUNIDADE = :IdStatusOportunidade,
                                           ENVIO_OPORT_RENNOTIA = 'N'
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and CONTATO = :Contato
                                       and PROVIDENCIA = :Providencia";
                base.DbContext.Execute(sql, new 
                {
                    data.Empresa,
                    data.Revenda,
                    data.Contato,
                    data.Providencia,
                    idLeadRENNOTIA,
                    data.IdStatusOportunidade
                }, dbTransaction);
            }
        }
        #endregion
        #region [CRM_ObterRegistrosEnvioOportunidades]
        /// <summary>
        /// Selects providências flagged ENVIO_OPORT_RENNOTIA = 'N' together with their lead and
        /// opportunity status. Only contacts with an interest in an active model are kept, and that
        /// model's category must have ESPECIFICACAO 1 and must not be inactive for queries.
        /// DISTINCT collapses the repeats produced when a contact has several matching interests.
        /// </summary>
        public List<RennotiaObterRegistrosEnvioOportunidadesModel> ObterRegistrosEnvioOportunidades(DateTime data, RennotiaParametroEnvioOportunidadesModel request, IDbTransaction? transaction = null)
        {
            var sql = @"SELECT DISTINCT
                                  CP.EMPRESA Empresa,
	                              CP.REVENDA Revenda,
	                              CP.CONTATO Contato,
	                              CP.PROVIDENCIA Providencia,
                                  CP.ID_LEAD_RENNOTIA IdLeadRennotia,
		                          MLE.NOME Nome,
                                  MLE.DATA_IMPORTACAO DataImportacao,
                                  MLE.ULTIMO_CONTATO DataUltimoContato,
                                  CP.DTA_PROVIDENCIA DataEvolucao,
                                  MSO.DESCRICAO_OPORTUNIDADE DescricaoOportunidade,
                                  MSO.ID_STATUS_OPORTUNIDADE IdStatusOportunidade
                             FROM CAC_PROVIDENCIA CP 
                            INNER JOIN RENNOTIA_LEADS_ENTRADA MLE ON (MLE.ID_LEAD_RENNOTIA = CP.ID_LEAD_RENNOTIA 
                                                             AND MLE.EMPRESA = CP.EMPRESA 
                                                             AND MLE.REVENDA = CP.REVENDA)
                            INNER JOIN RENNOTIA_STATUS_OPORTUNIDADE MSO ON (MSO.ID_STATUS_OPORTUNIDADE = CP.ID_STATUS_OPORTUNIDADE
                                                                   AND MSO.EMPRESA = CP.EMPRESA
                                                                   AND MSO.REVENDA = CP.REVENDA)
                            INNER JOIN CAC_INTERESSE CI ON (CI.CONTATO = CP.CONTATO
                                                        AND CI.EMPRESA = CP.EMPRESA
                                                        AND CI.REVENDA = CP.REVENDA)
                            INNER JOIN VEI_MODELO VM ON (VM.MODELO = CI.MODELO
                                                     AND VM.EMPRESA = CI.EMPRESA)
                            INNER JOIN VEI_CATEGORIA_VEICULO VCV ON (VCV.CATEGORIA_VEICULO = VM.CATEGORIA_VEICULO
                                                                 AND VCV.EMPRESA = VM.EMPRESA)
                            WHERE CP.EMPRESA = :Empresa
                              AND CP.REVENDA = :Revenda 
                              AND CP.ENVIO_OPORT_RENNOTIA = 'N'
                              AND VCV.ESPECIFICACAO = 1
                              AND UPPER(COALESCE(VM.INATIVO, 'N')) != 'S'
                              AND UPPER(COALESCE(VCV.INATIVO_CONSULTAS, 'N')) != 'S'";

            var sqlEnvioManual = "";
            // Manual opportunity export applies only the date range, so an empty range selects
            // every unsent row. The ENVIO_OPORT_RENNOTIA = 'N' filter always applies.
            if (request.EnvioManual)
            {
                // The manual bounds are literals built from PrimeiraHora and UltimaHora, in the
                // dialect reported by ConexaoDat.BancoDados.
                if (request.DataIEnvioOportunidades.HasValue)
                    sqlEnvioManual += "AND CP.DTA_PROVIDENCIA >= " + CNPUtils.DataHoraPSql(request.DataIEnvioOportunidades.Value.PrimeiraHora(), base.ConexaoDat.BancoDados) + " ";
                if (request.DataFEnvioOportunidades.HasValue)
                    sqlEnvioManual += "AND CP.DTA_PROVIDENCIA <= " + CNPUtils.DataHoraPSql(request.DataFEnvioOportunidades.Value.UltimaHora(), base.ConexaoDat.BancoDados) + " ";
            }
            else
            {
                // Automatic mode keeps only rows from Data onward.
                sqlEnvioManual = "AND CP.DTA_PROVIDENCIA >= :Data";
            }

            sql += sqlEnvioManual;

            return base.DbContext.ObterLista<RennotiaObterRegistrosEnvioOportunidadesModel>(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                DataIEnvioOportunidades = request.DataIEnvioOportunidades,
                DataFEnvioOportunidades = request.DataFEnvioOportunidades,
                Data = data
            }, 
            transaction: transaction);
        }
        #endregion

        #region [CRM_AtualizarEnvioOportunidadesRennotia]
        /// <summary>
        /// Marks one providência as exported by setting ENVIO_OPORT_RENNOTIA to S, so
        /// ObterRegistrosEnvioOportunidades no longer returns it.
        /// </summary>
        public void AtualizarEnvioOportunidadesRennotia(int empresa, int revenda, long contato, int providencia, IDbTransaction? transaction = null)
        {
            var sql = @" UPDATE CAC_PROVIDENCIA
                               SET ENVIO_OPORT_RENNOTIA = 'S'
                             WHERE EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND CONTATO = :Contato
                               AND PROVIDENCIA = :Providencia";

            base.DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Providencia = providencia
            }, 
            transaction: transaction);
        }
        #endregion
        #region [CRM_DeletaContatoAgendaTipoProvR]
        /// <summary>
        /// Deletes every providência of the contact whose AGENDA_TIPO_PROV is R, however many there
        /// are, outside any transaction.
        /// </summary>
        public void DeletaContatoAgendaTipoProvR(int empresa, int revenda, long contato)
        {
            base.DbContext.Execute(@" delete from CAC_PROVIDENCIA 
                   where EMPRESA = :empresa
                     and REVENDA = :revenda
                     and CONTATO = :contato
                     and AGENDA_TIPO_PROV = 'R' ", new { empresa, revenda, contato });
        }
        #endregion
        #region [CacProvidencia_InsereCacProvidenciaPeriodoTroca]
        /// <summary>
        /// Inserts a providência built entirely from the request, including its number, client and
        /// OV_AVALIAR_POTENCIAL.
        /// </summary>
        public void InsereCacProvidenciaPeriodoTroca(InsereCacProvidenciaPeriodoTroca request, IDbTransaction? transaction = null)
        {
            base.DbContext.Execute(@"INSERT INTO CAC_PROVIDENCIA (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, TIPO_PROVIDENCIA,
                                                              SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA, ATIVO_PASSIVO, 
                                                              USUARIO_ENCAMINHADO, CLIENTE, OV_AVALIAR_POTENCIAL)
                                                      values (:Empresa, :Revenda, :Contato, :NroProvidencia, :Usuario, :FormaContato, :TipoProvidencia,
                                                              :SubTipoProvidencia, :DtaProvidencia, :DesProvidencia, :AtivoPassivo, 
                                                              :UsuarioEncaminhado, :Cliente, :OvAvaliarPotencial)",
                request, transaction);
        }
        #endregion
    }
}
