/*
 * Records event messages in FAT_WS_MENSAGERIA and finds them again by the pair of event id and
 * event type. GravaMensagem inserts one row built from the model's properties. BuscaMensagem loads
 * the row for a given pair. ExisteMensagem answers whether such a row exists without loading it,
 * using BaseModulo's ExisteRegistro with the same two-column filter.
 */
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// With no constructor of its own, the class is built through BaseModulo's parameterless
    /// constructor, so no DbContext is injected here.
    /// </summary>
    public class FatWsMensageriaModulo : BaseModulo
    {
        public void GravaMensagem(FatWsMensageriaModel mensagem)
        {
            // Each placeholder matches a property name of FatWsMensageriaModel, so the mensagem
            // object supplies all seven values; the interpolation prefix has no holes, so the text
            // is used exactly as written.
            var query = $@"INSERT INTO FAT_WS_MENSAGERIA (ID,
                                                          TIPO_PROJETO,
                                                          ID_EVENTO,
                                                          TIPO_EVENTO,
                                                          ID_CONTA,
                                                          ID_HOOK,
                                                          DTA_PROCESSAMENTO_EVENTO) 
                                                   VALUES
                                                         (:Id,
                                                         :TipoProjeto,
                                                         :IdEvento,
                                                         :TipoEvento,
                                                         :IdConta,
                                                         :IdHook,
                                                         :DtaProcessamentoEvento)";

            DbContext.Execute(query, mensagem);
        }

        /// <summary>
        /// Para buscar uma mensagem por id de evento e tipo de evento
        /// </summary>
        /// <param name="idEvento"></param>
        /// <param name="tipoEvento"></param>
        /// <returns></returns>
        public FatWsMensageriaModel BuscaMensagem(string idEvento, string tipoEvento)
        {
            var query = $@"SELECT ID AS Id,
                                  TIPO_PROJETO AS TipoProjeto, 
                                  ID_EVENTO AS IdEvento, 
                                  TIPO_EVENTO AS TipoEvento, 
                                  ID_CONTA AS IdConta, 
                                  ID_HOOK AS IdHook,
                                  DTA_PROCESSAMENTO_EVENTO AS DtaProcessamentoEvento
                             FROM FAT_WS_MENSAGERIA
                            WHERE ID_EVENTO = :idEvento
                              AND TIPO_EVENTO = :tipoEvento";

            // Filters on the same pair of columns as ExisteMensagem, and the anonymous object's
            // property names match the :idEvento and :tipoEvento placeholders.
            return DbContext.Obter<FatWsMensageriaModel>(query, new { idEvento, tipoEvento });
        }

        /// <summary>
        /// Método que retorna se existe uma mensagem pelo IdEvento e TipoEvento
        /// </summary>
        /// <param name="idEvento"></param>
        /// <param name="tipoEvento"></param>
        /// <returns></returns>
        public bool ExisteMensagem(string idEvento, string tipoEvento) =>
            ExisteRegistro("FAT_WS_MENSAGERIA", "ID_EVENTO = :IdEvento AND TIPO_EVENTO = :TipoEvento",
                new { IdEvento = idEvento, TipoEvento = tipoEvento });
    }
}
