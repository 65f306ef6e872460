/*
 * Lists product lines, OS groupings and OS types side by side, for the SCA_PARAMETRO rows of one
 * EMPRESA and the REVENDA values in RevendaFiltro. The three lists come from unrelated tables.
 * Each is numbered with ROW_NUMBER, and they are joined by that position (SEQ) rather than by any
 * key. The Alteracao columns and LinhaCodProduto are always returned as null.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRelBiLinhaProdutoModulo : BaseModulo
    {
        public List<ScaRelBiLinhaProdutoResult> ObterDadosRelBiLinhaProduto(ScaRelBiLinhaProdutoRequest filtro, IDbTransaction transaction = null)
        {
            // TAB1 holds one row per SCA_PARAMETRO row and category of the same EMPRESA, taken
            // from both PEC_CATEGORIA and OFI_CATEGORIA_SERVICO. Because of the left join, a
            // parameter row with no categories still appears once with a null Linha. Its numbering
            // orders only by REVENDA inside a REVENDA partition, so which category gets which SEQ
            // is not fixed. TAB3 is numbered across the whole table, not per EMPRESA. Example: 5
            // categories, 3 OFI_TIPO_SERVICO rows and 4 SCA_CAD_TIPO_ORDEM_SERVICO rows give 5
            // rows. AgrupamentoOs is null on rows 4 and 5 and TipoOs is null on row 5, and service
            // types beyond the category count never appear.
            string sql = $@" SELECT TAB1.NUMERO_DN DealerId,
								 TAB1.Linha, 	   
								 TAB1.DescricaoLinha, 
							     null AlteracaoDescricaoLinha,
							     null LinhaCodProduto,
							     null AlteracaoLinhaCodProduto,
							     TAB2.AgrupamentoOs, 
							     TAB2.DescricaoAgrupamentoOs, 
							     null AlteracaoDescricaoAgrupamentoOs,
							     TAB3.TipoOs, 
							     TAB3.DescricaoTipoOs,
							     null AlteracaoDescricaoTipoOs
						 FROM(SELECT ROW_NUMBER() OVER(PARTITION BY SP.EMPRESA, SP.REVENDA
										 ORDER BY SP.REVENDA DESC) AS SEQ,
										 SP.EMPRESA,
										 SP.REVENDA,
										 SP.NUMERO_DN,
										 T1.Linha,
										 T1.DescricaoLinha
							 FROM SCA_PARAMETRO SP
							 LEFT JOIN(SELECT PC.EMPRESA,
											  PC.CATEGORIA Linha,
											  PC.DES_CATEGORIA DescricaoLinha
									   FROM PEC_CATEGORIA PC
									   UNION ALL
									   SELECT OCS.EMPRESA,
											  OCS.CATEGORIA_SERVICO Linha,
											  OCS.DES_CATEGORIA DescricaoLinha
									   FROM OFI_CATEGORIA_SERVICO OCS) T1 ON(T1.EMPRESA = SP.EMPRESA)) TAB1
						 LEFT JOIN(SELECT ROW_NUMBER() OVER(PARTITION BY OTS.EMPRESA, OTS.REVENDA
										  ORDER BY OTS.EMPRESA, OTS.REVENDA, OTS.TIPO_SERVICO ASC) AS SEQ,
										  OTS.EMPRESA,
										  OTS.REVENDA,
										  OTS.TIPO_SERVICO AgrupamentoOs,
										  OTS.DES_TIPO_SERVICO DescricaoAgrupamentoOs
								  FROM OFI_TIPO_SERVICO OTS) TAB2 ON(TAB2.EMPRESA = TAB1.EMPRESA
																  AND TAB2.REVENDA = TAB1.REVENDA
																  AND TAB2.SEQ = TAB1.SEQ)
						 LEFT JOIN(SELECT ROW_NUMBER() OVER(ORDER BY ID_TIPO_ORDEM_SERVICO ASC) AS SEQ,
										  SCTOS.COD_TIPO_ORDEM_SERVICO TipoOs,
										  SCTOS.DESCRICAO DescricaoTipoOs
							 FROM SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ) TAB3 ON(TAB3.SEQ = TAB1.SEQ)
						 WHERE TAB1.EMPRESA = :Empresa
						   AND TAB1.REVENDA IN :RevendaFiltro ";
            // :RevendaFiltro sits on the right of IN, so it has to reach the query as a list;
            // filtro is passed with the SQL to supply it and :Empresa.
            return DbContext.ObterListaScalar<ScaRelBiLinhaProdutoResult>(sql, filtro, transaction);
        }
    }
}
