/*
 * Collects invoiced item lines for one period of a company and dealer, tagged with the business
 * group and subgroup of each stock item's parts group, and returns them as ScaSegmentoRqcModel
 * rows. The SQL starts as a fixed query. It gains a group filter and a subgroup filter only when
 * the request supplies them, then runs with named parameters.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;

using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoRecrtbModulo : BaseModulo
    {
        public List<ScaSegmentoRqcModel> ObterListaSegmentoRqc(ScaArquivoRecrtbRequest filtro, IDbTransaction transaction = null)
        {
            // Holds the year and zero-padded month of DtaInicial, so month 3 gives the four-digit
            // year followed by "03". This value is returned in the Data column of every row.
            string somenteAnoMes = $"{filtro.DtaInicial.Year}{(filtro.DtaInicial.Month).ToString("00")}";

            // The date bounds are written into the SQL text from DtaInicial's PrimeiroDia and
            // UltimoDia, formatted by DataPSql for the current database, so only DtaInicial sets
            // the period. The inner joins leave out items whose parts group has no matching
            // business group or subgroup.
            string sql = $@"SELECT DISTINCT sp.NUMERO_DN Concessionaria, 
							gr.CNPJ CnpjCpf, 
							:SomenteAnoMes Data, 
							sgn.COD_GRUPO GrupoNegocio, 
							ssn.COD_SUBGRUPO CodGrupoNegocio, 
							fmi.QUANTIDADE QtdVendida, 
							fmi.PCT_MARGEM_LUCRO_ITEM Margem, 
							fmi.VAL_TOTAL_NOTA_ITEM ValTotalNotaItem
							FROM SCA_PARAMETRO sp 
							INNER JOIN GER_REVENDA gr ON (gr.EMPRESA = sp.EMPRESA AND 
														  gr.REVENDA = sp.REVENDA) 
							INNER JOIN 	FAT_MOVIMENTO_CAPA fmc ON (fmc.EMPRESA = gr.EMPRESA AND 
																   fmc.REVENDA = gr.REVENDA) 				   
							INNER JOIN FAT_MOVIMENTO_ITEM fmi ON (fmi.EMPRESA = fmc.EMPRESA AND  
																  fmi.REVENDA = fmc.REVENDA AND 
																  fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL AND 
																  fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL AND 
																  fmi.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO AND 
																  fmi.CONTADOR = fmc.CONTADOR) 								
							INNER JOIN PEC_ITEM_ESTOQUE pie ON (pie.EMPRESA = fmi.EMPRESA AND 
																pie.ITEM_ESTOQUE = fmi.ITEM_ESTOQUE) 
							INNER JOIN PEC_GRUPO pg ON (pg.EMPRESA = pie.EMPRESA AND 
														pg.MARCA = pie.MARCA  AND 
														pg.GRUPO = pie.GRUPO) 						
							INNER JOIN SCA_GRUPO_NEGOCIO sgn ON (sgn.COD_GRUPO = pg.SCA_COD_GRUPO) 
							INNER JOIN SCA_SUBGRUPO_NEGOCIO ssn ON (ssn.COD_GRUPO = pg.SCA_COD_GRUPO AND 
																	ssn.COD_SUBGRUPO = pg.SCA_COD_SUBGRUPO) 
						  WHERE 
							FMC.EMPRESA = :Empresa AND 
							FMC.REVENDA = :Revenda AND 
							FMC.DTA_ENTRADA_SAIDA BETWEEN {filtro.DtaInicial.PrimeiroDia().DataPSql(ConexaoDat.BancoDados)} AND 
							{filtro.DtaInicial.UltimoDia().DataPSql(ConexaoDat.BancoDados)} ";

            // A null or empty Grupo or SubGrupo adds no filter, so all groups or subgroups are
            // returned for that level.
            if (!string.IsNullOrEmpty(filtro.Grupo))
            {
                sql += " AND sgn.COD_GRUPO = :Grupo ";
            }

            if (!string.IsNullOrEmpty(filtro.SubGrupo))
            {
                sql += " AND ssn.COD_SUBGRUPO = :SubGrupo ";
            }

            return DbContext.ObterLista<ScaSegmentoRqcModel>(sql, new
            {
                filtro.DtaInicial,
                filtro.Grupo,
                filtro.SubGrupo,
                filtro.Empresa,
                filtro.Revenda,
                SomenteAnoMes = somenteAnoMes,
            }, transaction);

        }

    }
}
