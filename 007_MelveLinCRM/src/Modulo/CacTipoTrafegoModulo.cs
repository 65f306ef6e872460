/*
 * Reads traffic types per company from CAC_TIPO_TRAFEGO and serves them to a picker.
 * SqlCacTipoTrafego builds the shared SELECT. ObterListaTipoTrafego adds the company filter and,
 * by default, the active-only filter. SelRegistroTipoTrafego fills a fixed-list picker from those
 * loaded rows instead of handing it SQL to run.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class CacTipoTrafegoModulo : BaseModulo
    {
        /// <summary>
        /// Script padrão para obter o Tipo de Tráfego.
        /// </summary>
        /// <param name="whereClause">Condição WHERE para filtrar os Tipos de Tráfego.</param>
        /// <returns>Script SQL</returns>
        public static string SqlCacTipoTrafego(string whereClause)
        {
            var sql = @"SELECT
                                    EMPRESA Empresa,
                                    TIPO_TRAFEGO TipoTrafego,
                                    DES_TIPO_TRAFEGO DesTipoTrafego,
                                    ATIVO Ativo,
                                    TIPO Tipo
                                FROM
                                    CAC_TIPO_TRAFEGO";

            // The clause is appended with no separator, so it must begin with a space, as " WHERE
            // ..." does. A null or empty clause returns the unfiltered query.
            if (!string.IsNullOrEmpty(whereClause))
            {
                sql += whereClause;
            }
            return sql;
        }

        public List<CacTipoTrafegoModel> ObterListaTipoTrafego(int empresa, bool somenteAtivos = true)
        {
            string whereClause = " WHERE EMPRESA = :Empresa";
            if (somenteAtivos)
            {
                // A type counts as active only when ATIVO equals 'S'.
                whereClause += " AND ATIVO = 'S'";
            }
            var sql = SqlCacTipoTrafego(whereClause);
            return DbContext.ObterLista<CacTipoTrafegoModel>(sql, new { Empresa = empresa });
        }

        public SelRegistroListaFixa<CacTipoTrafegoModel> SelRegistroTipoTrafego(CacTipoTrafegoSelRegistro pFiltro)
        {            
            SelRegistroListaFixa<CacTipoTrafegoModel> selTipoTrafego = new SelRegistroListaFixa<CacTipoTrafegoModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                Colunas = new string[] { "Tipo", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var registros = ObterListaTipoTrafego(pFiltro.Empresa, pFiltro.SomenteAtivos);
            // Model properties in column order: TipoTrafego fills "Tipo" and DesTipoTrafego fills
            // "Descrição".
            var camposPorColuna = new List<string>() { "TipoTrafego", "DesTipoTrafego" };            
            return selTipoTrafego.SelRegistroDadosMocados(registros, camposPorColuna, selTipoTrafego);
        }
    }    
}
