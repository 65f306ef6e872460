using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static MelveLin.DTO.Models.Faturamento.EFDReinf.EFDReinf;
using IdePgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.IdePgto;
using IdeBenef = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.IdeBenef;
using InfoPgto = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgto;
using InfoPgtoExt = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgtoExt;
using InfoProcRet = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoProcRet;
using InfoProcJud = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoProcJud;
using IdeAdv = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.IdeAdv;
namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    /// <summary>
    /// Evento de Retenção, Informação de Pagamento ou Crédito a Pessoa jurídica
    /// </summary>
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        /// <summary>
        /// Retorna a consulta dos eventos para envio, agrupados por beneficiário
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="retornoParametrosIniciais"></param>
        /// <returns></returns>
        private List<FatConsultaPgtoCredPJResponse> RetornaConsultaEnvio(string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            List<FatConsultaPgtoCredPJResponse> respostaCollection = new List<FatConsultaPgtoCredPJResponse>();

            // Each header row that comes back becomes one response entry for one beneficiary.
            var retornoDb = DbContext.ObterLista<FatEFDEvtPgtoCredPJCapaModel>(MontarSqlCentralEnvio(retornoParametrosIniciais.DataPeriodo, retornoParametrosIniciais.CnpjEmpresas), new { requestId, retornoParametrosIniciais.DataPeriodo, retornoParametrosIniciais.CnpjEmpresas });

            foreach (FatEFDEvtPgtoCredPJCapaModel itemRetorno in retornoDb)
            {
                // The payments of each beneficiary are loaded per header, by event Id and
                // beneficiary CNPJ.
                List<IdePgto> ideBenefDetalheColection = ObterListaIdePgtoEnvio(itemRetorno.Id, itemRetorno.CnpjBenef, requestId);

                var beneficiario = new IdeBenef
                {
                    CnpjBenef = itemRetorno.CnpjBenef,
                    NmBenef = itemRetorno.NmBenef,
                    IsenImun = itemRetorno.IsenImun,
                    IdePgto = ideBenefDetalheColection
                };

                // Each entry passes through the company and beneficiary validation before it is
                // added, and the list keeps the query's order.
                respostaCollection.Add(ValidarEmpresaEbeneficiario(itemRetorno, beneficiario));
            }

            return respostaCollection;
        }

        /// <summary>
        /// Método para deletar registros relacionados a pessoas júridicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>

        private void DeletarRegistrosPj(IDbTransaction transaction)
        {
            try
            {
                // Order matters: each delete resolves its rows through EFD_INFOPGTO and
                // EFD_IDEPGTO, so children must go before those parents are removed. IDEADV is
                // reached through INFOPROCJUD, so it must run before INFOPROCJUD is deleted, and
                // INFOPGTO and IDEPGTO come after all their children.
                DeletarPorInfoPgtoPj(transaction, "IDEADV", "INFOPROCJUD");
                DeletarPorInfoPgtoPj(transaction, "INFOPROCRET", "");
                DeletarPorInfoPgtoPj(transaction, "INFOPROCJUD", "");
                DeletarPorInfoPgtoPj(transaction, "INFOPGTOEXT", "");
                DeletarPorInfoPgtoPj(transaction, "INFOPGTO", "");
                DeletarPorIdEventoPj(transaction, "EFD_IDEPGTO", "ID_EVENTO");
                // EFD_NFS is keyed by the column ID rather than ID_EVENTO, holding the same event
                // Id that InserirEFDNfsPj writes.
                DeletarPorIdEventoPj(transaction, "EFD_NFS", "ID");
                DeletarPorIdEventoPj(transaction, "EFD_EVTRET_RETORNO", "ID_EVENTO");
            }
            catch (Exception ex)
            {
                // An exact type check is used, so a subclass of BeltaroException takes the generic
                // branch. Either way the error is logged first and then rethrown as a
                // BeltaroException that carries the event Id.
                if(ex.GetType()==typeof(BeltaroException))
                {
                    BeltaroException linEx = (BeltaroException)ex;
                    GravarLog.GravarLogErro(linEx.GetErrorObject().ToString(), "Erro ao apagar dados em tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "FatEFDReinfEvtPgtoCredPJModulo");
                }
                else
                {
                    GravarLog.GravarLogErro(string.Format(FaturamentoError.ERRO_REMOVER_REGISTROS_REINF_EFD, ModelGravar.Id, ex.Message), "Erro ao apagar dados em tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "FatEFDReinfEvtPgtoCredPJModulo");
                }
                
                throw new BeltaroException(string.Format(FaturamentoError.ERRO_REMOVER_REGISTROS_REINF_EFD,
                                                        ModelGravar.Id, ex.Message));
            }
        }
        /// <summary>
        /// Método para deletar registros na tabela especificada a partir do ID_EVENTO.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="tabela">Nome da tabela da qual os registros devem ser deletados.</param>
        /// <param name="campoChave">Nome da coluna usada para identificar o ID_EVENTO. Se não especificado, usa "ID_EVENTO".</param>
        private void DeletarPorIdEventoPj(IDbTransaction transaction, string tabela, string campoChave = Constants.ID_EVENTO)
        {
            var sql = $"delete from {tabela} where {campoChave} = :Id";
            DbContext.Execute(sql, new { ModelGravar.Id }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "4020-DeletarPorIdEvento");
        }


        /// <summary>
        /// Método para deletar registros na tabela associada a partir do ID_INFOPGTO.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="tabela">Nome da tabela da qual os registros devem ser deletados.</param>
        /// <param name="campoChave">Nome da coluna usada para identificar o ID_INFOPGTO. Se não especificado, usa o nome da "tabela".</param>
        private void DeletarPorInfoPgtoPj(IDbTransaction transaction, string tabela, string campoChave = "")
        {
            // With an empty key the table is its own key, e.g. "INFOPGTOEXT" gives "delete from
            // EFD_INFOPGTOEXT where ID_INFOPGTOEXT in (select CHA.ID_INFOPGTOEXT from
            // EFD_INFOPGTOEXT CHA ...)". For IDEADV the key is INFOPROCJUD, so advogado rows are
            // matched through their parent judicial process.
            if(campoChave == "")
            {
                campoChave = tabela;
            }

            // The table name and the key column are spliced into the SQL text, so only the fixed
            // literals passed in this class may reach here; the subquery walks the chain child →
            // EFD_INFOPGTO → EFD_IDEPGTO to pick the rows that belong to this event's Id.
            var sql = $@"delete from EFD_{tabela}
                                     where ID_{campoChave} in (select CHA.ID_{campoChave}
                                                              from EFD_{campoChave} CHA,
                                                                   EFD_INFOPGTO PGTO,
                                                                   EFD_IDEPGTO IPGT
                                                             where CHA.ID_INFOPGTO = PGTO.ID_INFOPGTO
                                                               and PGTO.ID_IDEPGTO = IPGT.ID_IDEPGTO
                                                               and IPGT.ID_EVENTO = :Id)";
            DbContext.Execute(sql, new { ModelGravar.Id }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "4020-DeletarPorInfoPgto");
        }
        /// <summary>
        /// Método para inserir registros relacionados a pessoas júridicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        private void InserirRegistrosPj(IDbTransaction transaction)
        {
            try
            {
                // The event header is inserted before its IDEPGTO children, which carry its Id.
                // Any failure is turned into a single logged exception tagged with operation "I".
                InserirEFDEvtRetRetornoPj(transaction);
                InserirEFDIdePgtoPj(transaction);
            }
            catch (Exception ex)
            {
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(ex, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), FaturamentoError.ERRO_GRAVAR_REGISTRO_4020_EFD_BD, "GravarEFDReinfPgtoCredPessoaJuridica", "I");
            }
        }
        /// <summary>
        /// Método para inserir os dados na tabela EFD_IDEPGTO vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>

        private void InserirEFDIdePgtoPj(IDbTransaction transaction)
        {
            foreach (var regIdePgto in ModelGravar.IdeBenef.IdePgto)
            {
                // Every child table draws its key from BuscaProximoNumero, called once per row,
                // and that key links the children to this row.
                var idIdePgto = _funcao.BuscaProximoNumero(1,
                   1,
                   Constants.EFD_IDEPGTO,
                   Constants.ID_IDEPGTO,
                   NumeroConstants.UM).ToString();

                DbContext.Execute(INS_EFD_IDEPGTO, new { Id = ModelGravar.Id, Id_IdepGto = idIdePgto, regIdePgto.NatRend, regIdePgto.Observ }, transaction);

                // The IDEPGTO row has already been executed inside the transaction before this
                // check, so the throw depends on the caller rolling back to avoid leaving a parent
                // with no payments. Its 412 code marks an event that carries no retentions.
                if (regIdePgto.InfoPgto == null || regIdePgto.InfoPgto.Count <= 0)
                {
                    throw new BeltaroException(string.Format(FaturamentoError.ERRO_EVENTO_SEM_RETENCOES, ModelGravar.Id), "", null, NumeroConstants.EXCEPTION_DEFAULT_412, "", null);
                }

                InserirEFDInfoPgtoPj(transaction, idIdePgto, regIdePgto.InfoPgto);
            }
        }

        /// <summary>
        /// Obtém o tipo do tributo com base nas informações de pagamento.
        /// </summary>
        /// <param name="regInfoPgto">Informações de pagamento.</param>
        /// <returns>O tipo do Tributo encontrado.</returns>
        private static string ObterTipoDoTributo(InfoPgto regInfoPgto)
        {
            // This reads as two alternatives: aggregated base and value both positive; or CSLL, PP
            // and Cofins bases and values all positive with no IR, meaning the IR base null, or the
            // IR base zero and IR null, or IR zero. Either one of them yields PCC.
            // IR is returned only when none of those hold and both the IR base and the IR value
            // are positive; otherwise SEM.
            if (FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseAgreg) > default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrAgreg) > default(decimal) ||
                FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseCSLL) > default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrCSLL) > default(decimal) &&
                FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBasePP) > default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrPP) > default(decimal) &&
                FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseCofins) > default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrCofins) > default(decimal) &&
                (FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseIR) == null ||
                FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseIR) == default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrIR) == null ||
                FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrIR) == default(decimal)))
                return EFDTipoTributo.PCC;
            else if (FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseIR) > default(decimal) && FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrIR) > default(decimal))
                return EFDTipoTributo.IR;
            else
                return Constants.SEM;
        }

        /// <summary>
        /// Método para inserir os dados na tabela EFD_INFOPGTO vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="id_IdePgto">O ID do registro "pai" na tabela EFD_IDEPGTO.</param>
        /// <param name="infoPgto">Uma lista de objetos com as informações de pagamento dentro de IdePgto</param>

        private void InserirEFDInfoPgtoPj(IDbTransaction transaction, string id_IdePgto, List<InfoPgto> infoPgto)
        {
            foreach (var regInfoPgto in infoPgto)
            {
                var idInfoPgto = _funcao.BuscaProximoNumero(1,
                 1,
                 Constants.EFD_INFOPGTO,
                 Constants.ID_INFOPGTO,
                 NumeroConstants.UM).ToString();

                var percSCP = FatEfdReinfUtils.ToDecimal(regInfoPgto.PercSCP);
                var vlrBruto = FatEfdReinfUtils.ToDecimal(regInfoPgto.VlrBruto);
                var vlrBaseIR = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseIR);
                var vlrIR = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrIR);
                var vlrBaseAgreg = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseAgreg);
                var vlrAgreg = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrAgreg);
                var vlrBaseCSLL = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseCSLL);
                var vlrCSLL = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrCSLL);
                var vlrBaseCofins = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBaseCofins);
                var vlrCofins = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrCofins);
                var vlrBasePP = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrBasePP);
                var vlrPP = FatEfdReinfUtils.ToDecimal(regInfoPgto.Retencoes.VlrPP);
                // Both dates are written as "yyyy/MM/dd" strings, e.g. 2024-03-05 becomes
                // "2024/03/05". A null date converts to DateTime.MinValue, giving "0001/01/01".
                var dtNFSe = Convert.ToDateTime(regInfoPgto.DtNfse).ToString("yyyy/MM/dd");
                var dtFG = Convert.ToDateTime(regInfoPgto.DtFG).ToString("yyyy/MM/dd").ToString();
                // The service description is cut to 20 characters to fit its column.
                var servicoNfse = regInfoPgto.ServicoNfse.Truncate(20);
                var tpInscEstab = regInfoPgto.TpInscEstab.ToInt();
                var tipoDoTributo = ObterTipoDoTributo(regInfoPgto);
                // Every row saved through this path is marked with origin 'S', separate from
                // OrigemInfo, which comes from the input.
                var origemInfo = 'S';

                DbContext.Execute(INS_EFD_INFOPGTO, new
                {
                    Id_InfoPgto = idInfoPgto,
                    regInfoPgto.NroNfse,
                    regInfoPgto.SerieNfse,
                    servicoNfse,
                    dtNFSe,
                    dtFG,
                    vlrBruto,
                    regInfoPgto.IndFciScp,
                    regInfoPgto.NrInscFciScp,
                    percSCP,
                    regInfoPgto.IndJud,
                    regInfoPgto.PaisResidExt,
                    vlrBaseIR,
                    vlrIR,
                    vlrBaseAgreg,
                    vlrAgreg,
                    vlrBaseCSLL,
                    vlrCSLL,
                    vlrBaseCofins,
                    vlrCofins,
                    vlrBasePP,
                    vlrPP,
                    regInfoPgto.Observ,
                    regInfoPgto.DtEscrCont,
                    Id_IdePgto = id_IdePgto,
                    TpInscEstab = tpInscEstab,
                    regInfoPgto.NrInscEstab,
                    regInfoPgto.OrigemInfo,
                    TipoTrib = tipoDoTributo,
                    OrigemProcesso = origemInfo
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPGTO, "4020-InserirEFDInfoPgto");

                if (regInfoPgto.InfoProcRet != null && regInfoPgto.InfoProcRet.Count > 0)
                {
                    InserirEFDInfoProcRetPj(transaction, idInfoPgto, regInfoPgto.InfoProcRet);
                }

                if (regInfoPgto.InfoProcJud != null && regInfoPgto.InfoProcJud.Count > 0)
                {
                    // Only the first judicial process and the first abroad-payment entry of each
                    // payment are stored; any further entries in those lists are ignored.
                    InserirEFDInfoProcJudPj(transaction, idInfoPgto, regInfoPgto.InfoProcJud[0]);
                }

                if (regInfoPgto.InfoPgtoExt != null && regInfoPgto.InfoPgtoExt.Count > 0)
                {
                    InserirEFDInfoPgtoExtPj(transaction, idInfoPgto, regInfoPgto.InfoPgtoExt[0]);
                }

                // The invoice is stored once per event, beneficiary, number and series, so several
                // payments on the same invoice produce a single EFD_NFS row.
                InserirEFDNfsPj(transaction, regInfoPgto);
            }
        }
        /// <summary>
        /// Método para inserir os dados na tabela EFD_INFOPGTOEXT vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="id_InfoPgto">O ID do registro "pai" na tabela EFD_INFOPGTO.</param>
        /// <param name="infoPgtoExt">Objeto com as informações de pagamento dentro de IdePgto/InfoPgto.</param>
        private void InserirEFDInfoPgtoExtPj(IDbTransaction transaction, string id_InfoPgto, InfoPgtoExt infoPgtoExt)
        {
            var id_InfoPgtoExt = _funcao.BuscaProximoNumero(1,
                                                    1,
                                                    Constants.EFD_INFOPGTOEXT,
                                                    Constants.ID_INFOPGTOEXT,
                                                    NumeroConstants.UM).ToString();

            // Only the first address of EndExt is saved, and the list must hold at least one entry
            // or the indexing throws.
            DbContext.Execute(INS_EFD_INFOPGTOEXT, new
            {
                Id_InfoPgtoExt = id_InfoPgtoExt,
                infoPgtoExt.IndNIF,
                infoPgtoExt.NifBenef,
                infoPgtoExt.RelFontPg,
                infoPgtoExt.FrmTribut,
                infoPgtoExt.EndExt[0].DscLograd,
                infoPgtoExt.EndExt[0].NrLograd,
                infoPgtoExt.EndExt[0].Complem,
                infoPgtoExt.EndExt[0].Bairro,
                infoPgtoExt.EndExt[0].Cidade,
                infoPgtoExt.EndExt[0].Estado,
                infoPgtoExt.EndExt[0].CodPostal,
                infoPgtoExt.EndExt[0].Telef,
                Id_InfoPgto = id_InfoPgto
            }, transaction);

            GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPGTOEXT, "4020-InserirEFDInfoPgtoExt");


        }
        /// <summary>
        /// Método para inserir os dados na tabela EFD_INFOPROCRET vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="id_InfoPgto">O ID do registro "pai" na tabela EFD_INFOPGTO.</param>
        /// <param name="infoProcRet">Uma lista de objetos com as informações de processo retido dentro de IdePgto/InfoPgto.</param>
        private void InserirEFDInfoProcRetPj(IDbTransaction transaction, string id_InfoPgto, List<InfoProcRet> infoProcRet)
        {
            foreach (var regInfoProcRet in infoProcRet)
            {
                var idProcRet = _funcao.BuscaProximoNumero(1,
                                                    1,
                                                    Constants.EFD_INFOPROCRET,
                                                    Constants.ID_INFOPROCRET,
                                                    NumeroConstants.UM).ToString();

                var vlrBaseSuspIR = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrBaseSuspIR);
                var vlrNIR = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrNIR);
                var vlrDepIR = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrDepIR);
                var vlrBaseSuspCSLL = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrBaseSuspCSLL);
                var vlrNCSLL = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrNCSLL);
                var vlrDepCSLL = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrDepCSLL);
                var vlrBaseSuspCofins = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrBaseSuspCofins);
                var vlrNCofins = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrNCofins);
                var vlrDepCofins = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrDepCofins);
                var vlrBaseSuspPP = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrBaseSuspPP);
                var vlrNPP = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrNPP);
                var vlrDepPP = FatEfdReinfUtils.ToDecimal(regInfoProcRet.VlrDepPP);

                DbContext.Execute(INS_EFD_INFOPROCRET, new
                {
                    Id_ProcRet = idProcRet,
                    regInfoProcRet.TpProcRet,
                    regInfoProcRet.NrProcRet,
                    regInfoProcRet.CodSusp,
                    vlrBaseSuspIR,
                    vlrNIR,
                    vlrDepIR,
                    vlrBaseSuspCSLL,
                    vlrNCSLL,
                    vlrDepCSLL,
                    vlrBaseSuspCofins,
                    vlrNCofins,
                    vlrDepCofins,
                    vlrBaseSuspPP,
                    vlrNPP,
                    vlrDepPP,
                    Id_InfoPgto = id_InfoPgto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPROCRET, "4020-InserirEFDInfoProcRet");
            }
        }
        /// <summary>
        /// Método para inserir os dados na tabela EFD_INFOPROCJUD vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="id_InfoPgto">O ID do registro "pai" na tabela EFD_INFOPGTO.</param>
        /// <param name="infoProcJud">Objeto com as informações de processo judicial dentro de IdePgto/InfoPgto.</param>
        private void InserirEFDInfoProcJudPj(IDbTransaction transaction, string id_InfoPgto, InfoProcJud infoProcJud)
        {
            var id_InfoProcJud = _funcao.BuscaProximoNumero(1,
                                                 1,
                                                 Constants.EFD_INFOPROCJUD,
                                                 Constants.ID_INFOPROCJUD,
                                                 NumeroConstants.UM).ToString();
            // Only the first expense entry of the process is read, and its lawyer list is passed
            // on. Without an expense entry the cost fields stay null and no lawyer rows are
            // written; IdeAdv must not be null, because the loop below iterates it directly.
            bool existeDespProcJud = infoProcJud.DespProcJud != null && infoProcJud.DespProcJud.Count > 0;
            var vlrDespCustas = existeDespProcJud ? FatEfdReinfUtils.ToDecimal(infoProcJud.DespProcJud[0].VlrDespCustas) : null;
            var vlrDespAdvogados = existeDespProcJud ? FatEfdReinfUtils.ToDecimal(infoProcJud.DespProcJud[0].VlrDespAdvogados) : null;

            DbContext.Execute(INS_EFD_INFOPROCJUD, new
            {
                Id_InfoProcJud = id_InfoProcJud,
                infoProcJud.NrProc,
                infoProcJud.IndOrigRec,
                infoProcJud.CnpjOrigRecurso,
                infoProcJud.Descr,
                vlrDespCustas,
                vlrDespAdvogados,
                Id_InfoPgto = id_InfoPgto
            }, transaction);

            GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPROCJUD, "4020-InserirEFDInfoProcJud");
            if (existeDespProcJud)
            {
                InserirEFDIdeAdvPj(transaction, id_InfoProcJud, infoProcJud.DespProcJud[0].IdeAdv);
            }
        }

        /// <summary>
        /// Método para inserir os dados na tabela EFD_IDEADV vinculada apenas a pessoas jurídicas.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="id_InfoProcJud">O ID do registro "pai" na tabela EFD_INFOPROCJUD.</param>
        /// <param name="ideAdv">Uma lista de objetos com as informações de IDEADV dentro de InfoProcJud.</param>
        private void InserirEFDIdeAdvPj(IDbTransaction transaction, string id_InfoProcJud, List<IdeAdv> ideAdv)
        {
            foreach (var regIdeAdv in ideAdv)
            {
                var idIdeAdv = _funcao.BuscaProximoNumero(1,
                                                 1,
                                                 Constants.EFD_IDEADV,
                                                 Constants.ID_IDEADV,
                                                 NumeroConstants.UM).ToString();
                var vlrAdv = FatEfdReinfUtils.ToDecimal(regIdeAdv.VlrAdv);

                DbContext.Execute(INS_EFD_IDEADV, new
                {
                    Id_IdeAdv = idIdeAdv,
                    regIdeAdv.TpInscAdv,
                    regIdeAdv.NrInscAdv,
                    vlrAdv,
                    Id_InfoProcJud = id_InfoProcJud
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_IDEADV, "4020-InserirEFDIdeAdv");
            }
        }
        /// <summary>
        /// Método para inserir os dados na tabela EFD_EVTRET_RETORNO.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>

        private void InserirEFDEvtRetRetornoPj(IDbTransaction transaction)
        {

            // Only when Preparado is "NOVO" (case-insensitive) are the establishment name and the
            // beneficiary name looked up again inside the transaction, overwriting what the model
            // carried; in every other case the stored values are saved as received.
            if (!string.IsNullOrWhiteSpace(ModelGravar.Preparado) && ModelGravar.Preparado.ToUpper().Equals(Constants.NOVO))
            {
                ModelGravar.NmRazaoEstab = EfdConsistencias.BuscarRazaoSocialEstab(ModelGravar.NrInscEstab, transaction);
                ModelGravar.IdeBenef.NmBenef = EfdConsistencias.BuscarNomeBeneficiario(ModelGravar.IdeBenef.CnpjBenef, "4020", transaction);
            }

            // The codes arrive as strings and are stored as integers.
            var indRetif = ModelGravar.IndRetif.ToInt();
            var tpAmb = ModelGravar.TpAmb.ToInt();
            var procEmi = ModelGravar.ProcEmi.ToInt();
            var tpInsc = ModelGravar.TpInsc.ToInt();
            var tpInscEstab = ModelGravar.TpInscEstab.ToInt();

            DbContext.Execute(INS_EFD_EVTRET_RETORNO, new
            {
                Id = ModelGravar.Id,
                IndRetif = indRetif,
                ModelGravar.NrRecibo,
                ModelGravar.PerApur,
                TpAmb = tpAmb,
                ProcEmi = procEmi,
                ModelGravar.VerProc,
                TpInsc = tpInsc,
                ModelGravar.NrInsc,
                ModelGravar.NatJur,
                TpInscEstab = tpInscEstab,
                ModelGravar.NrInscEstab,
                ModelGravar.NmRazaoEstab,
                ModelGravar.IdeBenef.CnpjBenef,
                ModelGravar.IdeBenef.NmBenef,
                ModelGravar.IdeBenef.IsenImun,
                ModelGravar.IdeBenef.IdeEvtAdic,
                EvtInfoContri.CentralizaMatriz
            }, transaction);

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_RETORNO, "4020-InserirEFDEvtRetRetorno");
        }

        /// <summary>
        /// Método para inserir os dados na tabela EFD_NFS.
        /// </summary>
        /// <param name="transaction">A transação de banco de dados.</param>
        /// <param name="infoPgto">Objeto contendo o número, a série e os dados da nota a ser gravada.</param>
        private void InserirEFDNfsPj(IDbTransaction transaction, InfoPgto infoPgto)
        {
            var nfsExistente = EfdConsistencias.IdentificarEfdNfs(ModelGravar.Id, ModelGravar.IdeBenef.CnpjBenef, infoPgto.NroNfse, infoPgto.SerieNfse, "1", "4020", transaction);

            // A row is inserted only when no matching invoice exists yet for this event, so
            // re-saving a payment does not duplicate the note.
            if (nfsExistente == null)
            {
                var vlrBruto = FatEfdReinfUtils.ToDecimal(infoPgto.VlrBruto);

                DbContext.Execute(INS_EFD_NFS, new
                {
                    ModelGravar.Id,
                    ModelGravar.IdeBenef.CnpjBenef,
                    infoPgto.SerieNfse,
                    infoPgto.NroNfse,
                    infoPgto.DtNfse,
                    vlrBruto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_NFS, "4020-InserirEFDNfs");
            }
        }
    }
}
