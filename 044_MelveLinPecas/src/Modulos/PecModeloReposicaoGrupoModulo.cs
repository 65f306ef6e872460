/*
 * Keeps PEC_MODELO_REPOSICAO_GRUPO rows, each keyed by EMPRESA, REVENDA, MARCA, GRUPO, CLASS_ABC
 * and CLASS_XYZ and holding GIRO_IDEAL, PRAZO_ENTREGA and PRAZO_RESERVA. The class does not derive
 * from BaseModulo, so every query goes through Conexao.GetInstance(). The lookup returns a
 * zero-valued model when no row exists. VerificaInsereBanco runs the same six-key query to choose
 * between update and insert, giving callers one save entry point.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using System;

namespace MelveLin.Pecas.Modulos
{
    public class PecModeloReposicaoGrupoModulo
    {
        /// <summary>
        /// Builds the six-key filter into the text: empresa, revenda and grupo unquoted, and marca,
        /// classABC and classXYZ through Convert.ToString with each ' doubled and wrapped in
        /// quotes. When no row comes back, a new model echoing the keys with giroIdeal 0.00 and
        /// both terms 0 is returned, so the caller never receives null.
        /// </summary>
        public PecModeloReposicaoGrupoModel GetPecMntModelosReposicaoMarcaGrupo(GetModelos model)
        {
            string sql;

            sql = GetSelectString();
            sql += $@" where EMPRESA = {model.empresa} 
                                                            and REVENDA = {model.revenda}
                                                            and MARCA = '{Convert.ToString(model.marca)?.Replace("'", "''")}'
                                                            and GRUPO = {model.grupo}
                                                            and CLASS_ABC = '{Convert.ToString(model.classABC)?.Replace("'", "''")}'
                                                            and CLASS_XYZ = '{Convert.ToString(model.classXYZ)?.Replace("'", "''")}'";

            PecModeloReposicaoGrupoModel lReturn = Conexao.GetInstance().Obter<PecModeloReposicaoGrupoModel>(sql);
            if (lReturn != null)
                return lReturn;
            else
                return new PecModeloReposicaoGrupoModel
                {
                    empresa = model.empresa,
                    revenda = model.revenda,
                    grupo = model.grupo,
                    marca = model.marca,
                    classABC = model.classABC,
                    classXYZ = model.classXYZ,
                    giroIdeal = 0.00M,
                    prazoEntrega = 0,
                    prazoReserva = 0
                };
        }

        /// <summary>
        /// Column list with no WHERE clause; both the getter and VerificaInsereBanco append the
        /// same filter to it.
        /// </summary>
        static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        GRUPO as grupo,
                        MARCA as marca,
                        CLASS_ABC as classABC,
                        CLASS_XYZ as classXYZ,
                        GIRO_IDEAL as giroIdeal,
                        PRAZO_ENTREGA as prazoEntrega,
                        PRAZO_RESERVA as prazoReserva
                      from PEC_MODELO_REPOSICAO_GRUPO";
        }

        /// <summary>
        /// Inserts keys and values together; the nine placeholders match the model's property
        /// names.
        /// </summary>
        public void PostPecMntModelosReposicaoMarcaGrupo(PecModeloReposicaoGrupoModel model)
        {

            string sql;

            sql = @"insert into PEC_MODELO_REPOSICAO_GRUPO 
                                           ( EMPRESA , 
                                             REVENDA ,
                                               GRUPO , 
                                               MARCA , 
                                           CLASS_ABC , 
                                           CLASS_XYZ , 
                                          GIRO_IDEAL , 
                                       PRAZO_ENTREGA , 
                                        PRAZO_RESERVA)
                                values
                                    (:empresa, :revenda, :grupo, :marca, :classABC, :classXYZ, :giroIdeal, :prazoEntrega, :prazoReserva)";

            Conexao.GetInstance().Execute<PecModeloReposicaoGrupoModel>(sql, model);
        }

        /// <summary>
        /// Changes only the three values; all six key columns stay as they are and select the row.
        /// </summary>
        public void PutPecMntModelosReposicaoMarcaGrupo(PecModeloReposicaoGrupoModel model)
        {
            string sql;

            sql = @"update PEC_MODELO_REPOSICAO_GRUPO set
                                        GIRO_IDEAL = :giroIdeal,
                                        PRAZO_ENTREGA = :prazoEntrega,
                                        PRAZO_RESERVA = :prazoReserva
                                 where
                                    EMPRESA = :empresa and
                                    REVENDA = :revenda and
                                    GRUPO = :grupo and
                                    MARCA = :marca and
                                    CLASS_ABC = :classABC and
                                    CLASS_XYZ = :classXYZ";

            Conexao.GetInstance().Execute<PecModeloReposicaoGrupoModel>(sql, model);
        }

        /// <summary>
        /// Upsert by lookup: the same six-key query as the getter decides whether the model is
        /// updated or inserted, and a matching row is overwritten with the model's three values.
        /// </summary>
        public void VerificaInsereBanco(PecModeloReposicaoGrupoModel model)
        {
            string sql;

            sql = GetSelectString();
            sql += $@" where EMPRESA = {model.empresa} 
                                                            and REVENDA = {model.revenda}
                                                            and MARCA = '{Convert.ToString(model.marca)?.Replace("'", "''")}'
                                                            and GRUPO = {model.grupo}
                                                            and CLASS_ABC = '{Convert.ToString(model.classABC)?.Replace("'", "''")}'
                                                            and CLASS_XYZ = '{Convert.ToString(model.classXYZ)?.Replace("'", "''")}'";

            var lReturn = Conexao.GetInstance().Obter<PecModeloReposicaoGrupoModel>(sql);
            if (lReturn != null)
                PutPecMntModelosReposicaoMarcaGrupo(model);
            else
                PostPecMntModelosReposicaoMarcaGrupo(model);
        }
    }
}
