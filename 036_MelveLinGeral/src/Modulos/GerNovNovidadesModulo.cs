using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// News items kept in GER_NOV_NOVIDADES, fetched from the news service for the states and
    /// brands of the dealerships (GER_REVENDA) and read back with each user's read/like state
    /// from GER_NOV_MOVIMENTO.
    /// </summary>
    public class GerNovNovidadesModulo : BaseModulo
    {
        public GerNovNovidadesModulo() : this(null)
        {
        }

        public GerNovNovidadesModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// States where the group has a dealership; the news service is asked once per state.
        /// </summary>
        public List<Estado> GetEstados()
        {
            const string sql = @"SELECT DISTINCT UF uf
                                   FROM GER_REVENDA
                                  WHERE UF IS NOT NULL
                                  ORDER BY UF";

            return DbContext.ObterLista<Estado>(sql);
        }

        /// <summary>
        /// Brands of the dealerships in the given state.
        /// </summary>
        public List<Marca> GetMarcas(string uf)
        {
            const string sql = @"SELECT DISTINCT MARCA marca
                                   FROM GER_REVENDA
                                  WHERE UF = :uf
                                    AND MARCA IS NOT NULL
                                  ORDER BY MARCA";

            return DbContext.ObterLista<Marca>(sql, new { uf });
        }

        /// <summary>
        /// Highest news id stored; 0 when none is stored yet.
        /// </summary>
        public int GetUltimaNovidadeAtualizada()
        {
            const string sql = "SELECT COALESCE(MAX(ID), 0) FROM GER_NOV_NOVIDADES";

            return DbContext.ObterScalar<int>(sql);
        }

        /// <summary>
        /// Stores one news item received from the service; an id already stored is updated in
        /// place, so a repeated delivery does not fail on the key.
        /// </summary>
        public void PostGerNovNovidade(GerNovNovidadesModel model)
        {
            const string sqlExiste = "SELECT COUNT(*) FROM GER_NOV_NOVIDADES WHERE ID = :id";

            var parametros = new
            {
                model.id,
                model.titulo,
                model.descricao,
                model.marca,
                model.estado,
                model.data_inclusao,
                model.importante,
                model.id_usuario_feed,
                model.nome_usuario_feed
            };

            if (DbContext.ObterScalar<int>(sqlExiste, new { model.id }) > 0)
            {
                const string sqlUpdate = @"UPDATE GER_NOV_NOVIDADES
                                              SET TITULO = :titulo,
                                                  DESCRICAO = :descricao,
                                                  MARCA = :marca,
                                                  ESTADO = :estado,
                                                  DATA_INCLUSAO = :data_inclusao,
                                                  IMPORTANTE = :importante,
                                                  ID_USUARIO_FEED = :id_usuario_feed,
                                                  NOME_USUARIO_FEED = :nome_usuario_feed
                                            WHERE ID = :id";

                DbContext.Execute(sqlUpdate, parametros);
                return;
            }

            const string sqlInsert = @"INSERT INTO GER_NOV_NOVIDADES
                                           (ID, TITULO, DESCRICAO, MARCA, ESTADO, DATA_INCLUSAO, IMPORTANTE, ID_USUARIO_FEED, NOME_USUARIO_FEED)
                                       VALUES
                                           (:id, :titulo, :descricao, :marca, :estado, :data_inclusao, :importante, :id_usuario_feed, :nome_usuario_feed)";

            DbContext.Execute(sqlInsert, parametros);
        }

        /// <summary>
        /// Every news item with the read and like state of the given user; items the user never
        /// opened come with null movement fields. Newest first.
        /// </summary>
        public List<GerNovNovidadesCompletoModel> GetGerNovNovidade(int id_usuario)
        {
            const string sql = @"SELECT N.ID id,
                                        N.TITULO titulo,
                                        N.DESCRICAO descricao,
                                        N.MARCA marca,
                                        N.ESTADO estado,
                                        N.DATA_INCLUSAO data_inclusao,
                                        N.IMPORTANTE importante,
                                        N.ID_USUARIO_FEED id_usuario_feed,
                                        N.NOME_USUARIO_FEED nome_usuario_feed,
                                        M.LIKE_NOVIDADE like_novidade,
                                        M.LIKE_DATA like_data,
                                        M.DATA_LEITURA data_leitura
                                   FROM GER_NOV_NOVIDADES N
                                   LEFT JOIN GER_NOV_MOVIMENTO M
                                          ON M.ID_NOVIDADE = N.ID
                                         AND M.CODIGO_USUARIO = :id_usuario
                                  ORDER BY N.DATA_INCLUSAO DESC, N.ID DESC";

            return DbContext.ObterLista<GerNovNovidadesCompletoModel>(sql, new { id_usuario });
        }
    }
}
