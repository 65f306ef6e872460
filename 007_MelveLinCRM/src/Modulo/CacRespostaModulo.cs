/*
 * Queries questionnaire answers in CAC_RESPOSTA, mostly joined to CAC_QUESTIONARIO on both
 * questionnaire and company so descriptions come from the same company. MostraQuestionarios first
 * checks the user's permission for function 166, then builds its filter from the request model.
 * The other queries take plain values as named parameters, filtered by customer, service order,
 * contact or a recent date window.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Responses.Geral.Tabelas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.CRM.Modulo
{
    public class CacRespostaModulo : BaseModulo, ICacRespostaModulo
    {

     

        /// <summary>
        /// Reports the database type as a label, based on DbContext.IsSqlServer. Every non-SQL
        /// Server context is reported as "ORACLE".
        /// </summary>
        public string BancoDeDados { get
            {
                if (!DbContext.IsSqlServer())
                    return "ORACLE";
                else
                    return "SQLSERVER";
            }
        }

        public List<ReturnMostraQuestionarios> MostraQuestionarios(ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            var base_func = new FuncoesGerais();

            // The permission check runs before the mostra flag is read. So a user without
            // permission gets a BeltaroException with status 412 even when mostra is false.
            if (!base_func.PermissaoFuncao(model.Usuario, 166, null))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "166"), null, 412, "CRM0000166");
            }

            // The request model is turned into an expandable parameter object, so :Cliente and
            // :Empresa are bound from the model's own properties.
            dynamic parameters = CNPUtils.GetExpandibleObject(model);
            if (mostra)
            {
                var sqlObterListaReturnMostraQuestionarios = $@"select distinct R.QUESTIONARIO as Questionario,
                                     Q.DES_QUESTIONARIO as DesQuestionario,   
                                     R.DTA_RESPOSTA as DtaResposta,          
                                     R.CLIENTE as Cliente,                
                                     R.USUARIO as Usuario,                
                                     R.RESPOSTA as Resposta,               
                                     R.EMPRESA as Empresa,                
                                     R.REVENDA as Revenda                 
                      from  CAC_RESPOSTA     R,                
                            CAC_QUESTIONARIO Q                 
                      where R.QUESTIONARIO = Q.QUESTIONARIO    
                      and   R.EMPRESA      = Q.EMPRESA
                      and   R.CLIENTE = :Cliente ";




                // With a company/dealer list, an IN-style clause over R.EMPRESA and R.REVENDA is
                // appended. parameters is then replaced by the object that clause returns, which
                // carries both the model values and the list values. Without a list, only the
                // company is filtered.
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    var clausulaEmpresaRevendaSQLResult = CNPUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "r.empresa", "R.revenda", parameters);
                    sqlObterListaReturnMostraQuestionarios += $" and ({clausulaEmpresaRevendaSQLResult.Command}) ";
                    parameters = clausulaEmpresaRevendaSQLResult.Parameter;
                }
                else
                {
                    sqlObterListaReturnMostraQuestionarios += " and R.EMPRESA = :Empresa";
                }
                sqlObterListaReturnMostraQuestionarios += " order by R.EMPRESA ,  R.REVENDA ";

                return DbContext.ObterLista<ReturnMostraQuestionarios>(sqlObterListaReturnMostraQuestionarios, parameters);
            }
            else
                return null;
        }

        /// <summary>
        /// A row matches when it has the given company and dealer and either the service order or
        /// the contact matches. Only one of them needs to match, so a contact's answers can appear
        /// even when their service order differs.
        /// </summary>
        public List<Questionarios> ObterQuestionarios(int empresa, int revenda, int nroOS, int contato)
        {
            var sqlObterListaQuestionarios = $"select R.DTA_RESPOSTA DtaResposta, Q.DES_QUESTIONARIO DesQuestionario\n" +
                                             $"                        from CAC_RESPOSTA R, CAC_QUESTIONARIO Q \n" +
                                             $"                        where R.QUESTIONARIO = Q.QUESTIONARIO and R.EMPRESA = Q.EMPRESA and R.EMPRESA = :empresa and R.REVENDA = :revenda and (R.NRO_OS = :nroOS or R.CONTATO = :contato) \n" +
                                             $"                        order by R.DTA_RESPOSTA";
            return DbContext.ObterLista<Questionarios>(sqlObterListaQuestionarios, new { empresa, revenda, nroOS, contato });
        }

        public ReturnResposta ObterResposta(int cliente, string questionarioResp, int periodoRespostaQuest)
        {
            // The window runs from periodoRespostaQuest days before the current UTC time up to
            // now. For example, 30 covers the last 30 days. A negative value puts the start after
            // the end, so BETWEEN matches nothing.
            DateTime dataInicio = DateTime.UtcNow.AddDays(-1 * periodoRespostaQuest);
            DateTime dataFim = DateTime.UtcNow;

            var sqlObterReturnResposta = $"SELECT RESPOSTA FROM CAC_RESPOSTA \n" +
                                         $" WHERE CLIENTE = :cliente\n" +
                                         $"   AND QUESTIONARIO IN (:questionarioResp) \n" +
                                         $"   AND DTA_RESPOSTA BETWEEN :dataInicio\n" +
                                         $"   AND :dataFim\n" +
                                         $"   AND MOTIVO IS NULL";

            // Only answers with no MOTIVO count. The result is a single ReturnResposta mapped from
            // the RESPOSTA column.
            return DbContext.Obter<ReturnResposta>(sqlObterReturnResposta, new { cliente, questionarioResp, dataInicio, dataFim });
        }

        public long? GetRespostaContato(int empresa, int revenda, int contato)
        {
            var sqlObterRespostaContato = $"select RESPOSTA \n" +
                                           "                                     from CAC_RESPOSTA \n" +
                                           "                                    where EMPRESA = :empresa\n" +
                                           "                                      and REVENDA = :revenda\n" +
                                           "                                      and CONTATO = :contato ";

            // ExecuteScalar reads the first column of the first row into a nullable long, so the
            // caller receives a value typed to allow null.
            return DbContext.ExecuteScalar<long?>(sqlObterRespostaContato, new { empresa, revenda, contato });
        }

        /// <summary>
        /// DISTINCT removes duplicate description-and-date pairs when several answers of one
        /// questionnaire share a timestamp. Results are in answer-date order.
        /// </summary>
        public List<Questionarios> ListarQuestionariosPorNroOs(int empresa, int revenda, int nroOs)
        {
            var sqlObterQuestionariosPorNroOs = $"SELECT DISTINCT \n" +
                                                $"                                    Q.DES_QUESTIONARIO DesQuestionario, \n" +
                                                $"                                    R.DTA_RESPOSTA DtaResposta\n" +
                                                $"                               FROM CAC_RESPOSTA  R, CAC_QUESTIONARIO Q \n" +
                                                $"                              WHERE R.QUESTIONARIO = Q.QUESTIONARIO \n" +
                                                $"                                AND R.EMPRESA = Q.EMPRESA \n" +
                                                $"                                AND R.EMPRESA = :empresa \n" +
                                                $"                                AND R.REVENDA = :revenda \n" +
                                                $"                                AND R.NRO_OS = :nroOs \n" +
                                                $"                           ORDER BY R.DTA_RESPOSTA";

            return DbContext.ObterLista<Questionarios>(sqlObterQuestionariosPorNroOs, new { empresa, revenda, nroOs });
        }
    }
}
