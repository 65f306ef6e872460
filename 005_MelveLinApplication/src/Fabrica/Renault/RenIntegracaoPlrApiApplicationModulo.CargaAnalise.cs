/*
 * Builds the stock-analysis load for the PLR API in two steps that share one request object.
 * MontaSqlCargaAnalise assembles a query for the active database dialect and returns it together
 * with its named-parameter bag. MapPlrApiCargaAnaliseEnvio turns the resulting rows into the
 * records that are sent out. The column aliases in the SELECT, such as Disponivel, CustoMedio,
 * MesAnterior and Quantidade, are the same names the mapping reads from each row, so renaming one
 * side means renaming the other. Both methods read DataBaseCalculoDemanda from the request. The
 * query also depends on the database clock and on SqlFiltroMovimento18Meses.
 */
#region Referencias

using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;

#endregion

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Builds the stock-analysis query and returns it with its parameter bag. Callers must run
        /// both together, since the company/dealer filter and the part-group filter live only as
        /// named parameters in that bag. DataBaseCalculoDemanda must have a value; reading .Value
        /// on an empty nullable throws InvalidOperationException. Supplier name and code are
        /// written straight into the SQL text rather than bound as parameters.
        /// </summary>
        private (string, ExpandoObject) MontaSqlCargaAnalise(DTO.Models.Fabrica.Renault.PlrApiCargaAnaliseRequest pFiltro)
        {
            // Company/dealer filter for the outer item rows (PIR alias). Its Parameter object is
            // the bag that gets returned, and the part-group parameters are added to it later, so
            // both filters share one set of names.
            var retorno = Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "PIR.EMPRESA", "PIR.REVENDA");
            // Same company/dealer selection, rebuilt for the PED alias. It restricts the
            // pending-order subquery so an order from a dealer outside the selection cannot mark
            // an item as pending.
            var retornoPedEmpRevAux = Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "PED.EMPRESA", "PED.REVENDA");            
            // Previous-month demand is read from the history table for the month before the base
            // date. For example, a base date in January reads December of the year before, because
            // AddMonths rolls the year back.
            var dataAux = pFiltro.DataBaseCalculoDemanda.Value.AddMonths(-1);
            // Current month comes from the database clock, not the application server. The
            // in-month returns window therefore matches the dates stored by the database.
            var dataAtual = funcoesGerais.DataHoraBD();            
            // First and last day of the current month bound the TAB_DEMANDA_MES window. The upper
            // bound is pushed to the last hour of the last day so documents dated that day are
            // included.
            var dataPrimeiroDiaDoMes = dataAtual.PrimeiroDia();
            // The returns window is the current month from the database clock, not the month of
            // DataBaseCalculoDemanda. The start is rendered as a date-only literal with DataPSql,
            // and the end as a date-time literal with DataHoraPSql. Both are written into the SQL
            // text rather than bound as parameters. TAB_DEMANDA_MES sums entry documents of
            // subtype 'D' within this window, and the mapping subtracts that sum from
            // PIR.DEMANDA_MES. For example, with a demand of 10 and returns of 3 this month,
            // QtdeVendaMesAtual is 7.
            var dataUltimoDiaDoMes = dataAtual.UltimoDia();
            // Quotes are doubled because the name is placed inside a single-quoted SQL literal.
            // For example, O'Neil becomes O''Neil. A null name stays null and is interpolated as
            // empty text.
            var nomeFornecedor = pFiltro.NomeFornecedor?.Replace("'", "''");

            // Disponivel is the accounting quantity minus every reserved or committed bucket. It
            // can come out negative, which the mapping clamps. CustoMedio is stock value over
            // accounting quantity, rounded to 2 places, and is forced to 0 when the quantity is 0
            // to avoid a division by zero. For example, a value of 100 over a quantity of 3 gives
            // 33.33.
            string sql = @"
                    SELECT                       
                      PIR.QTD_RESERVA QtdReserva,
                      PIR.DTA_PRIM_ENTRADA DataPrimeiraTransferencia,
                      PIR.DTA_ULT_COMPRA DataUltimaTransferencia,                       
                      RP.ID_CONCESSIONARIA_MUVSTOK IdConcessionaria, 
                      RP.ID_FILIAL_MUVSTOK IdFilial, 
                      PIE.ITEM_ESTOQUE_PUB Sku, 
                      PIR.QTD_CONFERENCIA QtdConferencia, 
                      (
                        (PIR.QTD_CONTABIL) - (
                          PIR.QTD_NEGOCIACAO + PIR.QTD_RES_OFICINA + PIR.QTD_ALOCADA + PIR.QTD_ORCADA + PIR.QTD_LITIGIO + PIR.QTD_TERCEIROS + PIR.QTD_COMPROMETIDA
                        )
                      ) Disponivel, 
                      PIE.GRUPO_DESCONTO GrupoDesconto, 
                      PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                      PIR.EMPRESA Empresa, 
                      PIR.REVENDA Revenda, 
                      case PIR.QTD_CONTABIL when 0 then 0 else ROUND(
                        PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL, 
                        2
                      ) end CustoMedio, 
                      PIE.PRECO_GARANTIA PrecoGarantia
                    ,";

            // The replacement-cost function is schema-qualified with dbo on SQL Server, while on
            // Oracle it is called unqualified; the name must match each dialect.
            if (base.DbContext.IsOracle())
                sql += @"       custo_repos(PIR.EMPRESA,PIR.REVENDA,PIE.ITEM_ESTOQUE) CustoReposicao, ";
            else
                sql += @"       dbo.CUSTO_REPOS(PIR.EMPRESA,PIR.REVENDA,PIE.ITEM_ESTOQUE) CustoReposicao, ";

            // The supplier columns resolve in a fixed order. UltFornec and CodUltFornec first take
            // the supplier of the item's latest finalised normal entry, the EMA operation joined
            // through ULTFORNEC. If there is none, a group flagged 'S' uses the dealer's
            // RP.PEDIDO_CLIENTE when it is above 0, and otherwise the request's supplier. Any
            // other group uses the FORNEC supplier of that same operation, or else the request's
            // supplier. CodFornec follows the same chain but skips the ULTFORNEC step. For
            // example, a 'S' group with PEDIDO_CLIENTE 0 and no entry history yields the request's
            // CodFornecedor.
            sql += $@"       PIR.DTA_PRIM_ENTRADA DtaPrimEntrada,                                             
                               coalesce(ENTRADA.DTA_DOCUMENTO, PIR.DTA_ULT_COMPRA) DtaUltCompra,
                               SAIDA.DTA_ENTRADA_SAIDA DtaSaida,                                 
                               {CNPUtils.SQLConcatCampos(base.DbContext.IsOracle(), "PIR.LOCACAO_ZONA", "cast(PIR.LOCACAO_RUA as varchar(2))", "cast(PIR.LOCACAO_ESTANTE as varchar(3))", "PIR.LOCACAO_PRATELEIRA", "cast(PIR.LOCACAO_NUMERO as varchar(3))")} Locacao,                                                   
                               PIR.QTD_CONTABIL Contabil,                                         
                               PIR.QTD_PEDIDA QtdPedida,                                                    
                               PIE.QTD_EMBALAGEM QtdEmbalagem,                                                 
                               coalesce((select coalesce(HIS.DEMANDABALCAO, 0) +                  
                                                coalesce(HIS.DEMANDAOFICINA, 0) +                 
                                                coalesce(HIS.DEMANDATELEMARK, 0) DEMANDA          
                                           from PEC_DEMANDA_HISTORICA HIS                         
                                          where HIS.EMPRESA = PIR.EMPRESA                         
                                            and HIS.REVENDA = PIR.REVENDA                         
                                            and HIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE               
                                     and HIS.ANO = {dataAux.Year}
                                     and HIS.MES = {dataAux.Month}), 0) MesAnterior,  
                               TAB_DEMANDA_MES.QUANTIDADE Quantidade,                                        
                               PIR.DEMANDA_MES DemandaMes,
                               PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,                                              
                               coalesce((select SUM(coalesce(IPED.QTDE_PEDIDA, 0) -               
                                                   coalesce(IPED.QTDE_BAIXADA, 0))                
                                          from PEC_PEDIDO PED, PEC_ITEM_PEDIDO IPED               
                                         where PED.EMPRESA = IPED.EMPRESA                         
                                           and PED.REVENDA = IPED.REVENDA                         
                                           and PED.PEDIDO = IPED.PEDIDO                           
                                           and PIR.EMPRESA = IPED.EMPRESA                         
                                           and PIR.REVENDA = IPED.REVENDA                         
                                           and PIR.ITEM_ESTOQUE = IPED.ITEM_ESTOQUE               
                                           and PED.SITUACAO in ('0', '1')                         
                                           and IPED.SITUACAO = '1'                                
                                         group by IPED.ITEM_ESTOQUE),                             
                                        0) QtdBo ,                                                
                                                                                                  
                               Coalesce(ULTFORNEC.ULT_FORNEC,                                     
                                        case                                                      
                                          when PG.GRUPO_DA_MONTADORA = 'S' then                   
                                           case                                                   
                                             when RP.PEDIDO_CLIENTE > 0 then                      
                                              (Select NOME                                        
                                                from FAT_CLIENTE                                  
                                               where CLIENTE = RP.PEDIDO_CLIENTE)                 
                                             else '{nomeFornecedor}'                                                                      
                                           end                                                    
                                          else                                                    
                                           coalesce(FORNEC.NOME, '{nomeFornecedor}')    
                                          end  )                                                  
                                            UltFornec,                                           
                                                                                                  
                               Coalesce(ULTFORNEC.COD_ULT_FORNEC,                                 
                                        case                                                      
                                          when PG.GRUPO_DA_MONTADORA = 'S' then                   
                                           case                                                   
                                             when RP.PEDIDO_CLIENTE > 0 then                      
                                              RP.PEDIDO_CLIENTE                                   
                                             else {pFiltro.CodFornecedor}                                                                        
                                           end                                                    
                                          else                                                    
                                           coalesce(FORNEC.CLIENTE, {pFiltro.CodFornecedor})     
                                        end ) CodUltFornec,                                     
                                                                                                  
                               case                                                               
                                 when PG.GRUPO_DA_MONTADORA = 'S' then                            
                                  case                                                            
                                    when RP.PEDIDO_CLIENTE > 0 then                               
                                     RP.PEDIDO_CLIENTE                                            
                                    else {pFiltro.CodFornecedor}                                                                        
                                  end                                                             
                                 else                                                             
                                  coalesce(FORNEC.CLIENTE, {pFiltro.CodFornecedor})              
                               end CodFornec,                                                    
                               PIR.TIPO_BLOQUEIO TipoBloqueio                                                 
                          from PEC_ITEM_ESTOQUE PIE                                               
                         inner join PEC_CATEGORIA PC on (PIE.EMPRESA = PC.EMPRESA                 
                                                    and  PIE.CATEGORIA = PC.CATEGORIA)            
                         inner join PEC_ITEM_REVENDA PIR on (PIE.EMPRESA = PIR.EMPRESA            
                                                        and  PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                        INNER JOIN GER_REVENDA GR ON GR.EMPRESA= PIR.EMPRESA AND GR.REVENDA = PIR.REVENDA
                         inner join PEC_ITEM_RELACAO REL on (PIE.ITEM_ESTOQUE = REL.ITEM_PUBLICO  
                                                        and  REL.ITEM_PUBLICO = REL.ITEM_ESTOQUE  
                                                        and  PIE.EMPRESA = REL.EMPRESA)           
                         inner join PEC_GRUPO PG on (PG.MARCA = PIE.MARCA
                                                and  PG.GRUPO = PIE.GRUPO AND PG.MARCA = GR.MARCA)
                        left outer join REN_PARAMETRO RP on (RP.EMPRESA = PIR.EMPRESA
                                                          and  RP.REVENDA = PIR.REVENDA)
                          left outer join (select FMI2.EMPRESA, FMI2.REVENDA, FMI2.ITEM_ESTOQUE, MAX(FMC2.OPERACAO) OPERACAO
                                           from FAT_MOVIMENTO_CAPA FMC2,
                                                FAT_MOVIMENTO_ITEM FMI2,
                                                FAT_TIPO_TRANSACAO FTT2
                                           where FMC2.EMPRESA = FMI2.EMPRESA
                                             and FMC2.REVENDA = FMI2.REVENDA
                                             and FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL
                                             and FMC2.SERIE_NOTA_FISCAL = FMI2.SERIE_NOTA_FISCAL
                                             and FMC2.TIPO_TRANSACAO = FMI2.TIPO_TRANSACAO
                                             and FMC2.CONTADOR = FMI2.CONTADOR
                                             and FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO
                                             and FMC2.STATUS = 'F'
                                             and FTT2.TIPO = 'E'
                                             and FTT2.SUBTIPO_TRANSACAO = 'N'
                                           group by FMI2.EMPRESA, FMI2.REVENDA, FMI2.ITEM_ESTOQUE) EMA on (EMA.EMPRESA = PIR.EMPRESA AND
                                                                                                           EMA.REVENDA = PIR.REVENDA AND
                                                                                                           EMA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          left outer join (SELECT FMI2.EMPRESA, FMI2.REVENDA, FMI2.ITEM_ESTOQUE, MAX(FMC2.OPERACAO) OPERACAO
                                           FROM FAT_MOVIMENTO_ITEM FMI2
                                                INNER JOIN FAT_MOVIMENTO_CAPA FMC2 ON (FMI2.EMPRESA = FMC2.EMPRESA AND
                                                                                       FMI2.REVENDA = FMC2.REVENDA AND
                                                                                       FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL AND
                                                                                       FMI2.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL AND
                                                                                       FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO AND
                                                                                       FMI2.CONTADOR = FMC2.CONTADOR)
                                                INNER JOIN FAT_TIPO_TRANSACAO FTT2 ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO)
                                            WHERE FTT2.TIPO = 'S'
                                            AND FMC2.STATUS = 'F'
                                            AND FTT2.SUBTIPO_TRANSACAO in ('N', 'I')
                                            group by FMI2.EMPRESA, FMI2.REVENDA, FMI2.ITEM_ESTOQUE) SMA on (SMA.EMPRESA = PIR.EMPRESA AND
                                                                                                            SMA.REVENDA = PIR.REVENDA AND
                                                                                                            SMA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          left outer join (select MAX(FPJ.CLIENTE) CLIENTE,                       
                                                  FC.NOME,                                        
                                                  FMI.EMPRESA,                                    
                                                  FMI.REVENDA,                                    
                                                  FMC.OPERACAO,                                   
                                                  FMI.ITEM_ESTOQUE                                
                                             from FAT_MOVIMENTO_CAPA FMC                          
                                            inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA                          
                                                                             and  FMC.REVENDA = FMI.REVENDA                          
                                                                             and  FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL    
                                                                             and  FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL      
                                                                             and  FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO            
                                                                             and  FMC.CONTADOR = FMI.CONTADOR)                       
                                            inner join FAT_TIPO_TRANSACAO FTT on (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)           
                                            inner join FAT_CLIENTE FC on (FMC.CLIENTE = FC.CLIENTE)                                  
                                            inner join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)                         
                                            where FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO              
                                              and FMC.STATUS = 'F'                                   
                                              and FTT.TIPO = 'E'                                     
                                              and FTT.SUBTIPO_TRANSACAO = 'N'                        
                                            Group By FMI.EMPRESA,                                      
                                                     FMI.REVENDA,                                      
                                                     FMI.ITEM_ESTOQUE, FMC.OPERACAO,                   
                                                     FC.NOME) FORNEC on (FORNEC.EMPRESA = PIR.EMPRESA  
                                                                     and  FORNEC.REVENDA = PIR.REVENDA  
                                                                     and  FORNEC.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                                                                     and  FORNEC.OPERACAO = EMA.OPERACAO) 
                          left outer join (select MAX(FPJ.CLIENTE) COD_ULT_FORNEC,                               
                                                  FC.NOME ULT_FORNEC,                                            
                                                  FMI.EMPRESA,                                                   
                                                  FMI.REVENDA,                                                   
                                                  FMC.OPERACAO,                                                  
                                                  FMI.ITEM_ESTOQUE                                               
                                             from FAT_MOVIMENTO_CAPA FMC                                         
                                            inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA      
                                                                             and  FMC.REVENDA = FMI.REVENDA      
                                                                             and  FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL    
                                                                             and  FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL      
                                                                             and  FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO            
                                                                             and  FMC.CONTADOR = FMI.CONTADOR)                       
                                            inner join FAT_TIPO_TRANSACAO FTT                 
                                               on (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)   
                                            inner join FAT_CLIENTE FC                         
                                               on (FMC.CLIENTE = FC.CLIENTE)                  
                                            inner join FAT_PESSOA_JURIDICA FPJ                
                                               on (FC.CLIENTE = FPJ.CLIENTE)                  
                                            where FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO     
                                              and FMC.OPERACAO =                              
                                                  (select MAX(FMC2.OPERACAO)                  
                                                     from FAT_MOVIMENTO_CAPA FMC2,            
                                                          FAT_MOVIMENTO_ITEM FMI2,            
                                                          FAT_TIPO_TRANSACAO FTT2             
                                                    where FMC2.EMPRESA = FMI2.EMPRESA         
                                                      and FMC2.REVENDA = FMI2.REVENDA         
                                                      and FMC2.NUMERO_NOTA_FISCAL =           
                                                          FMI2.NUMERO_NOTA_FISCAL             
                                                      and FMC2.SERIE_NOTA_FISCAL =            
                                                          FMI2.SERIE_NOTA_FISCAL              
                                                      and FMC2.TIPO_TRANSACAO = FMI2.TIPO_TRANSACAO   
                                                      and FMC2.CONTADOR = FMI2.CONTADOR               
                                                      and FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO   
                                                      and FMI2.EMPRESA = FMI.EMPRESA                  
                                                      and FMI2.REVENDA = FMI.REVENDA                  
                                                      and FMI2.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE        
                                                      and FMC2.STATUS = 'F'                         
                                                      and FTT2.TIPO = 'E'                           
                                                      and FTT2.SUBTIPO_TRANSACAO = 'N')             
                                              and FMC.STATUS = 'F'                                  
                                              and FTT.TIPO = 'E'                                    
                                              and FTT.SUBTIPO_TRANSACAO = 'N'                       
                                            Group By FC.NOME,                                         
                                                     FMI.EMPRESA,                                     
                                                     FMI.REVENDA, FMC.OPERACAO,                       
                                                     FMI.ITEM_ESTOQUE) ULTFORNEC on (ULTFORNEC.EMPRESA = PIR.EMPRESA                 
                                                                                and  ULTFORNEC.REVENDA = PIR.REVENDA                 
                                                                                and  ULTFORNEC.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE       
                                                                                and  ULTFORNEC.OPERACAO = EMA.OPERACAO) 
                          left outer join (select distinct sum(FMI.QUANTIDADE) QUANTIDADE, 
                                                           FMI.EMPRESA, 
                                                           FMI.REVENDA, 
                                                           PIR.ITEM_ESTOQUE 
                                              from PEC_ITEM_REVENDA PIR 
                                           inner join FAT_MOVIMENTO_ITEM FMI on (PIR.EMPRESA = FMI.EMPRESA and 
                                                                                 PIR.REVENDA = FMI.REVENDA and 
                                                                                 PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) 
                                           inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA and 
                                                                                 FMC.REVENDA = FMI.REVENDA and 
                                                                                 FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and 
                                                                                 FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and 
                                                                                 FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and 
                                                                                 FMC.CONTADOR = FMI.CONTADOR) 
                                           inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                                             where FTT.TIPO = 'E' 
                                               and FTT.SUBTIPO_TRANSACAO = 'D' 
                                               and FMC.DTA_DOCUMENTO BETWEEN  {Utils.CNPComponentes.CNPUtils.DataPSql(dataPrimeiroDiaDoMes, base.DbContext.IsOracle())}
                                                                         and  {Utils.CNPComponentes.CNPUtils.DataHoraPSql(dataUltimoDiaDoMes.UltimaHora(), base.DbContext.IsOracle())}
                                             group by FMI.EMPRESA, 
                                                      FMI.REVENDA, 
                                                      PIR.ITEM_ESTOQUE) TAB_DEMANDA_MES on (TAB_DEMANDA_MES.EMPRESA = PIR.EMPRESA and 
                                                                                            TAB_DEMANDA_MES.REVENDA = PIR.REVENDA and 
                                                                                            TAB_DEMANDA_MES.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                                 left outer join (SELECT FMI.EMPRESA, FMI.REVENDA, FMI.ITEM_ESTOQUE, FMC.OPERACAO, MAX(FMC.DTA_DOCUMENTO) DTA_DOCUMENTO   
                                             FROM FAT_MOVIMENTO_ITEM FMI                                                               
                                            INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA            = FMC.EMPRESA)                
                                                                             AND (FMI.REVENDA            = FMC.REVENDA)                
                                                                             AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL)     
                                                                             AND (FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL)      
                                                                             AND (FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO)         
                                                                             AND (FMI.CONTADOR           = FMC.CONTADOR)               
                                            INNER JOIN FAT_TIPO_TRANSACAO FTT  ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)            
                                            WHERE FTT.TIPO               = 'E'                                                       
                                              AND FMC.STATUS             = 'F'                                                       
                                              AND FTT.SUBTIPO_TRANSACAO  = 'N'                                                       
                                            group by FMI.EMPRESA, FMI.REVENDA, FMI.ITEM_ESTOQUE, FMC.OPERACAO) ENTRADA on (ENTRADA.EMPRESA = PIR.EMPRESA 
                                                                                             AND ENTRADA.REVENDA = PIR.REVENDA 
                                                                                             AND ENTRADA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                                                                                             and ENTRADA.OPERACAO = EMA.OPERACAO) 
                          left outer join (SELECT FMI.EMPRESA, FMI.REVENDA, MAX(FMI.ITEM_ESTOQUE) ITEM_ESTOQUE, FMC.OPERACAO, FMC.DTA_ENTRADA_SAIDA 
                                             FROM FAT_MOVIMENTO_ITEM FMI                                                            
                                            INNER JOIN FAT_MOVIMENTO_CAPA FMC ON  (FMI.EMPRESA            = FMC.EMPRESA             
                                                                              AND  FMI.REVENDA            = FMC.REVENDA             
                                                                              AND  FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL  
                                                                              AND  FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL   
                                                                              AND  FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO      
                                                                              AND  FMI.CONTADOR           = FMC.CONTADOR)           
                                            INNER JOIN FAT_TIPO_TRANSACAO FTT  ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)         
                                            WHERE FTT.TIPO         = 'S'                    
                                              AND FMC.STATUS       = 'F'                    
                                              AND FTT.SUBTIPO_TRANSACAO in ('N', 'I') 
                                 group by FMI.EMPRESA, FMI.REVENDA, FMI.ITEM_ESTOQUE, FMC.OPERACAO, FMC.DTA_ENTRADA_SAIDA  ) SAIDA    
                                              on (SAIDA.EMPRESA = PIR.EMPRESA                          AND SAIDA.REVENDA = PIR.REVENDA 
                                                                                                       AND SAIDA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                                                                                                       and SAIDA.OPERACAO = SMA.OPERACAO)
                        LEFT JOIN 
						(
							SELECT DISTINCT PIP.EMPRESA, PIP.REVENDA, PIP.ITEM_ESTOQUE FROM PEC_ITEM_PEDIDO PIP
							INNER JOIN PEC_PEDIDO PED ON PED.EMPRESA = PIP.EMPRESA AND PED.REVENDA = PIP.REVENDA AND PED.PEDIDO  = PIP.PEDIDO
							WHERE {retornoPedEmpRevAux.Command}							
							AND PIP.SITUACAO <> '9'
							AND PED.SITUACAO <> '9'
							AND PIP.QTDE_PEDIDA > PIP.QTDE_BAIXADA								
						) PedidoPendente ON PedidoPendente.EMPRESA = PIR.EMPRESA AND PedidoPendente.REVENDA = PIR.REVENDA AND PedidoPendente.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                         where PIE.SITUACAO = 'A'                  
                            
                         and COALESCE (RP.UTILIZA_PLR_API, 'N' ) = 'S' 
                         and {retorno.Command}";

            // The part-group filter is optional. A blank or whitespace string leaves every group
            // in.
            if (!string.IsNullOrWhiteSpace(pFiltro.GrupoPecasSelecionados))
            {
                // ExpandoObject implements IDictionary<string, object>, so adding keys here adds
                // named parameters to the same bag that is returned with the SQL.
                var parametros = (IDictionary<string, object>)retorno.Parameter;
                // Named-parameter markers differ by provider: ":" on Oracle and "@" otherwise. The
                // marker in the SQL must match the key written without it.
                var prefixo = base.DbContext.IsOracle() ? ":" : "@";
                // Collects the parameter names with their dialect marker, in the order the groups
                // appear. Its Count also serves as the index for the next name. For example, the
                // input "A,B" on SQL Server produces the keys GRUPO_PECA_0 and GRUPO_PECA_1 and
                // the clause "and PG.GRUPO in (@GRUPO_PECA_0, @GRUPO_PECA_1)".
                var nomesGrupos = new List<string>();
                // The input is a comma list whose entries may be wrapped in quotes. For example, "
                // 'A', B ,'' " yields A and B. Spaces are trimmed on both sides of the quotes, and
                // entries that end up empty are dropped.
                var grupos = pFiltro.GrupoPecasSelecionados
                    .Split(',')
                    .Select(g => g.Trim().Trim('\'').Trim())
                    .Where(g => g.Length > 0);
                // Each group is bound as its own parameter instead of being placed in the SQL
                // text.
                foreach (var grupo in grupos)
                {
                    // The name uses the running count, so the names are unique and sequential:
                    // GRUPO_PECA_0, GRUPO_PECA_1, and so on. Duplicate group values each get their
                    // own parameter.
                    var nome = $"GRUPO_PECA_{nomesGrupos.Count}";
                    // The key is stored without the marker, and the value is the group text with
                    // its quotes and spaces already removed. The indexer setter replaces any
                    // existing entry under the same key instead of throwing, as Add would.
                    parametros[nome] = grupo;
                    // Adding here raises Count, which gives the next group its index. The prefixed
                    // name goes only into the SQL list and never into the bag.
                    nomesGrupos.Add(prefixo + nome);
                }
                // The names joined here must match the keys just added to the bag, with the
                // dialect marker in front.
                sql += $" and PG.GRUPO in ({string.Join(", ", nomesGrupos)})";
            }

            // An item is kept if any one of three holds: positive accounting stock, an open
            // pending order, or a last exit or last entry within the past 18 months by the
            // database clock. A missing date is replaced by 1900-01-01, so it never wins the
            // GREATEST comparison. An item with neither date passes this clause only through the
            // first two tests. The movement test is SqlFiltroMovimento18Meses.
            sql += $@"AND (
                               -- Possuir pelo menos uma quantidade em estoque contábil  OU
                           		PIR.QTD_CONTABIL > 0	
                           		
                           	   -- Possuir pelo menos uma quantidade em pedido pendente  OU
                           		OR PedidoPendente.ITEM_ESTOQUE IS NOT NULL
                           		
                           	   -- Possuir a última emissão ou registro de Notas fiscais (saída ou entrada), com operações que influenciam na quantidade contábil do estoque, nos últimos 18 meses
                           		OR {SqlFiltroMovimento18Meses}
                           )";

            // The returned bag holds the company/dealer parameters plus any GRUPO_PECA_n entries
            // added above.
            return (sql, retorno.Parameter);
        }

        /// <summary>
        /// Maps query rows to the records sent out, in list order. Average cost falls back to
        /// replacement cost whenever the average is 0 or below. Available, accounting, ordered,
        /// package and previous-month quantities are floored at 0. For example, Disponivel -3 is
        /// sent as 0. Current-month sales are DemandaMes minus the month's returns, with no floor,
        /// so the result can be negative. Bloqueado is true only for block type "M". Ano and Mes
        /// are the base date itself, not the previous month used for MesAnterior.
        /// DataBaseCalculoDemanda must have a value.
        /// </summary>
        private IEnumerable<DTO.Models.Fabrica.Renault.PlrApiCargaAnaliseEnvio> MapPlrApiCargaAnaliseEnvio(List<DTO.Models.Fabrica.Renault.PlrApiCargaAnaliseModel> toMap, DTO.Models.Fabrica.Renault.PlrApiCargaAnaliseRequest pFiltro)
        {
            // Record ids start at "1" and rise by one per record.
            int contador = 1;
            // Select is deferred, so ids are assigned while the result is enumerated, not when
            // this method returns. A second enumeration keeps counting from where the first
            // stopped, giving different ids. Materialise the result once if stable ids are needed.
            return toMap.Select(item => new DTO.Models.Fabrica.Renault.PlrApiCargaAnaliseEnvio()
            {
                Id = (contador++).ToString(),
                ConcessionariaId = item.IdConcessionaria,
                FilialId = item.IdFilial,
                FabricanteId = item.CodFornec,
                Sku = item.Sku,
                ValorPrecoVenda = item.PrecoPublicoAtual,
                ValorCustoMedio = (item.CustoMedio > 0) ? item.CustoMedio : item.CustoReposicao,
                ValorGarantia = item.PrecoGarantia,
                ValorReposicao = item.CustoReposicao,
                DataPrimeiraCompra = item.DtaPrimEntrada,
                DataUltimaCompra = item.DtaUltCompra,
                DataUltimaVenda = item.DtaSaida,
                Localizacao = item.Locacao,
                QtdeDisponivel = item.Disponivel < 0 ? 0 : item.Disponivel,
                QtdeContabil = item.Contabil < 0 ? 0 : item.Contabil,
                QtdePendente = item.QtdPedida < 0 ? 0 : item.QtdPedida,
                QtdeEmbalagem = item.QtdEmbalagem < 0 ? 0 : item.QtdEmbalagem,
                QtdeVendaMesAtual = (item.DemandaMes - item.Quantidade),
                QtdeVendaMesAnterior = item.MesAnterior < 0 ? 0 : item.MesAnterior,
                Bloqueado = item.TipoBloqueio == "M",
                FabricanteAnteriorId = item.CodUltFornec,
                DescricaoFabricanteAnterior = item.UltFornec,
                Ano = pFiltro.DataBaseCalculoDemanda.Value.Year,
                Mes = pFiltro.DataBaseCalculoDemanda.Value.Month,
                QtdeBloqueado = item.QtdConferencia,
                TipoEstoque = 1,
                DataPrimeiraTransferencia = item.DataPrimeiraTransferencia,
                DataUltimaTransferencia = item.DataUltimaTransferencia,
                QtdeReserva = item.QtdReserva
            });
        }

    }
}
