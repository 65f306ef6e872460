/*
 * Reads VW lead data linked to a CRM contact: the update history of its leads, and whether the
 * contact has any lead at all. Both methods select the contact in CAC_LEAD_CONTATO by empresa,
 * revenda and contato.
 */
using System.Collections.Generic;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class CacAtualizacoesLeadvwModulo : BaseModulo
    {
        /// <summary>
        /// Joins updates to contact links by ID_LEAD_VW. A contact with several leads gets all
        /// their updates, ordered by lead and then by sequence. An empty list means no linked
        /// updates exist.
        /// </summary>
        public List<InicializaLeadsVwContatosInteresseModel> InicializaAbaLeadsVwContatosInteresse(
            int empresa,
            int revenda,
            long contato)
        {
            const string sql = @"
        SELECT 
            CAL.SEQUENCIA Sequencia, 
            CAL.STATUS_LEAD StatusLead, 
            CAL.DTA_ATUALIZACAO DataAtualizacao, 
            CAL.ENVIOU Enviou, 
            CAL.ID_LEAD_VW IdLeadVw, 
            CAL.USUARIO Usuario, 
            CAL.CODIGO_ERRO CodigoErro, 
            CAL.DESCRICAO_ERRO DescricaoErro
        FROM 
            CAC_ATUALIZACOES_LEADVW CAL 
        JOIN 
            CAC_LEAD_CONTATO CLC ON CLC.ID_LEAD_VW = CAL.ID_LEAD_VW
        WHERE 
            CLC.EMPRESA = :empresa
            AND CLC.REVENDA = :revenda
            AND CLC.CONTATO = :contato
        ORDER BY 
            CAL.ID_LEAD_VW, CAL.SEQUENCIA";

            return DbContext.ObterLista<InicializaLeadsVwContatosInteresseModel>(sql, new
            {
                empresa,
                revenda,
                contato
            });
        }

        /// <summary>
        /// Counts link rows and returns true when at least one exists; for example, a count of 2
        /// returns true.
        /// </summary>
        public bool ContatoPossuiLead(int empresa, int revenda, long contato)
        {
            var count = DbContext.ObterScalar<int>(@" SELECT COUNT(*)
                  FROM CAC_LEAD_CONTATO
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CONTATO = :contato ",
                                                    new
                                                    {
                                                        empresa,
                                                        revenda,
                                                        contato
                                                    });

            return count > 0;
        }
    }
}
