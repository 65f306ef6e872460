/*
 * Reads, inserts and recalculates rows of GER_LICENCA_USO, which hold a user quantity and a
 * registration date per empresa and revenda pair. Single rows are looked up by that pair, and
 * totals are aggregated over the whole table. The recalculation rewrites every row's count from
 * the current GER_SESSAO_USUARIO sessions, picking SQL Server or Oracle syntax only for string
 * concatenation.
 */
using MelveLin.DTO.Models.Updates;
using System;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerLicencaUsoModulo : BaseModulo
    {
        public GerLicencaUsoModel RetornaGerLicensaUso(int empresa, int revenda)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                                                 REVENDA Revenda,
                                                                 QTD_USUARIOS_USO QtdUsuariosUso,
                                                                 DTA_REG DtaReg
                                                            from GER_LICENCA_USO
                                                           where EMPRESA = :empresa
                                                             and REVENDA = :revenda";

            return DbContext.Obter<GerLicencaUsoModel>(sql,  new { empresa, revenda });
        }

        public void InsereGerLicensaUso(int empresa, int revenda, int qtdUsuarios, DateTime dtaReg)
        {
            string sql = @"insert into GER_LICENCA_USO (EMPRESA, REVENDA, QTD_USUARIOS_USO, DTA_REG) 
                                                     values (:empresa, :revenda, :qtdUsuarios, :dtaReg)";

            DbContext.Execute(sql, new { empresa, revenda, qtdUsuarios, dtaReg });
        }

        /// <summary>
        /// Aggregates across all rows: the total of QTD_USUARIOS_USO and the latest DTA_REG; with
        /// an empty table SQL's sum and max give null values.
        /// </summary>
        public MaximosGerLicensaUso RetornaSomaMaximosGerLicensaUso()
        {
            string sql = @"select sum(QTD_USUARIOS_USO) QtdUsuariosUso, 
                                              max(DTA_REG) DtaReg 
                                         from GER_LICENCA_USO";

            return DbContext.Obter<MaximosGerLicensaUso>(sql, null);
        }
        
        /// <summary>
        /// The UPDATE has no WHERE clause, so every row gets a new count and the same DTA_REG. Each
        /// user is counted once, under the greatest 'empresa.revenda' text among their sessions,
        /// and that is a string comparison: a user with sessions in 10.1 and 2.1 counts only for
        /// 2.1, because '2' sorts after '1'.
        /// </summary>
        public void AtualizaGerLicensaUsoGerSessaoUsuario()
        {
            // Both branches build the same 'empresa.revenda' key; SQL Server needs explicit
            // varchar casts and +, while the other branch concatenates with ||.
            if (DbContext.IsSqlServer())
            {
                string sqlSqlServer = @"update GER_LICENCA_USO 
                                        set QTD_USUARIOS_USO = (select count(USUARIO)
                                                                  from (select distinct USUARIO, max(cast(EMPRESA as varchar(6)) + '.' + cast(REVENDA as varchar(6))) EMPREV
                                                                          from GER_SESSAO_USUARIO
                                                                         group by USUARIO) GS1
                                                                 where EMPREV = cast(GER_LICENCA_USO.EMPRESA as varchar(6)) + '.' + cast(GER_LICENCA_USO.REVENDA as varchar(6))), 
                                                                       DTA_REG = :dtaReg";

                DbContext.Execute(sqlSqlServer, new { dtaReg = DateTime.Now });
            }
            else
            {
                string sqlOracle = @"update GER_LICENCA_USO 
                                        set QTD_USUARIOS_USO = (select count(USUARIO)
                                                                  from (select distinct USUARIO, max(EMPRESA || '.' || REVENDA) EMPREV
                                                                          from GER_SESSAO_USUARIO
                                                                         group by USUARIO)
                                                                         where EMPREV = GER_LICENCA_USO.EMPRESA || '.' || GER_LICENCA_USO.REVENDA),
                                                                               DTA_REG = :dtaReg";

                DbContext.Execute(sqlOracle, new { dtaReg = DateTime.Now });
            }
        }
    }
}
