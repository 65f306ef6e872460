/*
 * Reads and writes open banking records through the shared DbContext. GravaEvento and
 * BuscaEventoPorId store and fetch rows of FIN_WS_OPENBANKING keyed by an idempotency id.
 * ObtemListaContas lists the distinct account ids. GetAmbiente reads the environment value from
 * the EMPRESA 1 / REVENDA 1 row of GER_REVENDA, and IsSandBox turns that value into a yes/no
 * answer.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Financeiro.Modulos
{
    public class OpenBankingModulo : BaseModulo
    {
        /// <summary>
        /// The named parameters bind by name to the model's IdIdempotencia, TipoEvento, IdConta and
        /// DtaProcessamentoEvento properties.
        /// </summary>
        public void GravaEvento(FinWsOpenBankingModel Evento)
        {
            string sql = @"INSERT INTO FIN_WS_OPENBANKING (ID_IDEMPOTENCIA, TIPO_EVENTO, ID_CONTA, DTA_PROCESSAMENTO_EVENTO) 
                           VALUES
                           (:IdIdempotencia, :TipoEvento, :IdConta, :DtaProcessamentoEvento)";

            DbContext.Execute(sql, Evento);
        }

        /// <summary>
        /// The column aliases match the model's property names so the row maps onto it, and the
        /// anonymous object's Id property fills :Id.
        /// </summary>
        public FinWsOpenBankingModel BuscaEventoPorId(string Id)
        {
            string sql = @"SELECT ID_IDEMPOTENCIA AS IdIdempotencia,
                            TIPO_EVENTO AS TipoEvento, 
                            ID_CONTA AS IdConta,
                            DTA_PROCESSAMENTO_EVENTO AS DtaProcessamentoEvento
                           FROM FIN_WS_OPENBANKING 
                            WHERE ID_IDEMPOTENCIA = :Id";

            return DbContext.Obter<FinWsOpenBankingModel>(sql, new { Id });
        }

        public int GetAmbiente()
        {
            // COALESCE makes a null column read as 0, which equals the HOMOLOGACAO constant used
            // by ProxyOpenBankingModulo.
            string sql = "SELECT COALESCE(AMBIENTE_OPENBANKING, 0) AS AMBIENTE FROM GER_REVENDA WHERE EMPRESA = 1 AND REVENDA = 1";

            return DbContext.ExecuteScalar<int>(sql);
        }

        public List<string> ObtemListaContas()
        {
            string sql = "SELECT DISTINCT ACCOUNT_ID FROM FIN_CONTA_OPENBANKING";

            return DbContext.ObterLista<string>(sql, null);
        }

        public bool IsSandBox()
        {
            // Any value other than 1 counts as sandbox, including the 0 that COALESCE supplies for
            // a null column.
            return GetAmbiente() != 1;
        }
    }
}
