/*
 * Builds the SQL text and bind values for an initial load of parts data, one row per qualifying
 * item and branch, for a caller to run. The 18-month movement condition is chosen per database:
 * the Oracle form runs when DbContext.IsOracle() is true, and the SQL Server form runs otherwise.
 * The company and branch selection is rendered twice, once for the main WHERE and once inside the
 * pending-order subquery, and the returned parameter set comes only from the first rendering. The
 * optional group filter is then appended to the finished text, and the supplier and demand-year
 * values are added to that same set before the pair is returned, so text and parameters must stay
 * in step.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Movement in the last 18 months: NVL, TO_DATE, ADD_MONTHS and SYSDATE on Oracle; on SQL
        /// Server each date is compared against DATEADD over GETDATE.
        /// </summary>
        private string SqlFiltroMovimento18Meses => DbContext.IsOracle()
            ? "GREATEST(NVL(PIR.DTA_SAIDA, TO_DATE('1900-01-01', 'YYYY-MM-DD')), NVL(PIR.DTA_ULT_ENTRADA, TO_DATE('1900-01-01', 'YYYY-MM-DD'))) > ADD_MONTHS(SYSDATE, -18)"
            : "(PIR.DTA_SAIDA > DATEADD(MONTH, -18, GETDATE()) OR PIR.DTA_ULT_ENTRADA > DATEADD(MONTH, -18, GETDATE()))";

        /// <summary>
        /// Builds the initial-load SQL and its bind values. Each returned row is one active item in
        /// one selected branch that uses the PLR API, with supplier, line, sub-line and twelve
        /// monthly demand figures. An item qualifies if it has book stock above zero, an open order
        /// line, or an entry or exit in the last 18 months.
        /// </summary>
        private (string CommandText, ExpandoObject Parametros) MontaSqlCargaInicial(PlrApiCargaInicialRequest pFiltro)
        {
            // Builds the company/branch IN condition against the PIR alias. Its Parameter
            // dictionary collects every bind value for the query.
            var sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "PIR.EMPRESA", "PIR.REVENDA");
            // The same selection is rendered a second time against the PED alias for the
            // pending-order subquery. Only the parameter set of sqlEmpresaRevenda is returned.
            var sqlFiltroPedidoPendente = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "PED.EMPRESA", "PED.REVENDA");

            // Supplier rule for parts in a maker group (GRUPO_DA_MONTADORA = 'S'): use the
            // branch's PEDIDO_CLIENTE from REN_PARAMETRO when it is above zero, otherwise
            // :CodFornecedor and :NomeFornecedor. For other groups, use the supplier of the latest
            // finalised entry note (STATUS 'F', TIPO 'E', SUBTIPO 'N'), which is the row with the
            // highest OPERACAO for that company, branch and item. When no such note exists, the
            // same parameters are used. If several suppliers share that top OPERACAO, grouping by
            // FC.NOME can return more than one CLI row for one item, and the item's output rows
            // multiply.
            var sql = $@"SELECT PIR.EMPRESA Empresa,                                             
                                   PIR.REVENDA Revenda,
                                   RP.ID_CONCESSIONARIA_MUVSTOK ConcessionariaId,
                                   RP.ID_FILIAL_MUVSTOK FilialId,
                                   CASE                                                     
                                      WHEN PG.GRUPO_DA_MONTADORA = 'S' THEN                
                                         CASE                                                
                                            WHEN RP.PEDIDO_CLIENTE > 0 THEN                   
                                               RP.PEDIDO_CLIENTE                               
                                            ELSE                                              
                                               :CodFornecedor
                                         END                                                
                                      ELSE                                                   
                                         COALESCE(CLI.COD_FORNEC, :CodFornecedor) 
                                   END FabricanteId,                                                                        
                                   CASE                                                   
                                      WHEN PG.GRUPO_DA_MONTADORA = 'S' THEN                
                                         CASE                                                
                                            WHEN RP.PEDIDO_CLIENTE > 0 THEN                   
                                               (SELECT  NOME                                    
                                                  FROM FAT_CLIENTE                             
                                                 WHERE CLIENTE = RP.PEDIDO_CLIENTE)           
                                            ELSE                                              
                                               :NomeFornecedor
                                         END                                                
                                      ELSE                                                   
                                         COALESCE(CLI.NOME_FORNEC, :NomeFornecedor)
                                   END DescricaoFabricante,
                                   PIE.ITEM_ESTOQUE_PUB Sku,                                    
                                   PIE.DES_ITEM_ESTOQUE DescricaoProduto,
                                   PG.DES_GRUPO DescricaoLinha,
                                   '     ' AbreviacaoLinha,
                                   CAT.DES_CATEGORIA DescricaoSubLinha,
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +        
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda             
                                                AND HIS.MES = 1),                            
                                   0) QtdeJaneiro,                                     
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +        
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda             
                                                AND HIS.MES = 2),                            
                                   0) QtdeFevereiro,                                   
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 3),                            
                                   0) QtdeMarco,                                       
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 4),                            
                                   0) QtdeAbril,                                       
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 5),                            
                                   0) QtdeMaio,                                        
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda           
                                                AND HIS.MES = 6),                            
                                   0) QtdeJunho,                                       
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +        
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 7),                            
                                   0) QtdeJulho,                                       
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +        
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +        
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 8),                            
                                   0) QtdeAgosto,                                      
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda          
                                                AND HIS.MES = 9),                            
                                   0) QtdeSetembro,                                    
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda             
                                                AND HIS.MES = 10),                           
                                   0) QtdeOutubro,                                     
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda            
                                                AND HIS.MES = 11),                           
                                   0) QtdeNovembro,                                    
                                   COALESCE((SELECT COALESCE(HIS.DEMANDABALCAO, 0) +         
                                                    COALESCE(HIS.DEMANDAOFICINA, 0) +         
                                                    COALESCE(HIS.DEMANDATELEMARK, 0) DEMANDA 
                                               FROM PEC_DEMANDA_HISTORICA HIS                
                                              WHERE HIS.EMPRESA = PIR.EMPRESA                
                                                AND HIS.REVENDA = PIR.REVENDA                
                                                AND HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE      
                                                AND HIS.ANO = :AnoReferenciaDemanda             
                                                AND HIS.MES = 12),                           
                                   0) QtdeDezembro
                              FROM PEC_ITEM_ESTOQUE PIE                                     
                        INNER JOIN PEC_CATEGORIA CAT ON (PIE.EMPRESA = CAT.EMPRESA     
                                                         AND PIE.CATEGORIA = CAT.CATEGORIA)
                        INNER JOIN PEC_ITEM_REVENDA PIR ON (PIE.EMPRESA = PIR.EMPRESA                      
                                                            AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                        INNER JOIN GER_REVENDA GR ON GR.EMPRESA= PIR.EMPRESA AND GR.REVENDA = PIR.REVENDA
                        INNER JOIN REN_PARAMETRO RP ON (PIR.EMPRESA = RP.EMPRESA 
                                                        AND PIR.REVENDA = RP.REVENDA)
                        INNER JOIN PEC_ITEM_RELACAO REL ON (PIE.ITEM_ESTOQUE = REL.ITEM_PUBLICO            
                                                            AND REL.ITEM_PUBLICO = REL.ITEM_ESTOQUE            
                                                            AND PIE.EMPRESA = REL.EMPRESA)                      
                        INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA                                   
                                                    AND PG.GRUPO = PIE.GRUPO AND PG.MARCA = GR.MARCA)                                                     
                   LEFT OUTER JOIN((SELECT MAX(FPJ.CLIENTE) COD_FORNEC,                               
                                           FC.NOME NOME_FORNEC,                                            
                                           FMI.EMPRESA,                                                    
                                           FMI.REVENDA,                                                    
                                           FMI.ITEM_ESTOQUE                                                
                                      FROM FAT_MOVIMENTO_CAPA FMC                                          
                                INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMC.EMPRESA = FMI.EMPRESA                             
                                                                      AND FMC.REVENDA = FMI.REVENDA                             
                                                                      AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL       
                                                                      AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL         
                                                                      AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO               
                                                                      AND FMC.CONTADOR = FMI.CONTADOR)                          
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)              
                                INNER JOIN FAT_CLIENTE FC ON (FMC.CLIENTE = FC.CLIENTE)             
                                INNER JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)    
                                     WHERE FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO)                                    
                                                             FROM FAT_MOVIMENTO_CAPA FMC2,                              
                                                                  FAT_MOVIMENTO_ITEM FMI2,                              
                                                                  FAT_TIPO_TRANSACAO FTT2                               
                                                            WHERE FMC2.EMPRESA = FMI2.EMPRESA                           
                                                              AND FMC2.REVENDA = FMI2.REVENDA                           
                                                              AND FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL                               
                                                              AND FMC2.SERIE_NOTA_FISCAL = FMI2.SERIE_NOTA_FISCAL       
                                                              AND FMC2.TIPO_TRANSACAO = FMI2.TIPO_TRANSACAO             
                                                              AND FMC2.CONTADOR = FMI2.CONTADOR                         
                                                              AND FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO             
                                                              AND FMI2.EMPRESA = FMI.EMPRESA                            
                                                              AND FMI2.REVENDA = FMI.REVENDA                            
                                                              AND FMI2.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE                  
                                                              AND FMC2.STATUS = 'F'                                  
                                                              AND FTT2.TIPO = 'E'                                     
                                                              AND FTT2.SUBTIPO_TRANSACAO = 'N')                       
                                                              AND FMC.STATUS = 'F'                                            
                                                              AND FTT.TIPO = 'E'                                             
                                                              AND FTT.SUBTIPO_TRANSACAO = 'N'                                 
                                                         GROUP BY FC.NOME, FMI.EMPRESA, FMI.REVENDA, FMI.ITEM_ESTOQUE)) CLI ON (CLI.EMPRESA = PIR.EMPRESA           
                                                                                                                                AND CLI.REVENDA = PIR.REVENDA           
                                                                                                                                AND CLI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)   
                            LEFT JOIN 
							(
								SELECT DISTINCT PIP.EMPRESA, PIP.REVENDA, PIP.ITEM_ESTOQUE FROM PEC_ITEM_PEDIDO PIP
								INNER JOIN PEC_PEDIDO PED ON PED.EMPRESA = PIP.EMPRESA AND PED.REVENDA = PIP.REVENDA AND PED.PEDIDO  = PIP.PEDIDO
								WHERE {sqlFiltroPedidoPendente.Command}
								AND PIP.SITUACAO <> '9'
								AND PED.SITUACAO <> '9'
								AND PIP.QTDE_PEDIDA > PIP.QTDE_BAIXADA								
							) PedidoPendente ON PedidoPendente.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
							                    AND PedidoPendente.EMPRESA = PIR.EMPRESA
							                    AND PedidoPendente.REVENDA = PIR.REVENDA
                             WHERE {sqlEmpresaRevenda.Command}
                               AND PIE.SITUACAO = 'A'
                               AND COALESCE (RP.UTILIZA_PLR_API, 'N' ) = 'S' 
                               AND
                               (
	                               -- Possuir pelo menos uma quantidade em estoque contábil  OU
                               		PIR.QTD_CONTABIL > 0	
                               		
                               	   -- Possuir pelo menos uma quantidade em pedido pendente  OU
                               		OR PedidoPendente.ITEM_ESTOQUE IS NOT NULL
                               		
                               	   -- Possuir a última emissão ou registro de Notas fiscais (saída ou entrada), com operações que influenciam na quantidade contábil do estoque, nos últimos 18 meses
                               		OR {SqlFiltroMovimento18Meses}
                               )";



            // This filter is appended after the closing parenthesis of the OR block, so it is
            // ANDed with the whole WHERE clause. It must stay after that block. Placed inside the
            // parentheses, it would join the OR alternatives and stop restricting the rows.
            if (!string.IsNullOrEmpty(pFiltro.GrupoPecasSelecionados))
            {
                // PG.GRUPO is the group of the PEC_GRUPO row joined on the item's brand and group,
                // and that brand must also match the branch brand in GER_REVENDA. So this narrows
                // rows by the group under the branch's brand. When GrupoPecasSelecionados is null
                // or empty, both this line and its bind value are skipped, and the query returns
                // every group. Appending the condition without the parameter, or the reverse,
                // would leave :GrupoPecas unbound or unused.
                sql += " AND PG.GRUPO IN :GrupoPecas";
                // The selection is a comma-separated list of group codes, for example "3,17,42",
                // which becomes the list 3, 17, 42 bound to the IN. Convert.ToInt32 throws on any
                // entry that is not an integer. A trailing or doubled comma, as in "3,,17", yields
                // an empty entry and throws, and so do spaces around the commas. TryAdd leaves any
                // existing "GrupoPecas" entry unchanged.
                sqlEmpresaRevenda.Parameter.TryAdd("GrupoPecas", pFiltro.GrupoPecasSelecionados.Split(',').Select(p => Convert.ToInt32(p)).ToList());
            }

            // :CodFornecedor and :NomeFornecedor are the fallback in both supplier branches of the
            // CASE, so they feed every row that lacks a better supplier.
            sqlEmpresaRevenda.Parameter.TryAdd("CodFornecedor", pFiltro.CodFornecedor);
            // When NomeFornecedor is null, DescricaoFabricante is null for every row that falls
            // back to it. Those are maker-group rows where PEDIDO_CLIENTE is not above zero, and
            // other rows with no finalised entry note. A null CodFornecedor gives a null
            // FabricanteId in the same cases. For maker-group rows that use PEDIDO_CLIENTE, the
            // name comes from a FAT_CLIENTE lookup instead. That lookup yields null when no client
            // matches, while the id still shows PEDIDO_CLIENTE. Because TryAdd is used, a key of
            // the same name already put there by the company/branch helper would keep its value
            // over the filter's value.
            sqlEmpresaRevenda.Parameter.TryAdd("NomeFornecedor", pFiltro.NomeFornecedor);
            // :AnoReferenciaDemanda is the calendar year for all twelve month columns.
            sqlEmpresaRevenda.Parameter.TryAdd("AnoReferenciaDemanda", pFiltro.AnoReferenciaDemanda);

            // Placeholders use Oracle's colon prefix. The names added here must match them
            // exactly, because the command text is returned without the values substituted.
            return (sql, sqlEmpresaRevenda.Parameter);
        }

    }
}
