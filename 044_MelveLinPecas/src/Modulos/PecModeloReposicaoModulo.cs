/*
 * Keeps PEC_MODELO_REPOSICAO rows keyed by EMPRESA, REVENDA, CLASS_ABC and CLASS_XYZ and holding
 * GIRO_IDEAL, PRAZO_ENTREGA and PRAZO_RESERVA. It also reads the terms that apply to one stock
 * item. Lookup, insert, update and the update-or-insert choice in VerificaInsereBanco run through
 * Conexao.GetInstance(), following the brand/group module above but without the MARCA and GRUPO
 * keys. ObterModeloReposicao uses the DbContext from BaseModulo, can read either table, and can
 * run inside a caller's transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;

namespace MelveLin.Pecas.Modulos
{
    public class PecModeloReposicaoModulo : BaseModulo
    {
        public PecModeloReposicaoModulo()
            : this (null)
        {}

        public PecModeloReposicaoModulo(Infra.Interfaces.IMelveLinDbContext dbContext)
            : base(dbContext)
        {}
        /// <summary>
        /// This overload shares its name with the insert below, but it takes GetModelosReposicao
        /// and only reads. It returns the row for the four keys or, when none exists, a new model
        /// with those keys, giroIdeal 0.00 and both terms 0. The argument type decides which
        /// overload runs.
        /// </summary>
        public PecModeloReposicaoModel PostPecMntModelosReposicao(GetModelosReposicao model)
        {
            string sql;

            sql = GetSelectString();
            sql += $@" where EMPRESA = {model.empresa} 
                                                            and REVENDA = {model.revenda}
                                                            and CLASS_ABC = '{Convert.ToString(model.classABC)?.Replace("'", "''")}'
                                                            and CLASS_XYZ = '{Convert.ToString(model.classXYZ)?.Replace("'", "''")}'";

            var lReturn = Conexao.GetInstance().Obter<PecModeloReposicaoModel>(sql);
            if (lReturn != null)
                return lReturn;
            else
                return new PecModeloReposicaoModel
                {
                    empresa = model.empresa,
                    revenda = model.revenda,
                    classABC = model.classABC,
                    classXYZ = model.classXYZ,
                    giroIdeal = 0.00M,
                    prazoEntrega = 0,
                    prazoReserva = 0
                };
        }

        static string GetSelectString()
        {
            return @"select 
                       EMPRESA as empresa,
                       CLASS_ABC as classABC,
                       CLASS_XYZ as classXYZ,
                       GIRO_IDEAL as giroIdeal,
                       PRAZO_ENTREGA as prazoEntrega,
                       PRAZO_RESERVA as prazoReserva,
                       REVENDA as revenda
                    from PEC_MODELO_REPOSICAO";
        }

        /// <summary>
        /// Inserts one row; the seven placeholders match the model's property names.
        /// </summary>
        public void PostPecMntModelosReposicao(PecModeloReposicaoModel model)
        {

            string sql;

            sql = @"insert into PEC_MODELO_REPOSICAO 
                                  ( EMPRESA , CLASS_ABC , CLASS_XYZ , GIRO_IDEAL , PRAZO_ENTREGA , PRAZO_RESERVA , REVENDA )
                                values
                                    (:empresa, :classABC, :classXYZ, :giroIdeal, :prazoEntrega, :prazoReserva, :revenda)";

            Conexao.GetInstance().Execute<PecModeloReposicaoModel>(sql, model);
        }

        /// <summary>
        /// Updates only the three values of the row selected by all four keys.
        /// </summary>
        public void PutPecMntModelosReposicao(PecModeloReposicaoModel model)
        {
            string sql;

            sql = @"update PEC_MODELO_REPOSICAO set
                                     PRAZO_ENTREGA = :prazoEntrega,
                                     PRAZO_RESERVA = :prazoReserva,
                                     GIRO_IDEAL = :giroIdeal
                                where
                                    EMPRESA = :empresa and
                                    REVENDA = :revenda and
                                    CLASS_ABC = :classABC and
                                    CLASS_XYZ = :classXYZ";

            Conexao.GetInstance().Execute<PecModeloReposicaoModel>(sql, model);
        }

        /// <summary>
        /// Runs the lookup on the model's four keys, then updates when a row comes back and inserts
        /// otherwise.
        /// </summary>
        public void VerificaInsereBanco(PecModeloReposicaoModel model)
        {
            string sql;

            sql = GetSelectString();
            sql += $@" where EMPRESA = {model.empresa} and REVENDA = {model.revenda} and CLASS_ABC = '{Convert.ToString(model.classABC)?.Replace("'", "''")}' and CLASS_XYZ = '{Convert.ToString(model.classXYZ)?.Replace("'", "''")}'";

            var lReturn = Conexao.GetInstance().Obter<PecModeloReposicaoModel>(sql);
            if (lReturn != null)
                PutPecMntModelosReposicao(model);
            else
                PostPecMntModelosReposicao(model);
        }

        /// <summary>
        /// Reads PRAZO_ENTREGA and PRAZO_RESERVA for one stock item: its PEC_ITEM_REVENDA row for
        /// the company and REVENDA supplies CLASS_ABC and CLASS_XYZ, which pick the model row. With
        /// ReposicaoMarcaGrupo true, PEC_MODELO_REPOSICAO_GRUPO is read and PMR.MARCA and PMR.GRUPO
        /// must equal :Marca and :Grupo. Otherwise PEC_MODELO_REPOSICAO is read with no extra
        /// filter.
        /// </summary>
        public PecModeloReposicaoModel ObterModeloReposicao(FiltroModeloReposicao filtro, System.Data.IDbTransaction transaction = null)
        {
            var tabela = filtro.ReposicaoMarcaGrupo
                ? " PEC_MODELO_REPOSICAO_GRUPO "
                : " PEC_MODELO_REPOSICAO ";

            var whereCondicao = filtro.ReposicaoMarcaGrupo
                ? " AND PMR.MARCA = :Marca AND PMR.GRUPO = :Grupo "
                : " ";

            var sql = $@"SELECT PRAZO_ENTREGA as prazoEntrega,
                                PRAZO_RESERVA as prazoReserva
					     FROM {tabela} PMR
                         INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PMR.EMPRESA
								                         AND PIR.REVENDA = PMR.REVENDA
								                         AND PIR.CLASS_ABC = PMR.CLASS_ABC
								                         AND PIR.CLASS_XYZ = PMR.CLASS_XYZ)
					     WHERE PMR.EMPRESA = :Empresa
					       AND PMR.REVENDA = :Revenda
					       AND PIR.ITEM_ESTOQUE = :ItemEstoque
                           {whereCondicao} ";

            // filtro itself is the parameter object, so its Empresa, Revenda, ItemEstoque, Marca
            // and Grupo fill the placeholders; only prazoEntrega and prazoReserva are selected
            // into the result.
            return DbContext.Obter<PecModeloReposicaoModel>(sql, filtro, transaction);
        }
    }
}
