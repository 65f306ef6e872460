/*
 * Lists every questionnaire answer recorded for one client, newest DTA_RESPOSTA first, through
 * DbContext.ObterLista from BaseModulo; each row carries the questionnaire description, the answer
 * keys and date, the motive description and a Respondido flag.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{    
    public class QuestionarioFaaModulo : BaseModulo
    {        
        public List<QuestionarioFaaModel> ObterDadosQuestionarioFaa(int Cliente)
        {
            // Respondido is 'S' when CAC_RESPOSTA_ITEM holds at least one item for the answer and
            // 'N' when it holds none; the left join keeps answers without a motive, leaving
            // DesMotivo null.
            var sql = $" select QUES.DES_QUESTIONARIO as DesQuestionario, \t \n" +
                $"                      RESP.RESPOSTA as Resposta, \n\t                                RESP.EMPRESA as Empresa, \n\t                                RESP.REVENDA as Revenda, \n\t                                RESP.CONTATO as Contato, \n\t                                RESP.QUESTIONARIO as Questionario, \n\t                                RESP.DTA_RESPOSTA as DtaResposta, \n\t                                RESP.CLIENTE as Cliente,\n                                    M.DES_MOTIVO as DesMotivo,\n\t\t\t\t\t\t\t\t    CASE\n\t\t\t\t\t\t\t\t\t (select COUNT(1) from CAC_RESPOSTA_ITEM I where RESP.EMPRESA = I.EMPRESA and RESP.RESPOSTA = I.RESPOSTA) \n\t\t\t\t\t\t\t\t\tWHEN 0 THEN 'N'\n\t\t\t\t\t\t\t        ELSE 'S' END Respondido\t\t\t\t\t\n                             from CAC_QUESTIONARIO QUES\n" +
                $"\t\t\t\t\t\t\t join CAC_RESPOSTA RESP on (RESP.EMPRESA = QUES.EMPRESA and RESP.QUESTIONARIO = QUES.QUESTIONARIO )\n" +
                $"\t\t\t\t\t\t\t left join GER_MOTIVO M on (M.MOTIVO = RESP.MOTIVO and M.EMPRESA = RESP.EMPRESA and M.REVENDA = RESP.REVENDA)\n" +
                $"                             where RESP.CLIENTE = {Cliente} order by RESP.DTA_RESPOSTA desc";

            return DbContext.ObterLista<QuestionarioFaaModel>(sql, true);
        }                    

        
    }
}
