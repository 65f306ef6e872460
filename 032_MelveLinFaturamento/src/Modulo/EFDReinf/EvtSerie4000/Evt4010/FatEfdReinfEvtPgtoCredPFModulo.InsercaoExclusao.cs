/*
 * Saves and clears the rows behind one payment event for individuals, and reads those rows back
 * into IdePgto response objects. The insert methods walk a nested request tree. Each one takes a
 * new key from _funcao.BuscaProximoNumero, writes its row and passes that key to its children:
 * InfoProcRet, then DedSusp, then BenefPen, and DetDed, then BenefPen. DeletarRegistrosPf removes
 * every row tied to ModelGravar.ID, children before parents, because each delete finds its rows by
 * joining through parent tables that must still exist. The read methods group or list IdePgto rows
 * and fetch InfoPgto data for each one.
 */
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using Microsoft.IdentityModel.Tokens;
using System.ServiceModel.Security;
using IdePgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdePgto;
using InfoPgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgto;
using IdeAdv = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.IdeAdv;
using InfoProcRet = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.InfoProcRet;
using DedSusp = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.DedSusp;
using BenefPen = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.BenefPen;
using RendIsento = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.RendIsento;
using DetDed = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.DetDed;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    /// <summary>
    /// Classe FatEfdReinfEvtPgtoCredPFModulo.
    /// </summary>
    /// <seealso cref="MelveLin.Infra.Modulos.BaseModulo" />
    /// <seealso cref="IFatEFDReinfEvtPgtoCredPFModulo" />
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        #region Métodos INSERT

        /// <summary>
        /// Insere a EFD ide adv pf.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="campoChavePai">The campo chave pai.</param>
        /// <param name="valorChavePai">The valor chave pai.</param>
        /// <param name="ideAdv">The ide adv.</param>
        private void InserirEFDIdeAdvPf(IDbTransaction transaction, string campoChavePai, string valorChavePai, List<IdeAdv> ideAdv)
        {
            // The statement is built once, before the loop, with the parent key column spliced in
            // as SQL text. The same insert then serves every item, and only the bound values
            // change.
            var sqlInsert = InsEfdIdeAdvPf(campoChavePai);

            // A null list makes foreach throw. An empty list inserts nothing and writes no log
            // line.
            foreach (var itemIdeAdv in ideAdv)
            {
                // Each item gets its own key. That key becomes ID_IDEADV, and the parent key comes
                // from the caller.
                var max_id_ideadv = _funcao.BuscaProximoNumero(1, 1, "EFD_IDEADV", "ID_IDEADV", 1, "", 0).ToString();

                var vlrAdv = itemIdeAdv.VlrAdv.ToDecimal();

                // The row is written on the caller's transaction, so a later failure can still
                // roll it back together with the rest of the event.
                DbContext.Execute(sqlInsert,
                    parameters: new
                    {
                        id_IdeAdv = max_id_ideadv,
                        TpInscAdv = itemIdeAdv.TpInscAdv,
                        NrInscAdv = itemIdeAdv.NrInscAdv,
                        vlrAdv,
                        valorChavePai
                    },
                    transaction: transaction);

                // Logging comes after Execute, so a statement that throws is never logged here.
                GravarLog.GravarLogSQLeJSON(sqlInsert, "4010-InserirEFDIdeAdv", null);
            }
        }

        /// <summary>
        /// Insere a EFD ide adv pf.
        /// </summary>
        /// <param name="campoChavePai">The campo chave pai.</param>
        /// <returns>System.String.</returns>
        private static string InsEfdIdeAdvPf(string campoChavePai)
        {
            // campoChavePai becomes a column name in the statement, so it must name a real column
            // of EFD_IDEADV. valorChavePai is bound to that column through the :valorChavePai
            // parameter.
            return @"insert into EFD_IDEADV
                                           (ID_IDEADV,
	                                        TPINSCADV,
	                                        NRINSCADV,
	                                        VLRADV,
                                            " + campoChavePai + @") 
                                        values 
                                           (:id_IdeAdv,
	                                        :TpInscAdv,
	                                        :NrInscAdv,
	                                        :vlrAdv,
	                                        :valorChavePai)";
        }

        /// <summary>
        /// Inserir EFD inforela do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_InfoPgto">The identifier Information pgto.</param>
        /// <param name="infoProcRet">The information rol.</param>
        private void InserirEFDInfoProcRetPf(IDbTransaction transaction, string id_InfoPgto, List<InfoProcRet> infoProcRet)
        {
            // Each InfoProcRet row is written before its DedSusp children, because the children
            // need its new key.
            foreach (var itemInfoProcRet in infoProcRet)
            {
                // This key is used twice: as the row's ID_INFOPROCRET, and as the parent id handed
                // to InserirEFDDedSuspPf.
                var max_id_infoprocret = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPROCRET", "ID_INFOPROCRET", 1, "", 0).ToString();

                var vlrNRetido = itemInfoProcRet.VlrNRetido.ToDecimal();
                var vlrDepJud = itemInfoProcRet.VlrDepJud.ToDecimal();
                var vlrCmpAnoCal = itemInfoProcRet.VlrCmpAnoCal.ToDecimal();
                var vlrCmpAnoAnt = itemInfoProcRet.VlrCmpAnoAnt.ToDecimal();
                var vlrRendSusp = itemInfoProcRet.VlrRendSusp.ToDecimal();

                // The five monetary strings are turned into decimals by ToDecimal before binding.
                // id_InfoPgto ties the row to the payment row the caller has already written.
                DbContext.Execute(INS_EFD_INFOPROCRET,
                    parameters: new
                    {
                        id_InfoProcRet = max_id_infoprocret,
                        TpProcRet = itemInfoProcRet.TpProcRet,
                        NrProcRet = itemInfoProcRet.NrProcRet,
                        CodSusp = itemInfoProcRet.CodSusp,
                        vlrNRetido,
                        vlrDepJud,
                        vlrCmpAnoCal,
                        vlrCmpAnoAnt,
                        vlrRendSusp,
                        id_InfoPgto
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPROCRET, "4010-InserirEFDInfoProcRet", null);

                // Recursion one level down. The DedSusp rows of this process are attached to the
                // key just generated, so an item with an empty DedSusp list simply stops here.
                InserirEFDDedSuspPf(transaction, max_id_infoprocret, itemInfoProcRet.DedSusp);
            }
        }

        /// <summary>
        /// Insere EFD deduções suspensa do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_InfoProcRet">The identifier information rol.</param>
        /// <param name="dedSusp">The deudção suspensa.</param>
        private void InserirEFDDedSuspPf(IDbTransaction transaction, string id_InfoProcRet, List<DedSusp> dedSusp)
        {
            // Each DedSusp row is written before its BenefPen children, for the same reason: they
            // need its key.
            foreach (var itemDedSusp in dedSusp)
            {
                var max_id_dedsusp = _funcao.BuscaProximoNumero(1, 1, "EFD_DEDSUSP", "ID_DEDSUSP", 1, "", 0).ToString();

                var vlrDedSusp = itemDedSusp.VlrDedSusp.ToDecimal();

                DbContext.Execute(INS_EFD_DEDSUSP,
                    parameters: new
                    {
                        id_DedSusp = max_id_dedsusp,
                        IndTpDeducao = itemDedSusp.IndTpDeducao,
                        vlrDedSusp,
                        id_InfoProcRet
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_DEDSUSP, "4010-InserirEFDDedSusp", null);

                // The new ID_DEDSUSP becomes the parent of the dependant rows.
                // InserirEFDBenefPenSuspPf fills id_DedSusp and leaves id_DetDed null.
                InserirEFDBenefPenSuspPf(transaction, max_id_dedsusp, itemDedSusp.BenefPen);
            }
        }

        /// <summary>
        /// Insere o  EFD Benef pen do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_DedSusp">The identifier Deducao suspensa.</param>
        /// <param name="benefPen">The benef pen.</param>
        private void InserirEFDBenefPenSuspPf(IDbTransaction transaction, string id_DedSusp, List<BenefPen> benefPen)
        {
            // This variant writes dependants that belong to a suspended deduction. Their suspended
            // amount comes from the request.
            foreach (var itemBenefPen in benefPen)
            {
                var max_id_benefpen = _funcao.BuscaProximoNumero(1, 1, "EFD_BENEFPEN", "ID_BENEFPEN", 1, "", 0).ToString();

                var vlrDepen = itemBenefPen.VlrDepen.ToDecimal();
                var vlrDepenSusp = itemBenefPen.VlrDepenSusp.ToDecimal();
                // A BENEFPEN row links to only one parent. Here the DETDED link is bound as null,
                // and id_DedSusp carries the parent key.
                string id_DetDed = null;

                DbContext.Execute(INS_EFD_BENEFPEN,
                    parameters: new
                    {
                        id_BenefPen = max_id_benefpen,
                        CPFDep = itemBenefPen.CPFDep,
                        vlrDepen,
                        vlrDepenSusp,
                        id_DetDed,
                        id_DedSusp
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_BENEFPEN, "4010-InserirEFDBenefPenSusp", null);
            }
        }
        
        /// <summary>
        /// Insere a  EFD Benef pen do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_DetDed">The identifier Deducao.</param>
        /// <param name="benefPen">The benef pen.</param>
        private void InserirEFDBenefPenPf(IDbTransaction transaction, string id_DetDed, List<BenefPen> benefPen)
        {
            foreach (var itemBenefPen in benefPen)
            {
                // Same shared INS_EFD_BENEFPEN statement as the suspended variant, but this
                // variant hangs the dependants under a DETDED row.
                var max_id_benefpen = _funcao.BuscaProximoNumero(1, 1, "EFD_BENEFPEN", "ID_BENEFPEN", 1, "", 0).ToString();

                var vlrDepen = itemBenefPen.VlrDepen.ToDecimal();
                // Dependants under a plain deduction have no suspended amount, so it is written as
                // 0.00 rather than read from the request. The DedSusp link is null, which is the
                // mirror image of InserirEFDBenefPenSuspPf.
                decimal? vlrDepenSusp = 0.00M;
                string id_DedSusp = null;

                DbContext.Execute(INS_EFD_BENEFPEN,
                    parameters: new
                    {
                        id_BenefPen = max_id_benefpen,
                        CPFDep = itemBenefPen.CPFDep,
                        vlrDepen,
                        vlrDepenSusp,
                        id_DetDed,
                        id_DedSusp
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_BENEFPEN, "4010-InserirEFDBenefPen", null);
            }
        }

        /// <summary>
        /// Insere o  EFD rend isento do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_InfoPgto">The identifier Information pgto.</param>
        /// <param name="rendIsento">The rend isento.</param>
        private void InserirEFDRendIsentoPf(IDbTransaction transaction, string id_InfoPgto, List<RendIsento> rendIsento)
        {
            foreach (var itemRendIsento in rendIsento)
            {
                var max_id_rendisento = _funcao.BuscaProximoNumero(1, 1, "EFD_RENDISENTO", "ID_RENDISENTO", 1, "", 0).ToString();

                var vlrIsento = itemRendIsento.VlrIsento.ToDecimal();
                // The report date is parsed with Convert.ToDateTime and sent as text in yyyy-MM-dd
                // form, so 2023-03-05 in any parsable form becomes "2023-03-05". A null value
                // becomes DateTime.MinValue, which is "0001-01-01".
                var dtLaudo = Convert.ToDateTime(itemRendIsento.DtLaudo).ToString("yyyy-MM-dd");

                DbContext.Execute(INS_EFD_RENDISENTO,
                    parameters: new
                    {
                        id_RendIsento = max_id_rendisento,
                        TpIsencao = itemRendIsento.TpIsencao,
                        vlrIsento,
                        DescRendimento = itemRendIsento.DescRendimento,
                        dtLaudo,
                        id_InfoPgto
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_RENDISENTO, "4010-InserirEFDRendIsento", null);
            }
        }

        /// <summary>
        /// Insere o  EFD det ded do banco de dados.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="id_InfoPgto">The identifier Information pgto.</param>
        /// <param name="detDed">The det ded.</param>
        private void InserirEFDDetDed(IDbTransaction transaction, string id_InfoPgto, List<DetDed> detDed)
        {
            foreach (var itemDed in detDed)
            {
                // The generated ID_DETDED is the row's own key. After the insert it is handed on
                // as the parent of that deduction's dependants.
                var max_id_detded = _funcao.BuscaProximoNumero(1, 1, "EFD_DETDED", "ID_DETDED", 1, "", 0).ToString();

                var vlrDeducao = itemDed.VlrDeducao.ToDecimal();
                var vlrPatrocFUNP = itemDed.VlrPatrocFUNP.ToDecimal();

                DbContext.Execute(INS_EFD_DETDED,
                    parameters: new
                    {
                        id_DetDed = max_id_detded,
                        IndTpDeducao = itemDed.IndTpDeducao,
                        vlrDeducao,
                        InfoEntid = itemDed.InfoEntid,
                        NrInscPrevComp = itemDed.NrInscPrevComp,
                        vlrPatrocFUNP,
                        id_InfoPgto
                    },
                    transaction: transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_DETDED, "4010-InserirEFDDetDed", null);

                // Dependants go in after their DETDED row exists. Their id_DetDed column then
                // points at max_id_detded.
                InserirEFDBenefPenPf(transaction, max_id_detded, itemDed.BenefPen);
            }
        }
        #endregion

        #region Métodos DELETE
        /// <summary>
        /// Deletar os registros.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <exception cref="BeltaroException">Falha ao remover os registros do evento.</exception>
        private void DeletarRegistrosPf(IDbTransaction transaction)
        {
            try
            {
                // The BENEFPEN rows go first. The two deletes below find them through EFD_DEDSUSP,
                // EFD_DETDED and EFD_INFOPGTO, and those rows are still present at this point.
                DeletarPorDedSuspPf(transaction, "EFD_BENEFPEN");
                DeletarPorDetDedPf(transaction, "EFD_BENEFPEN");
                // With two arguments the first names the table to delete from, and the second
                // names the parent whose ID column both filters and joins to INFOPGTO. Here
                // DEDSUSP rows are removed by their INFOPROCRET parent, before INFOPROCRET itself
                // is deleted.
                DeletarPorInfoPgtoPf(transaction, "DEDSUSP", "INFOPROCRET");
                // IDEADV rows can hang under INFORRA or INFOPROCJUD, which match the parent column
                // that InsEfdIdeAdvPf splices in. Both sets are removed while their parents still
                // exist.
                DeletarPorInfoPgtoPf(transaction, "IDEADV", "INFORRA");
                DeletarPorInfoPgtoPf(transaction, "IDEADV", "INFOPROCJUD");
                DeletarPorInfoPgtoPf(transaction, "INFOPGTOEXT");
                DeletarPorInfoPgtoPf(transaction, "INFOPROCJUD");
                DeletarPorInfoPgtoPf(transaction, "INFORRA");
                DeletarPorInfoPgtoPf(transaction, "INFOPROCRET");
                DeletarPorInfoPgtoPf(transaction, "RENDISENTO");
                DeletarPorInfoPgtoPf(transaction, "DETDED");
                // INFOPGTO is deleted only after every table that is found by joining through it.
                // Moving this line earlier would leave those child rows unmatched, and they would
                // not be deleted.
                DeletarPorInfoPgtoPf(transaction, "INFOPGTO");
                // The health-plan tables come next. Their subqueries join through EFD_IDEOPSAUDE
                // and EFD_EVTRET_RETORNO, so reimbursement rows for dependants go before the
                // dependant rows, and those go before EFD_IDEOPSAUDE.
                DeletarPorInfoDependPlPf(transaction, "EFD_INFOREEMBDEP");
                DeletarPorIdeOpSaudePf(transaction, "EFD_INFOREEMB");
                DeletarPorIdeOpSaudePf(transaction, "EFD_INFODEPENDPL");
                DeletarPorIdePgtoPf(transaction, "EFD_IDEOPSAUDE");
                // EFD_NFS holds the event id in a column named ID. All the other tables here use
                // the default ID_EVENTO.
                DeletarPorIdEventoPf(transaction, "EFD_NFS", "ID");
                DeletarPorIdEventoPf(transaction, "EFD_IDEPGTO");
                DeletarPorIdEventoPf(transaction, "EFD_IDEDEP");
                // EFD_EVTRET_RETORNO is removed last. DeletarPorIdePgtoPf, DeletarPorIdeOpSaudePf,
                // DeletarPorInfoDependPlPf and DeletarPorDetDedPf all join through it to find
                // their rows.
                DeletarPorIdEventoPf(transaction, "EFD_EVTRET_RETORNO");
            }
            catch (Exception ex)
            {
                // An exact type test is used, so subclasses of BeltaroException take the generic
                // branch. Either way the failure is logged and then rethrown as a new
                // BeltaroException with status 500.
                if(ex.GetType() == typeof(BeltaroException))
                {
                    var excecao = (BeltaroException)ex;
                    GravarLog.GravarLogErro(excecao.GetErrorObject().ToString(), "Erro ao apagar dados de tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "FatEFDReinfEvtPgtoCredPFModulo");
                }
                else
                {
                    GravarLog.GravarLogErro($"[Erro REINF0002] Falha ao remover os registros para o ID [{ModelGravar.ID}]. Erro completo: [{ex.Message}].", "Erro ao apagar dados de tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "FatEFDReinfEvtPgtoCredPFModulo");
                }
                // Every failure leaves as a BeltaroException with code REINF0002, status 500 and
                // the event ID in its message. The transaction's rollback is left to the caller.
                throw new BeltaroException($"[Erro REINF0002] Falha ao remover os registros para o ID [{ModelGravar.ID}]. Erro completo: [{ex.Message}].", "", null, 500, "", null);
            }
        }

        /// <summary>
        /// Deletar o banco de dados por id informação pgto.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        /// <param name="campoChave">The campo chave.</param>
        private void DeletarPorInfoPgtoPf(IDbTransaction transaction, string tabela, string campoChave = "")
        {
            // When no key is given, the table is its own key. So ("INFOPGTO") becomes delete from
            // EFD_INFOPGTO where ID_INFOPGTO in (select CHA.ID_INFOPGTO from EFD_INFOPGTO CHA
            // ...).
            if(string.IsNullOrWhiteSpace(campoChave)) { campoChave = tabela; }

            // Both names are spliced with an EFD_ prefix, so callers pass bare names. The subquery
            // keeps only parent rows whose INFOPGTO belongs to an IDEPGTO of the event
            // ModelGravar.ID. For ("DEDSUSP", "INFOPROCRET") this deletes from EFD_DEDSUSP where
            // ID_INFOPROCRET matches such a process row.
            var sql = $@"delete from EFD_{tabela} 
                        where ID_{campoChave} in (select CHA.ID_{campoChave} 
                                               from EFD_{campoChave} CHA, 
                                                    EFD_INFOPGTO PGTO, 
                                                    EFD_IDEPGTO IDE
                                              where CHA.ID_INFOPGTO = PGTO.ID_INFOPGTO 
                                                and PGTO.ID_IDEPGTO = IDE.ID_IDEPGTO 
                                                and IDE.ID_EVENTO = :ID )";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID,
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorInfoPgto", null);
        }

        /// <summary>
        /// Deletars the por informacao depende pl.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        private void DeletarPorInfoDependPlPf(IDbTransaction transaction, string tabela)
        {
            // Unlike DeletarPorInfoPgtoPf, this takes the full table name. It removes rows whose
            // ID_INFODEPENDPL belongs to a dependant under a health operator of the event, and
            // only when EFD_EVTRET_RETORNO still holds a row for that event.
            var sql = $@"delete from {tabela} 
                        where ID_INFODEPENDPL in (select DEPEN.ID_INFODEPENDPL 
                                                from EFD_INFODEPENDPL DEPEN,
                                                     EFD_IDEOPSAUDE SAU,
                                                     EFD_EVTRET_RETORNO EER
                                               where DEPEN.ID_IDEOPSAUDE = SAU.ID_IDEOPSAUDE 
                                                 and SAU.ID_EVENTO = EER.ID_EVENTO 
                                                 and EER.ID_EVENTO = :ID)";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorInfoDependPl", null);
        }

        /// <summary>
        /// Deleta no banco de dados por deducao suspensa.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        private void DeletarPorDedSuspPf(IDbTransaction transaction, string tabela)
        {
            // Finds the rows by walking DEDSUSP, then INFOPROCRET, then INFOPGTO, then IDEPGTO up
            // to the event. It must run while all four parent tables still hold the event's rows.
            var sql = $@"delete from {tabela} 
                        where ID_DEDSUSP in (select SUSP.ID_DEDSUSP
                                                from EFD_DEDSUSP SUSP,
                                                     EFD_INFOPROCRET IPROC, 
                                                     EFD_INFOPGTO PGTO , 
                                                     EFD_IDEPGTO IDE
                                               where SUSP.ID_INFOPROCRET = IPROC.ID_INFOPROCRET
                                                 and IPROC.ID_INFOPGTO = PGTO.ID_INFOPGTO
                                                 and PGTO.ID_IDEPGTO = IDE.ID_IDEPGTO 
                                                 and IDE.ID_EVENTO  = :ID )";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID,
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorDedSusp", null);
        }

        /// <summary>
        /// Deleta no banco de dados por id deducao.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        private void DeletarPorDetDedPf(IDbTransaction transaction, string tabela)
        {
            // Selects every DETDED id whose INFOPGTO belongs to an IDEPGTO of the event, joined
            // through EFD_EVTRET_RETORNO. It therefore needs the DETDED, INFOPGTO, IDEPGTO and
            // return rows to be present.
            var sql = $@"DELETE FROM {tabela}
                         WHERE
                             id_detded IN (
                                 SELECT
                                     ded.id_detded
                                 FROM
                                     efd_detded det,
                                     efd_evtret_retorno ret,
                                     efd_idepgto ide,
                                     efd_infopgto inf,
                                     efd_detded ded,
                                     efd_benefpen ben
                                 WHERE
                                     ret.id_evento = :ID
                                     AND ret.id_evento = ide.id_evento
                                     AND ide.id_idepgto = inf.id_idepgto
                                     AND inf.id_infopgto = ded.id_infopgto)";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID,
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorDetDed", null);
        }

        /// <summary>
        /// Deleta o id Operação pelo Saúde.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        private void DeletarPorIdeOpSaudePf(IDbTransaction transaction, string tabela)
        {
            // Matches operator rows by event id, but only while a return row for that event exists
            // in EFD_EVTRET_RETORNO.
            var sql = $@"delete from {tabela} 
                        where ID_IDEOPSAUDE in (select SAU.ID_IDEOPSAUDE 
                                                from EFD_IDEOPSAUDE SAU, EFD_EVTRET_RETORNO EER
                                                where SAU.ID_EVENTO = EER.ID_EVENTO
                                                and EER.ID_EVENTO = :ID)";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorIdeOpSaude", null);
        }

        /// <summary>
        /// Deleta pelo id ide pagamento.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        private void DeletarPorIdePgtoPf(IDbTransaction transaction, string tabela)
        {
            // Deletes by ID_EVENTO directly. Through the subquery, rows are removed only when
            // EFD_EVTRET_RETORNO still has a row for ModelGravar.ID.
            var sql = $@"delete from {tabela} 
                        where ID_EVENTO in (select EER.ID_EVENTO 
                                                from EFD_EVTRET_RETORNO EER
                                               where EER.ID_EVENTO = :ID)";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorIdePgto", null);
        }

        /// <summary>
        /// Deleta no banco de dados por ide evento.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="tabela">The tabela.</param>
        /// <param name="campoChave">The campo chave.</param>
        private void DeletarPorIdEventoPf(IDbTransaction transaction, string tabela, string campoChave = "ID_EVENTO")
        {
            // Both the table and the column are spliced as text, and the value is bound as :ID
            // from ModelGravar.ID.
            var sql = $@"delete from {tabela} where {campoChave} = :ID";

            DbContext.Execute(sql, new
            {
                ID = ModelGravar.ID
            }, transaction: transaction);

            GravarLog.GravarLogSQLeJSON(sql, "4010-DeletarPorIdEvento", null);
        }



        #endregion

        /// <summary>
        /// Obter a  lista ideboleto do banco de dados.
        /// </summary>
        /// <param name="retornoParametrosIniciais"></param>
        /// <returns>Retorna lista de ide pagamentos</returns>

        private List<IdePgto> ObterListaIdePgto(string cpfBenef, string id_evento, string nrInscEstab, string requestId, ParametrosIniciais retornoParametrosIniciais, string codFornecedor)
        {

            // The central query is rebuilt on every call from the event id, the period dates, the
            // company CNPJ list, the reference period and the supplier. It is stored in the
            // sql_central field.
            this.sql_central = MontarSqlCentral(id_evento,
                                                new DateTime?(retornoParametrosIniciais.DataInicial),
                                                new DateTime?(retornoParametrosIniciais.DataFinal),
                                                retornoParametrosIniciais.CnpjEmpresas,
                                                retornoParametrosIniciais.DataPeriodo,
                                                codFornecedor);

            // When an event id is given but no request id, the event id is used in its place. That
            // value is bound as RequestID here and passed on to ObterListaInfoPgto.
            if (!string.IsNullOrWhiteSpace(id_evento) && string.IsNullOrWhiteSpace(requestId))
            {
                requestId = id_evento;
            }

            var resultado = new List<IdePgto>();

            // Each SelectIdePgto row pairs one invoice number and series with a nature of income,
            // an IdePgto id and an observation. Several rows may share the same nature.
            var listaIdePgto = DbContext.ObterLista<SelectIdePgto>(
                        sql: MontarSqlIdePgto(id_evento),
                        param: new
                        {
                            cpfBenef,
                            id_evento,
                            RequestID = requestId,
                            nrInscEstab,
                            retornoParametrosIniciais,
                            codFornecedor
                        }
                    );


            // Results are grouped by nature of income. Rows with natures A, A and B give two
            // IdePgto entries, and each gets its InfoPgto list from a single ObterListaInfoPgto
            // call.
            var consultasIdePgto = listaIdePgto.Select(x => x.NatRend).Distinct();

            foreach (string natureza in consultasIdePgto)
            {
                // The parameter object collects the invoices, series and IdePgto ids of this
                // nature only. ObterListaInfoPgto uses them for the payment lookup.
                var paramInfoPgto = MontarParamInfoPgto(natureza, listaIdePgto);

                var infoPgto = ObterListaInfoPgto(cpfBenef, nrInscEstab, paramInfoPgto, requestId, retornoParametrosIniciais.DataPeriodo, id_evento);

                // Observ comes from the first row of this nature. When the nature is blank no row
                // passes the filter, so Observ is null.
                resultado.Add(new IdePgto()
                {
                    NatRend = natureza,
                    Observ = paramInfoPgto.NovaListaIdePgto.FirstOrDefault(x =>
                    x.NatRend == natureza && !string.IsNullOrWhiteSpace(x.NatRend) && !string.IsNullOrWhiteSpace(natureza))?.Observ,
                    InfoPgto = infoPgto
                });
            }

            return resultado;

        }


        /// <summary>
        /// The sending path does not group by nature. It returns one IdePgto for each row of the
        /// send query, each carrying the InfoPgto of its own Id_IdePgto.
        /// </summary>
        private List<IdePgto> ObterListaIdePgtoEnvio(string id_evento, string cpfBenef, string requestId)
        {
            var resultado = new List<IdePgto>();

            var listaIdePgto = DbContext.ObterLista<SelectIdePgto>(
                        sql: MontarSqlIdePgtoEnvio(id_evento),
                        param: new
                        {
                            id_evento,
                            ID = requestId
                        }
                    );

            // Each row triggers its own InfoPgto query, so n IdePgto rows mean n more database
            // calls.
            foreach (var selectIdePgto in listaIdePgto)
            {
                var infoPgto = ObterListaInfoPgtoEnvio(selectIdePgto.Id_IdePgto, cpfBenef, id_evento, requestId);

                resultado.Add(new IdePgto()
                {
                    NatRend = selectIdePgto.NatRend,
                    Observ = selectIdePgto.Observ,
                    InfoPgto = infoPgto
                });
            }

            return resultado;
        }

        private static FatEfdReinfParamInfoPgto MontarParamInfoPgto(string natureza, List<SelectIdePgto> listaIdePgto)
        {
            // Only the rows of the given nature are kept and copied into FatEfdReinfBuscaInfoPgto
            // objects. Distinct here uses SelectIdePgto equality, before the projection.
            var paramProdutos = new FatEfdReinfParamInfoPgto()
            {
                NovaListaIdePgto = listaIdePgto.Where(x => x.NatRend == natureza).Distinct()
                                          .Select(x => new FatEfdReinfBuscaInfoPgto()
                                          {
                                              NroNfse = x.NroNFSe,
                                              SerieNfse = x.SerieNFSe,
                                              NatRend = x.NatRend,
                                              Id_IdePgto = x.Id_IdePgto,
                                              Observ = x.Observ
                                          }).ToList()
            };

            // The values are joined with "','" so they can sit between single quotes in an SQL IN
            // list. Invoices 10 and 11 become the text 10','11, and the outer quotes must come
            // from the SQL that uses it.
            paramProdutos.Notas = string.Join("','", paramProdutos.NovaListaIdePgto.Select(x => x.NroNfse).Distinct());
            paramProdutos.Series = string.Join("','", paramProdutos.NovaListaIdePgto.Select(x => x.SerieNfse).Distinct());
            // Unlike the other three lists, this one is built from the whole listaIdePgto. It
            // holds every distinct nature found, not only the current one.
            paramProdutos.NaturezasRends = string.Join("','", listaIdePgto.Select(x => x.NatRend).Distinct());
            paramProdutos.IdsPgtos = string.Join("','", paramProdutos.NovaListaIdePgto.Select(x => x.Id_IdePgto).Distinct());

            return paramProdutos;
        }
    }
}
