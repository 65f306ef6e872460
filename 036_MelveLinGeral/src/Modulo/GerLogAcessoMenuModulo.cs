/*
 * Records and queries menu-access log rows in GER_LOG_ACESSO_MENU. The filtered query appends
 * clauses to the shared select text and runs it through Conexao.GetInstance(), and the insert uses
 * the same connection. The daily count instead uses the injected DbContext with bound parameters.
 * Each posted row is stamped with the local time and MELVELIN 'S'.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulo
{
    public class GerLogAcessoMenuModulo : BaseModulo
    {
        public GerLogAcessoMenuModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public List<GerLogAcessoMenuModel> GetLogAcessoMenu(int empresa, int revenda, int? usuario, string dataIni, string dataFin, int? menu)
        {
            string sqlWhere = GetSelectString() + $" where EMPRESA = {empresa} and REVENDA = {revenda} ";

            // Lifted comparison on int?: a null or negative usuario is false here, so no USUARIO
            // clause is added and every user is returned.
            if (usuario >= 0)
            {
                sqlWhere += $" and USUARIO = {usuario} ";
            }

            if (!string.IsNullOrEmpty(dataIni))
            {
                // With only dataIni given, the range covers that single day, from 00:00:00 to
                // 23:59:59 of dataIni.
                string dtFin = string.IsNullOrEmpty(dataFin) ? dataIni : dataFin;
                // Slashes become dashes and each single quote is doubled, because both dates are
                // placed inside quoted SQL literals below.
                dtFin = dtFin.Replace('/', '-').Replace("'", "''");
                dataIni = dataIni.Replace('/', '-').Replace("'", "''");
                sqlWhere += $" and DATAHORA_ACESSO >= CAST('{dataIni} 00:00:00' AS DATETIME) and DATAHORA_ACESSO <= CAST('{dtFin} 23:59:59' AS DATETIME) ";
            }

            // As with usuario, a null or negative menu leaves out the MENU filter.
            if (menu >= 0)
            {
                sqlWhere += $" and MENU = {menu} ";
            }

            sqlWhere += " order by USUARIO, DATAHORA_ACESSO ";

            var retornoPesquisa = Conexao.GetInstance().ObterLista<GerLogAcessoMenuModel>(sqlWhere, false);
            return retornoPesquisa;
        }

        public void PostLogAcessoMenu(PostLogAcessoMenuModel model)
        {
            GerLogAcessoMenuModel obj = new();
            obj.Usuario = model.Usuario;
            obj.Empresa = model.Empresa;
            obj.Revenda = model.Revenda;
            obj.Menu = model.Menu;
            // DateTime.Now is the local clock of the machine running this code, not a time sent by
            // the caller.
            obj.DataHoraAcesso = DateTime.Now;
            obj.MelveLin = "S";

            string sqlInsert = @"insert into GER_LOG_ACESSO_MENU 
                                    (USUARIO , EMPRESA , REVENDA , MENU , DATAHORA_ACESSO , MELVELIN)
                                 values
                                    (:Usuario, :Empresa, :Revenda, :Menu, :DataHoraAcesso , :MelveLin)";

            Conexao.GetInstance().Execute(sqlInsert, obj);
        }

        private static string GetSelectString()
        {
            string sqlSelect = @"Select USUARIO as Usuario, 
                            EMPRESA as Empresa, 
                            REVENDA as Revenda, 
                            MENU as Menu, 
                            DATAHORA_ACESSO as DataHoraAcesso, 
                            MELVELIN as MelveLin 
                       from GER_LOG_ACESSO_MENU ";

            return sqlSelect;
        }

        /// <summary>
        /// Counts accesses per menu for one day, split by whether MELVELIN is 'S'. Null MELVELIN
        /// counts as 'N'.
        /// </summary>
        public List<MenusEQtdAcessosResult> ObterQtdAcessosPorMenuNoDia(int empresa, int revenda, DateTime data)
        {
            // Grouping on the COALESCE expression merges null and 'N' into one group, so each menu
            // yields at most two rows, one per Web value.
            var sql = @"select GLAM.MENU Menu, COUNT(1) QtdAcessos, COALESCE(GLAM.MELVELIN, 'N') Web from GER_LOG_ACESSO_MENU GLAM
                                   where GLAM.EMPRESA = :empresa
                                     and GLAM.REVENDA = :revenda
                                     and GLAM.DATAHORA_ACESSO BETWEEN :dataInicio and :dataFim
                                    group by GLAM.MENU, COALESCE(GLAM.MELVELIN, 'N')
									order by GLAM.MENU ";
            // BETWEEN includes both ends, so the day runs from data.PrimeiraHora() to
            // data.UltimaHora() inclusive.
            return this.DbContext.ObterLista<MenusEQtdAcessosResult>(sql, new { empresa, revenda, dataInicio = data.PrimeiraHora(), dataFim = data.UltimaHora() });
        }
    }
}
