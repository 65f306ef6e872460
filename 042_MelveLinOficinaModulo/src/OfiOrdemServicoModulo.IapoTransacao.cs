/*
 * Builds a report of requested versus allocated factory parts on service orders, and runs a set of
 * small reads and updates on OFI_ORDEM_SERVICO. The report method runs one query for part requests
 * and folds its rows into one summary item per request date and OS number. As each row is folded,
 * it updates the month and week totals held in the ResumoGeral arrays. A second query then lists
 * the part lines still short. The other methods each run one statement through DbContext and join
 * the caller's transaction when one is passed, while TransacaoMVPParaNFGarantia chains the brand
 * lookup, the MVP contract check and the parameter modules.
 */
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    using static CNPMarcas;

    public partial class OfiOrdemServicoModulo : Infra.Modulos.BaseModulo, DTO.Interfaces.Oficina.IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Binds Empresa, Revenda, DataInicial and DataFinal from the request by name. Meses is
        /// indexed by month minus one and Semanas by the SemanaDoAnoISO8601 week minus one, so both
        /// arrays must already hold an entry for every month and week that can occur. The running
        /// totals and percentages are rewritten row by row, so only the values left after the last
        /// row are meaningful.
        /// </summary>
        public OfiOrdemServicoIapoResumoModel ObterListaRegistrosOfiOrdemServicoIapoResumo(OfiOrdemServicoIapoResumoRequest request, IDbTransaction transaction = null)
        {
            #region Montagem da IAPO Resumo


            var resumo = new OfiOrdemServicoIapoResumoModel();
           
            #region Res. O.S.
            // Keeps only OS emitted in the date window, items with ITEM_DE_FABRICA = 'S',
            // solicitations whose SITUACAO is not 8, and lines that have a request date. Because
            // the WHERE clause tests PIE, rows with no matching PIE are dropped even though PIE is
            // left-joined. DtaPrimeiroCdt is the earliest CDT start on service lines of the same
            // solicitation. DtaRequisicao is the latest romaneio of type 'V' for the same item on
            // the OS contact, and either can be null.
            string queryResumoOs = $@"select GR.RAZAO_SOCIAL RazaoSocial,   
                                    OPS.DTA_SOLICITACAO DtaSolicitacao,   
                                    OST.DES_SEGUIMENTO DesSeguimento,
                                    VFM.DES_FAMILIA DesFamilia,
                                    OOS.NRO_OS NroOs,
                                    OPS.NRO_SOLICITACAO NroSolicitacao,   
                                    OPS.ITEM_ESTOQUE ItemEstoque,
                                    OPS.QUANTIDADE Quantidade,   
                                    OPS.QTD_ALOCADA QtdAlocada,
                                    PIR.CLASS_ABC ClassAbc,
                                    (select min(CDT.DTA_INICIO)
                                       from OFI_CDT CDT inner join OFI_SERVICO_OS SOS on (SOS.EMPRESA = CDT.EMPRESA and SOS.REVENDA = CDT.REVENDA and SOS.NRO_OS = CDT.NRO_OS  and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)   
                             		                      inner join OFI_SOLICITACAO OS on (OS.EMPRESA  = OOS.EMPRESA and OS.REVENDA = OOS.REVENDA  and OS.CONTATO = OOS.CONTATO and OS.TIPO_SERVICO = SOS.TIPO_SERVICO and OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                                      where CDT.EMPRESA = OOS.EMPRESA
                                        and CDT.REVENDA = OOS.REVENDA
                                        and CDT.NRO_OS  = OOS.NRO_OS
                                        and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO) DtaPrimeiroCdt,
                                    (select max(PR.DTA_REQUISICAO)
                             	         from PEC_ROMANEIO PR inner join OFI_PECA_OS OPO on (OPO.EMPRESA = PR.EMPRESA and OPO.REVENDA = PR.REVENDA and OPO.NRO_OS = PR.NRO_OS and OPO.NRO_LANCAMENTO = PR.NRO_LANCAMENTO and OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                                      where PR.EMPRESA = OOS.EMPRESA   
                                        and PR.REVENDA = OOS.REVENDA   
                                        and PR.CONTATO = OOS.CONTATO   
                                        and PR.TIPO    = 'V'
                                        and PR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) DtaRequisicao  
                               from OFI_ORDEM_SERVICO OOS inner join GER_REVENDA GR                         on (GR.EMPRESA = OOS.EMPRESA         and GR.REVENDA = OOS.REVENDA)
                                                          inner join OFI_SOLICITACAO OSOL                   on (OSOL.EMPRESA = OOS.EMPRESA       and OSOL.REVENDA = OOS.REVENDA           and OSOL.CONTATO = OOS.CONTATO)
                             						    inner join OFI_PECA_SOLICITADA OPS                on (OPS.EMPRESA = OSOL.EMPRESA       and OPS.REVENDA = OSOL.REVENDA           and OPS.CONTATO = OSOL.CONTATO and OPS.NRO_SOLICITACAO = OSOL.NRO_SOLICITACAO)
                             						    left outer join PEC_ITEM_REVENDA PIR              on (PIR.EMPRESA = OPS.EMPRESA        and PIR.REVENDA = OPS.REVENDA            and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)   
                             						    left outer join PEC_ITEM_ESTOQUE PIE              on (PIE.EMPRESA = PIR.EMPRESA        and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             						    left outer join PEC_INDISPONIBILIDADE_OAP_RENNOTIA OPP on (OPP.EMPRESA = OPS.EMPRESA        and OPP.REVENDA = OPS.REVENDA            and OPP.CONTATO = OPS.CONTATO and OPP.ITEM_FABRICA = PIE.ITEM_ESTOQUE_PUB)
                             						    left join OFI_ATENDIMENTO OAT                     on (OAT.EMPRESA = OOS.EMPRESA        and OAT.REVENDA = OOS.REVENDA            and  OAT.CONTATO = OOS.CONTATO)
                             						    left join OFI_FICHA_SEGUIMENTO OFS                on (OFS.EMPRESA = OAT.EMPRESA        and OFS.CHASSI = OAT.CHASSI)  
                             						    left join OFI_SEGUIMENTO OST                      on (OST.SEGUIMENTO = OFS.SEGUIMENTO)
                             						    left join VEI_MODELO VMD                          on (VMD.EMPRESA = OFS.EMPRESA        and VMD.MODELO = OFS.MODELO)
                             						    left join VEI_FAMILIA VFM                         on (VFM.EMPRESA = VMD.EMPRESA        and VFM.FAMILIA = VMD.FAMILIA)  
                              where OOS.EMPRESA = :Empresa
                                and OOS.REVENDA = :Revenda
                                and OOS.DTA_EMISSAO between :DataInicial and :DataFinal
                                and PIE.ITEM_DE_FABRICA = 'S'   
                                and OSOL.SITUACAO <> 8    
                                and OPS.DTA_SOLICITACAO IS NOT NULL    
                              order by OPS.DTA_SOLICITACAO, OOS.NRO_OS";

            // Each returned row is one requested part line; the ORDER BY fixes the order of
            // ResumoOs and the order in which the running totals evolve.
            var ordemServicoIapoResumoOs = DbContext.ObterLista<OfiOrdemServicoIapoResumoOsAnaliseModel>(queryResumoOs, request, transaction);
            var resumoItems = new List<OfiOrdemServicoIapoResumoOsModel>();

             
            // Folding rule: a row joins an existing summary item only when both DtaSolicitacao and
            // NroOs match. The same OS requested on two dates therefore gives two items, and each
            // item counts as a separate registered OS.
            foreach(var resumoAnaliseItem in ordemServicoIapoResumoOs)
            {
                // Per-row flags that tell the month and week blocks whether this row opened a new
                // item and how much it adds.
                var addRegistroAdicional = false;
                var quantidade = 0;
                var quantidadeDisponivel = 0;
                var deixouDeSerAtendida = false;
                // Looks up the item by date plus OS number across every item built so far, not
                // only the previous one.
                var resumoItem = resumoItems.Find(
                        delegate (OfiOrdemServicoIapoResumoOsModel findItem)
                        {
                            return findItem.Data == resumoAnaliseItem.DtaSolicitacao
                                && findItem.NroOs == resumoAnaliseItem.NroOs
                                ;
                        });

                
                if(resumoItem != null)
                {
                    // Records whether the item was fully served before this row, so that a served
                    // OS is taken off the attended counts exactly once. Example: an item at 2
                    // requested and 2 available gets a row of 3 and 1, giving 5 and 3, so both
                    // TotalOsAtendidas counters drop by one. Only the change from served to not
                    // served is tracked here.
                    var atendidaAntes = resumoItem.Solicitada == resumoItem.Disponivel;
                    resumoItem.Solicitada += resumoAnaliseItem.Quantidade;
                    resumoItem.Disponivel += resumoAnaliseItem.QtdAlocada;
                    deixouDeSerAtendida = atendidaAntes && resumoItem.Solicitada != resumoItem.Disponivel;

                    // Once an item is marked "X" it stays marked, and later rows are not checked
                    // again.
                    if (string.IsNullOrEmpty(resumoItem.SeparacaoAntecipada))
                    {
                        // Null dates become the type's default through GetValueOrDefault, so the
                        // mark is set when the first CDT comes after the last requisition, when a
                        // CDT exists but no requisition does, or when there is a requisition but
                        // no CDT. Example: CDT on the 10th and requisition on the 8th gives "X";
                        // when both dates are null, no mark is set.
                        if (resumoAnaliseItem.DtaPrimeiroCdt.GetValueOrDefault() > resumoAnaliseItem.DtaRequisicao.GetValueOrDefault() || resumoAnaliseItem.DtaPrimeiroCdt == null && resumoAnaliseItem.DtaRequisicao != null)
                        {
                            resumoItem.SeparacaoAntecipada = "X";
                        }
                    }

                    // The curve always takes the class of the row just read, and the curve-A count
                    // below uses that value.
                    resumoItem.Curva = resumoAnaliseItem.ClassAbc;

                    // For a joining row, only this row's quantities go into the month totals, so
                    // lines already counted are not added twice.
                    addRegistroAdicional = true;
                    quantidade = resumoAnaliseItem.Quantidade;
                    quantidadeDisponivel = resumoAnaliseItem.QtdAlocada;
                }
                else
                {
                    // The first row for a date and OS pair creates the item with that row's
                    // requested and allocated quantities.
                    resumoItem = new OfiOrdemServicoIapoResumoOsModel();
                    resumoItem.Concessionaria = resumoAnaliseItem.RazaoSocial;
                    resumoItem.Data = resumoAnaliseItem.DtaSolicitacao;
                    resumoItem.DesFamilia = resumoAnaliseItem.DesFamilia;
                    resumoItem.NroOs = resumoAnaliseItem.NroOs;
                    resumoItem.Solicitada = resumoAnaliseItem.Quantidade;
                    resumoItem.Disponivel = resumoAnaliseItem.QtdAlocada;
                    // The query excludes null request dates, so Dia, Mes and Semana are always
                    // filled for rows that reach this point.
                    if (resumoAnaliseItem.DtaSolicitacao != null)
                    {
                        resumoItem.Dia = resumoAnaliseItem.DtaSolicitacao.Value.Day;
                        resumoItem.Mes = resumoAnaliseItem.DtaSolicitacao.Value.Month;
                        resumoItem.Semana = resumoAnaliseItem.DtaSolicitacao.Value.SemanaDoAnoISO8601();
                    }
                    resumoItem.Curva = resumoAnaliseItem.ClassAbc;

                    if (resumoAnaliseItem.DtaPrimeiroCdt.GetValueOrDefault() > resumoAnaliseItem.DtaRequisicao.GetValueOrDefault() || resumoAnaliseItem.DtaPrimeiroCdt == null && resumoAnaliseItem.DtaRequisicao != null)
                    {
                        resumoItem.SeparacaoAntecipada = "X";
                    }

                    resumoItems.Add(resumoItem);

                    // A new item adds its full quantities and is counted as one registered OS
                    // below.
                    addRegistroAdicional = false;
                    quantidade = resumoItem.Solicitada;
                    quantidadeDisponivel = resumoItem.Disponivel;
                }

                // Mes runs from 1 to 12, so January maps to index 0. A window that spans two years
                // adds the same month of both years into one entry.
                var resumoMes = resumo.ResumoGeral.Meses[resumoItem.Mes - 1];
                resumoMes.TotalItensSolicitados += quantidade;
                resumoMes.TotalItensDisponiveis += quantidadeDisponivel;

                // Counts rows, not OS, whose class is 'A'; both new and joining rows add to it.
                if (resumoItem.Curva == 'A')
                    resumoMes.TotalCurva += 1;

                // Registered and attended OS are counted only when an item is created; it counts
                // as attended if its first row was fully allocated.
                if (!addRegistroAdicional)
                {
                    resumoMes.TotalOsRegistradas += 1;

                    if (quantidade == quantidadeDisponivel)
                    {
                        resumoMes.TotalOsAtendidas += 1;
                    }
                }
                else if (deixouDeSerAtendida)
                {
                    resumoMes.TotalOsAtendidas -= 1;
                }
                // The zero guards avoid division by zero. Math.Round on decimal with 0 digits
                // rounds midpoints to the even integer.
                if (resumoMes.TotalOsRegistradas > 0)
                {
                    resumoMes.PercOsAtendidas = Math.Round(resumoMes.TotalOsAtendidas / resumoMes.TotalOsRegistradas * 100M, 0);
                }
                else
                {
                    resumoMes.PercOsAtendidas = 0;
                }

                if (resumoMes.TotalItensSolicitados > 0)
                {
                    resumoMes.PercOsDisponiveis = Math.Round(resumoMes.TotalItensDisponiveis / resumoMes.TotalItensSolicitados * 100M, 0);
                }
                else
                {
                    resumoMes.PercOsDisponiveis = 0;
                }

                // Reset first, so the month shows 0 whenever requested does not exceed available.
                // Otherwise the value is curve-A rows over the number of missing items, times 100.
                resumoMes.PercCurvaAFaltantes = 0;
                if ((resumoMes.TotalItensSolicitados - resumoMes.TotalItensDisponiveis) > 0)
                {
                    resumoMes.PercCurvaAFaltantes = Math.Round(resumoMes.TotalCurva / (resumoMes.TotalItensSolicitados - resumoMes.TotalItensDisponiveis) * 100M, 0);
                }

                // Same accumulation per week, indexed by week number minus one.
                var resumoSemana = resumo.ResumoGeral.Semanas[resumoItem.Semana - 1];

                if (!addRegistroAdicional)
                {
                    resumoSemana.TotalOSRequisitadas += 1;

                    if (quantidade == quantidadeDisponivel)
                    {
                        resumoSemana.TotalOsAtendidas += 1;
                    }

                    // Early separation is counted in the week only when the item is created; a
                    // mark set later by a joining row does not reach TotalSeparacaoAntecipadas.
                    if (resumoItem.SeparacaoAntecipada == "X")
                    {
                        resumoSemana.TotalSeparacaoAntecipadas += 1;
                    }
                }
                else if (deixouDeSerAtendida)
                {
                    resumoSemana.TotalOsAtendidas -= 1;
                }
            }
            resumo.ResumoOs = resumoItems;
            #endregion


            #region Res. Pecas
            // Lists part lines where QUANTIDADE exceeds QTD_ALOCADA. Here the window applies to
            // the request date, whereas the first query applies it to the OS emission date. The
            // left join to the unavailability table leaves Data, MotivoFalta and AcaoCorretiva
            // null when no record exists.
            var queryResumoPecas = $@"select GR.RAZAO_SOCIAL Concessionaria,
			                           OPP.DTA_INDISPONIBILIDADE Data,
                                       OOS.NRO_OS NroOs,
                                       OPP.QUANTIDADE Quantidade,
                                       PIE.ITEM_ESTOQUE_PUB Codigo,
                                       PIE.DES_ITEM_ESTOQUE Peca,
                                       PIR.CLASS_ABC Curva,
                                       OPP.MOTIVO_FALTA MotivoFalta,
                                       OOS.CONTATO Contato,
                                       OPP.ACAO_CORRETIVA AcaoCorretiva
                                  from OFI_ORDEM_SERVICO OOS inner join GER_REVENDA GR                         on (GR.EMPRESA = OOS.EMPRESA  and GR.REVENDA = OOS.REVENDA)
								                             inner join OFI_PECA_SOLICITADA OPS                on (OPS.EMPRESA = OOS.EMPRESA and OPS.REVENDA = OOS.REVENDA            and OPS.CONTATO = OOS.CONTATO)
														 left outer join PEC_ITEM_REVENDA PIR              on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA            and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
														 left outer join PEC_ITEM_ESTOQUE PIE              on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
														 left outer join PEC_INDISPONIBILIDADE_OAP_RENNOTIA OPP on (OPP.EMPRESA = OPS.EMPRESA and OPP.REVENDA = OPS.REVENDA            and OPP.CONTATO = OPS.CONTATO and OPP.ITEM_FABRICA = PIE.ITEM_ESTOQUE_PUB)
                                 where OOS.EMPRESA = :Empresa
								   and OOS.REVENDA = :Revenda
								   and OPS.QUANTIDADE > OPS.QTD_ALOCADA
								   and OPS.DTA_SOLICITACAO between :DataInicial and :DataFinal
								   and PIE.ITEM_DE_FABRICA = 'S'
                              order by OOS.NRO_OS";

            resumo.ResumoPecas = DbContext.ObterLista<OfiOrdemServicoIapoResumoPecasModel>(queryResumoPecas, request, transaction);

            #endregion
            #endregion
            return resumo;
        }
        #region  Funções de RALRETOR's

        /// <summary>
        /// Reads the OS number, production order and AGREGA_DESAGREGA flag of the OS tied to a
        /// contact.
        /// </summary>
        public OfiOrdemServicoAgregaDesagrega RetornaDadosEspecificosContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var query = @"SELECT NRO_OS NroOs,
                                 ORDEM_PRODUCAO OrdemProducao,
                                 AGREGA_DESAGREGA AgregaDesagrega
                            from OFI_ORDEM_SERVICO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";
            return DbContext.Obter<OfiOrdemServicoAgregaDesagrega>(query, new { empresa, revenda, contato }, transaction);

        }
        /// <summary>
        /// Reopens the OS by setting SITUACAO_OS to 1 and clearing the closing and revision fields.
        /// comando is inserted as raw SQL after a comma, so it must be a non-empty assignment list
        /// with no trailing comma, or the statement will not parse. OSSelec is bound as one
        /// parameter inside IN.
        /// </summary>
        public void AlteraSituacaoOSParaUm(int empresa, int revenda, string OSSelec, string comando, IDbTransaction transaction = null)
        {
            var query = @"Update OFI_ORDEM_SERVICO set SITUACAO_OS = 1, 
                                                                      DTA_ENCERRAMENTO = null, 
                                                                      DTA_HORA_ENCERRAMENTO = null,
                                                                      CUPOM_REVISAO_LORNEREN = null,
                                                                      DTA_NF_REVISAO_LORNEREN = null, 
                                                                      " + comando + @"
                                        where EMPRESA = :empresa
                                          and REVENDA = :revenda
                                          and NRO_OS in (:OSSelec)";

            DbContext.Execute(query,new { empresa, revenda, OSSelec }, transaction);
        }
        /// <summary>
        /// Returns an NRO_OS from OSSelec that has a closing date or whose SITUACAO_OS falls in the
        /// list written together with validaMarca.
        /// </summary>
        public string ObtemNumeroOSValidaMarca(int empresa, int revenda, string validaMarca, string OSSelec, IDbTransaction transaction = null)
        {
            var query = @"SELECT NRO_OS from OFI_ORDEM_SERVICO
                                                           where EMPRESA = :empresa
                                                             and REVENDA = :revenda
                                                             and (SITUACAO_OS in (9 :validaMarca
                                                              or DTA_ENCERRAMENTO is not null)
                                                             and NRO_OS in (:OSSelec)";
            return DbContext.Obter<string>(query,new { empresa, revenda, validaMarca, OSSelec }, transaction);
        }
        /// <summary>
        /// AND binds tighter than OR, so this reads as SERVICO_INTERNO = 9 OR ((external, warranty
        /// or revision = 9) AND SERVICO_PMS_SCANIA &lt; 9). An internal OS qualifies whatever its
        /// PMS flag is.
        /// </summary>
        public string ObtemNumeroOSPorTipoServico(int empresa, int revenda, string OSSelec, IDbTransaction transaction = null)
        {
            var query = @"SELECT NRO_OS from OFI_ORDEM_SERVICO
                                                           where EMPRESA = :empresa
                                                             and REVENDA = :revenda
                                                             and NRO_OS in (:OSSelec)
                                                             and (SERVICO_INTERNO = 9 
                                                              or (SERVICO_EXTERNO = 9
                                                              or SERVICO_GARANTIA = 9 
                                                              or SERVICO_REVISAO = 9)   
                                                             and SERVICO_PMS_SCANIA < 9)";


            return DbContext.Obter<string>(query, new { empresa, revenda, OSSelec }, transaction);
        }
        /// <summary>
        /// Filters by contact and not by OS number, so every OS row of that contact is updated.
        /// </summary>
        public void AlteraSituacaoEScaniaOS(int empresa, int revenda, long contato, string situacaoOS, string servicoPmsScania, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_ORDEM_SERVICO set SITUACAO_OS = :situacaoOS,
                                                                          SERVICO_PMS_SCANIA = :servicoPmsScania
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO = :contato";
            DbContext.Execute(query, new { situacaoOS, servicoPmsScania, empresa, revenda, contato }, transaction);
        }

        #endregion

        /// <summary>
        /// Returns true only when operacao is an internal OS (SERVICO_INTERNO = 9) of this empresa
        /// and revenda with matching attendance and contact rows. The query runs without a
        /// transaction.
        /// </summary>
        public bool PegaDadosOS(int empresa, int revenda, int operacao)
        {
            var integracaoContabilModulo = new IntegracaoContabilModulo();
            bool sucesso = true;

            //OS é interna
            var query = @"SELECT OS.NRO_OS,
                                 CAC.CLIENTE Cliente
                                  from OFI_ORDEM_SERVICO OS,
                                       OFI_ATENDIMENTO ATE,
                                       CAC_CONTATO CAC
                                 where OS.EMPRESA = ATE.EMPRESA
                                   and OS.REVENDA = ATE.REVENDA
                                   and OS.CONTATO = ATE.CONTATO
                                   and ATE.EMPRESA = CAC.EMPRESA
                                   and ATE.REVENDA = CAC.REVENDA
                                   and ATE.CONTATO = CAC.CONTATO
                                   and OS.EMPRESA = :empresa
                                   and OS.REVENDA = :revenda
                                   and OS.NRO_OS = :operacao
                                   and OS.SERVICO_INTERNO = 9";

            var retornoConsulta = DbContext.Obter<PegaDadosOsAux>(query, new { empresa, revenda, operacao });
            // No row means the OS is not internal or a joined row is missing; error code 1 is set
            // and false is returned.
            if (retornoConsulta == null)
            {
                integracaoContabilModulo.CodigoErroIntegracao = 1;
                sucesso = false;
            }
            return sucesso;
        }

        /// <summary>
        /// Returns the four transaction columns stored on the OS; choosing among them is left to
        /// the caller.
        /// </summary>
        public TipoTransacaoOSModel ObterTipoTransacaoOS(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            string query = @"Select TRANSACAO_EXTERNA TransacaoExterna,
                               TRANSACAO_REVISAO TransacaoRevisao,
                               TRANSACAO_GARANTIA TransacaoGarantia,
                               TRANSACAO_INTERNA TransacaoInterna
                          from OFI_ORDEM_SERVICO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";
            return DbContext.Obter<TipoTransacaoOSModel>(query, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Gets the transaction type of the department that opened the OS, going through its
        /// attendance.
        /// </summary>
        public string ObterTransacaoPorDepartamento(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            string query = @"Select TIPO_TRANSACAO
                          from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO OAT, GER_DEPARTAMENTO GDE
                         where OOS.EMPRESA = :empresa
                           and OOS.REVENDA = :revenda
                           and OOS.NRO_OS  = :nroOs
                           and OAT.EMPRESA = OOS.EMPRESA
                           and OAT.REVENDA = OOS.REVENDA
                           and OAT.CONTATO = OOS.CONTATO
                           and GDE.EMPRESA = OAT.EMPRESA
                           and GDE.REVENDA = OAT.REVENDA
                           and GDE.DEPARTAMENTO = OAT.DEPARTAMENTO";

            return DbContext.ObterScalar<string>(query, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Only RALRETOR, CHRY and JEEP brands with a non-null CONTRATO_MVP on the OS get a
        /// transaction from their brand module. In every other case retorno stays "" and the
        /// workshop parameters supply the warranty transaction. Example: tipo "PECA" on any other
        /// brand returns TipoTransacaoGarPecas. A tipo other than "PECA" or "SERVICO" yields "".
        /// </summary>
        public string TransacaoMVPParaNFGarantia(int empresa, int revenda, int nroOs, string tipo, DbTransaction transaction = null)
        {
            string retorno = "";

            string marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            if (VerificaMarca(marca, "RALRETOR") || VerificaMarca(marca, "CHRY") || VerificaMarca(marca, "JEEP"))
            {
                string query = @"Select CONTRATO_MVP
                              from OFI_ORDEM_SERVICO
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and NRO_OS =  :nroOs";

                if (DbContext.ObterScalar<string>(query, new { empresa, revenda, nroOs }, transaction) != null)
                {
                    if (VerificaMarca(marca, "RALRETOR"))
                    {
                        retorno = fiaParametroModulo.ObterTransacaoMVP(empresa, revenda, tipo);
                    }

                    if (VerificaMarca(marca, "CHRY") || VerificaMarca(marca, "JEEP"))
                    {
                        retorno = chrParametroModulo.ObterTransacaoMVP(empresa, revenda, tipo);
                    }
                }

            }


            // The fallback also applies when a brand module returned "".
            if (retorno == "")
            {
                var dados = moduloOfiParametro.ObterTipoTransacaoParametros(empresa, revenda);
                if (tipo == "PECA")
                {
                    retorno = dados.TipoTransacaoGarPecas;
                }

                if (tipo == "SERVICO")
                {
                    retorno = dados.TipoTransacaoGarantia;
                }
            }

            return retorno;

        }

        /// <summary>
        /// Gets TIPO_INDUSTRIALIZACAO from the OS category.
        /// </summary>
        public string ObterTipoIndustrializacao(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            string query = @"Select OCT.TIPO_INDUSTRIALIZACAO
                          from OFI_ORDEM_SERVICO OOS, OFI_CATEGORIA_OS OCT
                         where OOS.EMPRESA = :empresa
                           and OOS.REVENDA = :revenda
                           and OOS.NRO_OS  = :nroOs
                           and OCT.EMPRESA = OOS.EMPRESA
                           and OCT.REVENDA = OOS.REVENDA
                           and OCT.CATEGORIA_OS = OOS.CATEGORIA_OS";

            return DbContext.ExecuteScalar<string>(query, new { empresa, revenda, nroOs }, transaction);
        }
        /// <summary>
        /// Reads SITUACAO_XENTRY as stored on the OS row.
        /// </summary>
        public string RetornaSituacaoXentry(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var query = @"SELECT SITUACAO_XENTRY from OFI_ORDEM_SERVICO
                                               WHERE EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and NRO_OS = :nroOs ";
            return DbContext.Obter<string>(query, new { empresa, revenda, nroOs }, transaction);
        }
    }
}
