/*
 * Looks for a lead linked to an active contact of origin 'P' that belongs to the given client in
 * the given company and branch, and then points that lead's GMC_LEADS_CONTATO row at the given
 * contact. Both the query and the update go through the Conexao singleton rather than a DbContext,
 * with values interpolated straight into the SQL text.
 */
using MelveLin.Utils;
using System.Linq;
using System.Transactions;

namespace MelveLin.CRM.Modulo
{
    //Serve para ajeitar o contato id no lead
    //Lead gerando duplicado no contato atualiza o contato id
    public class CacServerLeadPecasGM
    {
        /// <summary>
        /// Returns true on every path, whether or not a lead was found or updated.
        /// </summary>
        public static bool VerificaLeadPecasGM(int empresa, int revenda, int cliente, long contato) 
        {            
            // The inner query keeps leads whose GMC_LEADS_ATUALIZACOES entries, if any, all have
            // METODO 0 or 10. It then joins them to the client through CAC_CONTATO.CLIENTE,
            // filtered by company and branch.
            string sql = $@"SELECT LEAD.LEAD_ID
                        FROM FAT_CLIENTE FC
                        INNER JOIN (
                            select CC.EMPRESA, 
                                CC.REVENDA, 
                                CC.CLIENTE, 
                                GLC.LEAD_ID
                            from CAC_CONTATO CC
                            inner join GMC_LEADS_CONTATO GLC 
                                on ( GLC.EMPRESA = CC.EMPRESA 
                                    and GLC.REVENDA = CC.REVENDA 
                                    and GLC.CONTATO = CC.CONTATO
                                )
                            where CC.SITUACAO = 'A'
                                and CC.ORIGEM = 'P'
                                and not exists
                                ( select 1 EXISTE
                                    from GMC_LEADS_ATUALIZACOES GLA
                                    where GLC.EMPRESA = GLA.EMPRESA
                                        and GLC.REVENDA = GLA.REVENDA
                                        and GLC.LEAD_ID = GLA.LEAD_ID
                                        and GLA.METODO <> 0
                                        and GLA.METODO <> 10
                                )
                        ) LEAD on 
                        ( LEAD.CLIENTE = FC.CLIENTE 
                            and LEAD.EMPRESA = {empresa}
                            and LEAD.REVENDA = {revenda} 
                        )
                        where FC.CLIENTE = {cliente} ";

            string didLead = Conexao.GetInstance().GetScalar <string>(sql);
            // A null or empty result means no qualifying lead, and the update is skipped.
            if (!string.IsNullOrEmpty(didLead))
            {
                sql = $@"UPDATE GMC_LEADS_CONTATO 
                        SET CONTATO = {contato} 
                        WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND LEAD_ID = '{didLead.Replace("'", "''")}'";
                Conexao.GetInstance().ManipulasiData(sql);
            }            

            return true;
        }
    }
}
