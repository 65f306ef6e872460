/*
 * Keeps per-user read and like records of news items in GER_NOV_MOVIMENTO, together with the two
 * flags that drive their sync. A read is inserted with both flags at 'N'. The two Get methods
 * select rows still to send, and after sending, the PutSinc methods set the matching flag to 'S'.
 * Editing a record resets SINCRONIZADO, and liking resets LIKE_SINCRONIZADO, so a changed row is
 * picked up again on the next run. verificaBanco lets a caller check for an existing record of the
 * user, item and CNPJ before inserting a read.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Per-user read and like records of the news items (GER_NOV_MOVIMENTO). SINCRONIZADO and
    /// LIKE_SINCRONIZADO hold 'N' until the read or like has been sent to the news service.
    /// </summary>
    public class GerNovMovimentoModulo : BaseModulo
    {
        /// <summary>
        /// Lower-case aliases written to match the model's property names. Both list queries share
        /// this column list.
        /// </summary>
        private const string CamposMovimento = @"ID id,
                                                 ID_NOVIDADE id_novidade,
                                                 DATA_LEITURA data_leitura,
                                                 CNPJ cnpj,
                                                 CODIGO_USUARIO codigo_usuario,
                                                 LIKE_NOVIDADE like_novidade,
                                                 LIKE_DATA like_data,
                                                 SINCRONIZADO sincronizado,
                                                 LIKE_SINCRONIZADO like_sincronizado,
                                                 NOME_FILIAL nome_filial";

        public GerNovMovimentoModulo() : this(null)
        {
        }

        public GerNovMovimentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Reads not yet sent to the news service.
        /// </summary>
        public List<GerNovMovimentoModel> GetNaoSincronizadosLidas()
        {
            // COALESCE treats a null SINCRONIZADO as 'N', so rows written without a flag are sent
            // as well.
            string sql = $@"SELECT {CamposMovimento}
                              FROM GER_NOV_MOVIMENTO
                             WHERE COALESCE(SINCRONIZADO, 'N') = 'N'";

            return DbContext.ObterLista<GerNovMovimentoModel>(sql);
        }

        /// <summary>
        /// Likes given but not yet sent to the news service.
        /// </summary>
        public List<GerNovMovimentoModel> GetNaoSincronizadosLikes()
        {
            // Only liked rows qualify. A record that was read but never liked is never returned
            // here, whatever its flag says.
            string sql = $@"SELECT {CamposMovimento}
                              FROM GER_NOV_MOVIMENTO
                             WHERE LIKE_NOVIDADE = 'S'
                               AND COALESCE(LIKE_SINCRONIZADO, 'N') = 'N'";

            return DbContext.ObterLista<GerNovMovimentoModel>(sql);
        }

        public void PutSincGerNovMovimento_lidas(int id_novidade, int? codigo_usuario)
        {
            // Matches on news item and user only, not on CNPJ. Every record of that user for the
            // item is flagged, whatever its CNPJ.
            const string sql = @"UPDATE GER_NOV_MOVIMENTO
                                    SET SINCRONIZADO = 'S'
                                  WHERE ID_NOVIDADE = :id_novidade
                                    AND CODIGO_USUARIO = :codigo_usuario";

            DbContext.Execute(sql, new { id_novidade, codigo_usuario });
        }

        public void PutSincGerNovMovimento_likes(int id_novidade, int? codigo_usuario)
        {
            // Same matching as the read flag: news item and user, across all CNPJs.
            const string sql = @"UPDATE GER_NOV_MOVIMENTO
                                    SET LIKE_SINCRONIZADO = 'S'
                                  WHERE ID_NOVIDADE = :id_novidade
                                    AND CODIGO_USUARIO = :codigo_usuario";

            DbContext.Execute(sql, new { id_novidade, codigo_usuario });
        }

        public string GetNomeUsuario(int? codigo_usuario)
        {
            // Looks the name up by USUARIO, the same code that GER_NOV_MOVIMENTO keeps in
            // CODIGO_USUARIO.
            const string sql = "SELECT NOME FROM GER_USUARIO WHERE USUARIO = :codigo_usuario";

            return DbContext.ObterScalar<string>(sql, new { codigo_usuario });
        }

        /// <summary>
        /// True when the user already has a record for the news item under this CNPJ.
        /// </summary>
        public bool verificaBanco(int id_novidade, int? codigo_usuario, string cnpj)
        {
            // Any count above zero gives true, so several rows for the same item, user and CNPJ
            // still read as one existing record.
            const string sql = @"SELECT COUNT(*)
                                   FROM GER_NOV_MOVIMENTO
                                  WHERE ID_NOVIDADE = :id_novidade
                                    AND CODIGO_USUARIO = :codigo_usuario
                                    AND CNPJ = :cnpj";

            return DbContext.ObterScalar<int>(sql, new { id_novidade, codigo_usuario, cnpj }) > 0;
        }

        /// <summary>
        /// Records a read; it starts unsynced and without like.
        /// </summary>
        public void PostGerNovMovimento(InsereNovMovimentoModel model)
        {
            // The next ID comes from BuscaProximoNumero on this table's ID column. This
            // FuncoesGerais instance is created without the module's DbContext.
            int id = new FuncoesGerais().BuscaProximoNumero("GER_NOV_MOVIMENTO", "ID");

            const string sql = @"INSERT INTO GER_NOV_MOVIMENTO
                                     (ID, ID_NOVIDADE, DATA_LEITURA, CNPJ, CODIGO_USUARIO, LIKE_NOVIDADE, SINCRONIZADO, LIKE_SINCRONIZADO, NOME_FILIAL)
                                 VALUES
                                     (:id, :id_novidade, :data_leitura, :cnpj, :codigo_usuario, 'N', 'N', 'N', :nome_filial)";

            // When the model has no reading date, the value from DataHoraBD is stored. The like
            // flag and both sync flags always start at 'N'.
            DbContext.Execute(sql, new
            {
                id,
                model.id_novidade,
                data_leitura = model.data_leitura ?? new FuncoesGerais().DataHoraBD(),
                model.cnpj,
                model.codigo_usuario,
                model.nome_filial
            });
        }

        /// <summary>
        /// Rewrites the movement record with the given id; the read goes back to unsynced.
        /// </summary>
        public void PutGerNovMovimento(GerNovMovimentoModel model, int id)
        {
            // Overwrites every listed column from the model, nulls included. SINCRONIZADO goes
            // back to 'N' so the read is sent again, while LIKE_SINCRONIZADO is left as it was.
            const string sql = @"UPDATE GER_NOV_MOVIMENTO
                                    SET ID_NOVIDADE = :id_novidade,
                                        DATA_LEITURA = :data_leitura,
                                        CNPJ = :cnpj,
                                        CODIGO_USUARIO = :codigo_usuario,
                                        LIKE_NOVIDADE = :like_novidade,
                                        LIKE_DATA = :like_data,
                                        SINCRONIZADO = 'N',
                                        NOME_FILIAL = :nome_filial
                                  WHERE ID = :id";

            DbContext.Execute(sql, new
            {
                id,
                model.id_novidade,
                model.data_leitura,
                model.cnpj,
                model.codigo_usuario,
                model.like_novidade,
                model.like_data,
                model.nome_filial
            });
        }

        /// <summary>
        /// Marks the like of the user on the news item, to be synced on the next run.
        /// </summary>
        public void PutLikeGerNovMovimento(int id_novidade, int id_usuario, string cnpj)
        {
            // Sets the like even when it was already set. This refreshes LIKE_DATA and queues it
            // for sync again. A user with no record for this item and CNPJ gets nothing, because
            // the UPDATE matches no row.
            const string sql = @"UPDATE GER_NOV_MOVIMENTO
                                    SET LIKE_NOVIDADE = 'S',
                                        LIKE_DATA = :like_data,
                                        LIKE_SINCRONIZADO = 'N'
                                  WHERE ID_NOVIDADE = :id_novidade
                                    AND CODIGO_USUARIO = :id_usuario
                                    AND CNPJ = :cnpj";

            DbContext.Execute(sql, new { id_novidade, id_usuario, cnpj, like_data = new FuncoesGerais().DataHoraBD() });
        }
    }
}
