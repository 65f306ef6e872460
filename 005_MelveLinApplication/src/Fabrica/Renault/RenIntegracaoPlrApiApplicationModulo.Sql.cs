/*
 * Builds the text of one SQL query that lists item lines of sales and of their returns for the
 * chosen EMPRESA/REVENDA pairs in a date range, with client, seller, supplier, margin and payment
 * data for each line. MontaSqlCargaNotas writes a sale SELECT and a return SELECT joined by UNION,
 * and adds a group filter to each when a group list is given. ValidaListaGruposSql screens that
 * list before it is pasted into the text. DbContext.IsOracle() picks the date literals and string
 * joining for the target database. The method returns the SQL text and the parameter object of the
 * EMPRESA/REVENDA clause, and does not run the query.
 */
using System;
using System.Dynamic;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo
    {
        /// <summary>
        /// Both branches derive the same columns. Margem is the net item value over average cost,
        /// as a percentage above cost, rounded to 2 places: total 150, discount 10 and cost 100
        /// give 140/100*100-100 = 40.00, and a zero cost gives 0 instead of a division. FORNEC
        /// takes, per EMPRESA and item, the highest CLIENTE with a FAT_PESSOA_JURIDICA row on the
        /// item's notes with STATUS 'F', TIPO 'E' and SUBTIPO 'N' that carry the highest OPERACAO.
        /// CodFornec falls back to pFiltro.CodFornecedor. In GRUPO_DA_MONTADORA 'S' groups this
        /// happens when the code is null, zero or negative. Elsewhere it happens only when the code
        /// is null, so 0 is kept there.
        /// </summary>
        private (string sql, ExpandoObject parameter) MontaSqlCargaNotas(PlrApiCargaNotasRequest pFiltro)
        {
            // GetSqlInClauseEmpresaRevenda yields a Command fragment and its Parameter object. The
            // Command goes into the WHERE of both branches, and only this object is returned for
            // binding. Dates are not parameters. The start goes through DataPSql, the end through
            // UltimaHora and DataHoraPSql, and the range is written into the text four times. In
            // FMCDEVOLUCAO, MAX of a CASE keeps only return dates inside the range, and gives null
            // when none fall there. Its MAX note number ignores dates. Example: with returns on
            // the 5th of last month and the 20th of this month, and a range of this month, the
            // date is the 20th.
            var sqlClauseEmpresaRevenda = pFiltro.EmpresaRevendaSelecionados
                .GetSqlInClauseEmpresaRevenda("FMC.EMPRESA", "FMC.REVENDA");
            // Phone text "DDD-number": "||" on Oracle; CONCAT on SQL Server, where "+" would add the
            // numeric columns instead of joining them.
            string Fone(string ddd, string numero) => DbContext.IsOracle() ? $"{ddd} || '-' || {numero}" : $"CONCAT({ddd}, '-', {numero})";

            // The first branch returns sale items (TR.TIPO = 'S'). A sale is included if its own
            // date falls in the range, or if a return entry that points back to it
            // (FATOPERACAO_ORIGINAL = FATOPERACAO) is dated in the range. So a sale made before
            // the period still appears when it was returned within it. The LEFT JOIN to
            // FMCDEVOLUCAO groups the returns per sale within the same EMPRESA and REVENDA, so it
            // yields at most one row, with the highest return number as
            // NfeDevolucaoNumeroNotaFiscal. Because the parts are joined with UNION rather than
            // UNION ALL, only rows identical in every column collapse into one.
            var sqlNotas = $@"

                  select FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,                                  
                         FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,                                   
                         CLI.FISJUR FisJur,                                              
                         FMC.EMPRESA Empresa,                                             
                         FMC.REVENDA Revenda ,                                             
                         FMC.DTA_CANCELAMENTO_NOTA DataCancelamentoNota,                               
                         case                                                     
                           when FMC.STATUS = 'C'                                
                           then 'C'                                             
                         else                                                     
                  	    	 'N'                                                
                         end StatusNf,                                           
                         PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,                                    
                         (select MIN(VEN.VENDEDOR)                                
                            from FAT_NOTAS_VENDEDOR VEN                           
                           where FMC.EMPRESA = VEN.EMPRESA                        
                             and FMC.REVENDA = VEN.REVENDA                        
                             and FMC.NUMERO_NOTA_FISCAL = VEN.NUMERO_NOTA_FISCAL  
                             and FMC.SERIE_NOTA_FISCAL = VEN.SERIE_NOTA_FISCAL    
                             and FMC.TIPO_TRANSACAO = VEN.TIPO_TRANSACAO          
                             and FMC.CONTADOR = VEN.CONTADOR                      
                             and VEN.TIPO_VENDEDOR = 'N') CodigoVendedor,      
                         (select MIN(FV.NOME)                                     
                            from FAT_VENDEDOR FV                                  
                           where FV.VENDEDOR =                                    
                                 (select MIN(VEN.VENDEDOR)                        
                                    from FAT_NOTAS_VENDEDOR VEN                   
                                   where FMC.EMPRESA = VEN.EMPRESA                
                                     and FMC.REVENDA = VEN.REVENDA                
                                     and FMC.NUMERO_NOTA_FISCAL = VEN.NUMERO_NOTA_FISCAL
                                     and FMC.SERIE_NOTA_FISCAL = VEN.SERIE_NOTA_FISCAL
                                     and FMC.TIPO_TRANSACAO = VEN.TIPO_TRANSACAO  
                                     and FMC.CONTADOR = VEN.CONTADOR              
                                     and VEN.EMPRESA = FV.EMPRESA                 
                                     and VEN.REVENDA = FV.REVENDA                 
                                     and VEN.VENDEDOR = FV.VENDEDOR               
                                     and VEN.TIPO_VENDEDOR = 'N')) NomeVendedor,
                         (select MIN(FPF.CPF)                                     
                            from FAT_PESSOA_FISICA FPF                            
                           where FPF.CLIENTE = FMC.CLIENTE) Cpf,                  
                         (select MIN(FPJ.CGC)                                     
                            from FAT_PESSOA_JURIDICA FPJ                          
                           where FPJ.CLIENTE = FMC.CLIENTE) Cnpj,                 
                         CLI.NOME Nome,                                                
                         (select FCC.DES_CATEGORIA_CLIENTE                        
                            from FAT_CATEGORIA_CLIENTE FCC                        
                           where FCC.CATEGORIA = CLI.CATEGORIA) Categoria,        
                         {Fone("CLI.DDD_TELEFONE", "CLI.TELEFONE")} Residencial,   
                         {Fone("CLI.DDD_CELULAR", "CLI.CELULAR")}  Celular,        
                         case CLI.FISJUR                                          
                           when 'J' then                                        
                             {Fone("CLI.DDD_TELEFONE", "CLI.TELEFONE")}            
                           else                                                   
                            (select MIN({Fone("FPF.DDD_COMERCIAL", "FPF.TELEFONE_COMERCIAL")})                       
                               from FAT_PESSOA_FISICA FPF                         
                              where CLI.CLIENTE = FPF.CLIENTE)                    
                         end COMERCIAL,                                           
                         (Select MIN(FMC2.DTA_ENTRADA_SAIDA)                      
                            from FAT_MOVIMENTO_CAPA FMC2,                         
                                 FAT_TIPO_TRANSACAO FTT2                          
                           where FMC2.CLIENTE = FMC.CLIENTE                       
                             and FMC2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO        
                             and FTT2.TIPO = 'S') PrimeiraCompra,              
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.MUNICIPIO_ENTREGA                                 
                           else                                                   
                            CLI.MUNICIPIO_COBRANCA                                
                         end Municipio,                                           
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.UF_ENTREGA                                        
                           else                                                   
                            CLI.UF_COBRANCA                                       
                         end Uf,                                                  
                         coalesce(CLI.E_MAIL_TRABALHO, CLI.E_MAIL_CASA) Email,    
                         coalesce(CLI.FANTASIA, CLI.NOME) Contato,                
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.CEP_ENTREGA                                       
                           else                                                   
                            CLI.CEP_COBRANCA                                      
                         end Cep,
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.LOGRADOURO_ENTREGA                                       
                           else                                                   
                            CLI.LOGRADOURO_COBRANCA                                      
                         end Logradouro, 
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.COMPLEMENTO_ENTREGA                                       
                           else                                                   
                            CLI.COMPLEMENTO_COBRANCA                                      
                         end Complemento,
                         (select CAT.DES_CATEGORIA                                
                            from PEC_CATEGORIA CAT                                
                           where PIE.EMPRESA = CAT.EMPRESA                        
                             and PIE.CATEGORIA = CAT.CATEGORIA) DesCategoria,    
                         PIE.DES_ITEM_ESTOQUE DesItemEstoque,                                    
                         FMC.DTA_ENTRADA_SAIDA DataEntradaSaida,                                   
                         FMI.PER_DESCONTO PerDesconto,                                        
                         case FMI.VAL_CUSTO_MEDIO                                 
                           when 0 then                                            
                            0                                                     
                           else                                 
                            ROUND(
                            ((FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO) /        
                                   FMI.VAL_CUSTO_MEDIO * 100) -100 ,2)                
                         end Margem,                                              
                         (select MIN(FCP.DES_CONDICAO)                            
                            from FAT_OPERACAO_CONDICAO FOC,                       
                                 FAT_CONDICAO_PAGAMENTO FCP                       
                           where FOC.EMPRESA  = FCP.EMPRESA                       
                             and FOC.CONDICAO = FCP.CONDICAO                      
                             and FOC.EMPRESA  = FMC.EMPRESA                       
                             and FOC.REVENDA  = FMC.REVENDA                       
                             and FOC.OPERACAO = FMC.FATOPERACAO) Condicao,        
                         (select MIN(FCP.TIPO_PAGTO)                              
                            from FAT_OPERACAO_CONDICAO FOC,                       
                                 FAT_CONDICAO_PAGAMENTO FCP                       
                           where FOC.EMPRESA  = FCP.EMPRESA                       
                             and FOC.CONDICAO = FCP.CONDICAO                      
                             and FOC.EMPRESA  = FMC.EMPRESA                       
                             and FOC.REVENDA  = FMC.REVENDA                       
                             and FOC.OPERACAO = FMC.FATOPERACAO) TipoFat,        
                         FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO ValorVenda,  
                         FMI.QUANTIDADE Quantidade,                                          
                         case                                                     
                           when PG.GRUPO_DA_MONTADORA = 'S' then                
                            case                                                  
                              when FORNEC.COD_FORNEC > 0 then                     
                               FORNEC.COD_FORNEC                                  
                              else                                                
                                 {pFiltro.CodFornecedor}
                            end                                                   
                           else                                                   
                            coalesce(FORNEC.COD_FORNEC,{pFiltro.CodFornecedor}) 
                         end CodFornec,
                         COALESCE(FCM.COD_MUNICIPIO,0) CodMunicipio,
                         RP.ID_CONCESSIONARIA_MUVSTOK IdConcessionaria,
                         RP.ID_FILIAL_MUVSTOK FilialId,
                         FMI.VAL_CUSTO_MEDIO CustoMedioVenda,
                         PG.DES_GRUPO DescricaoLinha,
                         FMC.TIPO_TRANSACAO TipoTransacao,
                         FMC.CONTADOR Contador,
                         FMCDEVOLUCAO.NUMERO_NOTA_FISCAL NfeDevolucaoNumeroNotaFiscal,
                         FCO.CODIGO_LIVROFISCAL CodFiscalOperacao
                    from FAT_MOVIMENTO_CAPA FMC
                    INNER JOIN GER_REVENDA GR ON GR.EMPRESA= FMC.EMPRESA AND GR.REVENDA = FMC.REVENDA
                         inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,            
                                            TIPO_TRANSACAO, CONTADOR, ITEM_ESTOQUE, QUANTIDADE,                 
                                            VAL_CUSTO_MEDIO, PER_DESCONTO, VAL_DESCONTO, VAL_TOTAL_REAL_ITEM, CODFISCAL_OPERACAO    
                                       from FAT_MOVIMENTO_ITEM) FMI                                             
                                 on (FMI.EMPRESA            = FMC.EMPRESA                                       
                  	              and FMI.REVENDA            = FMC.REVENDA                                       
                  	              and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL                            
                  	              and FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL                             
                  	              and FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO                                
                  	              and FMI.CONTADOR           = FMC.CONTADOR)                                     
                          inner join (select EMPRESA, ITEM_ESTOQUE, ITEM_ESTOQUE_PUB,                           
                                             DES_ITEM_ESTOQUE, CATEGORIA, GRUPO, MARCA                          
                                        from PEC_ITEM_ESTOQUE) PIE                                              
                                  on (PIE.EMPRESA      = FMI.EMPRESA                                            
                  	               and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)                                      
                          inner join (select MARCA, GRUPO, GRUPO_DA_MONTADORA, DES_GRUPO                                   
                                        from PEC_GRUPO) PG                                                      
                  	               on (PG.MARCA = GR.MARCA                                                      
                  	               and PG.GRUPO = PIE.GRUPO)                                                     
                          inner join (select CLIENTE, NOME, FANTASIA, FISJUR, CATEGORIA, DDD_TELEFONE,          
                                             TELEFONE, DDD_CELULAR, CELULAR, ENDERECO_MALA,                     
                                             UF_COBRANCA, MUNICIPIO_COBRANCA, CEP_COBRANCA, UF_ENTREGA,         
                  		                        MUNICIPIO_ENTREGA, CEP_ENTREGA, E_MAIL_CASA, E_MAIL_TRABALHO,
                                                LOGRADOURO_ENTREGA, LOGRADOURO_COBRANCA,
                                                COMPLEMENTO_ENTREGA, COMPLEMENTO_COBRANCA
                  	                     from FAT_CLIENTE) CLI                                                   
                  	               on (CLI.CLIENTE = FMC.CLIENTE)                                                
                          inner join (select TIPO_TRANSACAO, TIPO                                               
                                        from FAT_TIPO_TRANSACAO) TR                                             
                                  on (TR.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)                                   
                   left outer join (select MAX(FPJ.CLIENTE) COD_FORNEC,                                    
                                           FMI.EMPRESA,                                                    
                                           FMI.ITEM_ESTOQUE                                                
                                      from FAT_MOVIMENTO_CAPA FMC                                          
                                     inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA       
                                                                      and  FMC.REVENDA = FMI.REVENDA       
                                                                      and  FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL  
                                                                      and  FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL    
                                                                      and  FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO          
                                                                      and  FMC.CONTADOR = FMI.CONTADOR)                     
                                     inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)         
                                     inner join FAT_CLIENTE FC on (FMC.CLIENTE = FC.CLIENTE)           
                                     inner join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)                                     
                                     where FMC.OPERACAO =                                              
                                           (select MAX(FMC2.OPERACAO)                                  
                                              from FAT_MOVIMENTO_CAPA FMC2,                            
                                                   FAT_MOVIMENTO_ITEM FMI2,                            
                                                   FAT_TIPO_TRANSACAO FTT2                             
                                             where FMC2.EMPRESA            = FMI2.EMPRESA              
                                               and FMC2.REVENDA            = FMI2.REVENDA              
                                               and FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL   
                                               and FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL    
                                               and FMC2.TIPO_TRANSACAO     = FMI2.TIPO_TRANSACAO       
                                               and FMC2.CONTADOR           = FMI2.CONTADOR             
                                               and FMI2.TIPO_TRANSACAO     = FTT2.TIPO_TRANSACAO       
                                               and FMI2.EMPRESA            = FMI.EMPRESA               
                                               and FMI2.ITEM_ESTOQUE       = FMI.ITEM_ESTOQUE          
                                               and FMC2.STATUS = 'F'                                 
                                               and FTT2.TIPO = 'E'                                   
                                               and FTT2.SUBTIPO_TRANSACAO = 'N')                     
                                       and FMC.STATUS = 'F'                                          
                                       and FTT.TIPO = 'E'                                            
                                       and FTT.SUBTIPO_TRANSACAO = 'N'                               
                                     Group by FMI.EMPRESA,                                             
                                              FMI.ITEM_ESTOQUE) FORNEC on (FORNEC.EMPRESA      = PIE.EMPRESA         
                                                                      and  FORNEC.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)

                                     LEFT JOIN FAT_CLIENTE_MUNICIPIO FCM ON FCM.CLIENTE = CLI.CLIENTE
                                     LEFT OUTER JOIN REN_PARAMETRO RP ON (RP.EMPRESA = FMC.EMPRESA
                                                          AND  RP.REVENDA = FMC.REVENDA)
                                    LEFT JOIN FAT_CODFISCAL_OPERACAO FCO ON FCO.EMPRESA = FMC.EMPRESA AND FCO.REVENDA = FMC.REVENDA AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO

                                    LEFT JOIN 
									(
										SELECT 
											FAT_MOVIMENTO_CAPA.EMPRESA,
											FAT_MOVIMENTO_CAPA.REVENDA,
											MAX(FAT_MOVIMENTO_CAPA.NUMERO_NOTA_FISCAL) NUMERO_NOTA_FISCAL,
											FAT_MOVIMENTO_CAPA.FATOPERACAO_ORIGINAL,
                                            MAX(CASE WHEN FAT_MOVIMENTO_CAPA.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(pFiltro.DataInicioCalculoDemanda, DbContext.IsOracle())}
                                                   and {CNPUtils.DataHoraPSql(pFiltro.DataFimCalculoDemanda.UltimaHora(), DbContext.IsOracle())}
                                                THEN FAT_MOVIMENTO_CAPA.DTA_ENTRADA_SAIDA END) DTA_ENTRADA_SAIDA
										FROM FAT_MOVIMENTO_CAPA 
										INNER JOIN FAT_TIPO_TRANSACAO ON FAT_TIPO_TRANSACAO.TIPO_TRANSACAO = FAT_MOVIMENTO_CAPA.TIPO_TRANSACAO 
										WHERE FAT_TIPO_TRANSACAO.tipo = 'E'
										AND FAT_TIPO_TRANSACAO.SUBTIPO_TRANSACAO = 'D'
										GROUP BY FAT_MOVIMENTO_CAPA.EMPRESA, FAT_MOVIMENTO_CAPA.REVENDA, FAT_MOVIMENTO_CAPA.FATOPERACAO_ORIGINAL
									) FMCDEVOLUCAO ON FMCDEVOLUCAO.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO
									AND FMCDEVOLUCAO.EMPRESA = FMC.EMPRESA AND FMCDEVOLUCAO.REVENDA = FMC.REVENDA

                   where TR.TIPO = 'S'        
                     and {sqlClauseEmpresaRevenda.Command}
                     and (FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(pFiltro.DataInicioCalculoDemanda, DbContext.IsOracle())}
                                                   and {CNPUtils.DataHoraPSql(pFiltro.DataFimCalculoDemanda.UltimaHora(), DbContext.IsOracle())}
                     OR (FMCDEVOLUCAO.NUMERO_NOTA_FISCAL IS NOT NULL AND FMCDEVOLUCAO.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(pFiltro.DataInicioCalculoDemanda, DbContext.IsOracle())}
                                                   and {CNPUtils.DataHoraPSql(pFiltro.DataFimCalculoDemanda.UltimaHora(), DbContext.IsOracle())}))";

            // The sale branch's group filter has to be appended here, before the union text is
            // added. Otherwise it would land in the return branch's WHERE instead. The date
            // condition ends in a fully parenthesised AND (... OR (...)), so the appended AND
            // limits both ways a sale can qualify: by its own date or by a return's date. A null,
            // empty or blank list adds nothing and keeps every group. An invalid list throws from
            // ValidaListaGruposSql, and then no SQL is returned.
            if (!string.IsNullOrWhiteSpace(pFiltro.GrupoPecasSelecionados))
            {
                // PG is matched on the store's brand (GR.MARCA) and the item's GRUPO, so the list
                // is compared with that group code. The list goes in verbatim: "'01', '07'"
                // becomes " and PG.GRUPO in ('01', '07')". Its items must therefore already be
                // written as SQL values.
                sqlNotas += $@" and PG.GRUPO in ({ValidaListaGruposSql(pFiltro.GrupoPecasSelecionados)})";
            }

            // This SELECT's columns pair with the first branch's by position, and the result keeps
            // the first branch's names. Aliases here such as STATUS_NF are therefore never seen,
            // and any column change has to be made in both branches. Each row is one item of a
            // return note (TIPO 'E', SUBTIPO 'D') dated in the range. It is tied to its sale FMC
            // through FATOPERACAO_ORIGINAL within the same EMPRESA and REVENDA. FMI_DEV only
            // supplies ITEM_ESTOQUE, to pick the sale's line for that item. Note number, series,
            // EMPRESA and REVENDA come from the return, while client, seller, quantity, values and
            // DataEntradaSaida come from the sale.
            sqlNotas += $@"
                  union                                                           
                  select FMC_DEV.NUMERO_NOTA_FISCAL NumeroNotaFiscal,                              
                         FMC_DEV.SERIE_NOTA_FISCAL SerieNotaFiscal,                               
                         CLI.FISJUR FisJur,                                              
                         FMC_DEV.EMPRESA Empresa,                                         
                         FMC_DEV.REVENDA Revenda,                                          
                         case                                                     
                           when FMC_DEV.STATUS = 'C'                            
                           then FMC.DTA_CANCELAMENTO_NOTA                         
                         else                                                     
                           FMC_DEV.DTA_ENTRADA_SAIDA                              
                         end DTA_CANCELAMENTO_NOTA,                               
                         case                                                     
                  	        when FMC_DEV.STATUS = 'C'                            
                  		      then 'N'                                             
                  	      else                                                     
                  		      'D'                                                  
                         end STATUS_NF,                                           
                         PIE.ITEM_ESTOQUE_PUB,                                    
                         (select MIN(VEN.VENDEDOR)                                
                            from FAT_NOTAS_VENDEDOR VEN                           
                           where FMC.EMPRESA = VEN.EMPRESA                        
                             and FMC.REVENDA = VEN.REVENDA                        
                             and FMC.NUMERO_NOTA_FISCAL = VEN.NUMERO_NOTA_FISCAL  
                             and FMC.SERIE_NOTA_FISCAL = VEN.SERIE_NOTA_FISCAL    
                             and FMC.TIPO_TRANSACAO = VEN.TIPO_TRANSACAO          
                             and FMC.CONTADOR = VEN.CONTADOR                      
                             and VEN.TIPO_VENDEDOR = 'N') CODIGO_VENDEDOR,      
                         (select MIN(FV.NOME)                                     
                            from FAT_VENDEDOR FV                                  
                           where FV.VENDEDOR =                                    
                                 (select MIN(VEN.VENDEDOR)                        
                                    from FAT_NOTAS_VENDEDOR VEN                   
                                   where FMC.EMPRESA = VEN.EMPRESA                
                                     and FMC.REVENDA = VEN.REVENDA                
                                     and FMC.NUMERO_NOTA_FISCAL = VEN.NUMERO_NOTA_FISCAL  
                                     and FMC.SERIE_NOTA_FISCAL = VEN.SERIE_NOTA_FISCAL    
                                     and FMC.TIPO_TRANSACAO = VEN.TIPO_TRANSACAO  
                                     and FMC.CONTADOR = VEN.CONTADOR              
                                     and VEN.EMPRESA = FV.EMPRESA                 
                                     and VEN.REVENDA = FV.REVENDA                 
                                     and VEN.VENDEDOR = FV.VENDEDOR               
                                     and VEN.TIPO_VENDEDOR = 'N')) NOME_VENDEDOR,        
                         (select MIN(FPF.CPF)                                     
                            from FAT_PESSOA_FISICA FPF                            
                           where FPF.CLIENTE = FMC.CLIENTE) CPF,                  
                         (select MIN(FPJ.CGC)                                     
                            from FAT_PESSOA_JURIDICA FPJ                          
                           where FPJ.CLIENTE = FMC.CLIENTE) CNPJ,                 
                         CLI.NOME,                                                
                         (select FCC.DES_CATEGORIA_CLIENTE                        
                            from FAT_CATEGORIA_CLIENTE FCC                        
                           where FCC.CATEGORIA = CLI.CATEGORIA) CATEGORIA,        
                         {Fone("CLI.DDD_TELEFONE", "CLI.TELEFONE")} RESIDENCIAL,   
                         {Fone("CLI.DDD_CELULAR", "CLI.CELULAR")}  CELULAR,        
                         case CLI.FISJUR                                          
                           when 'J' then                                        
                             {Fone("CLI.DDD_TELEFONE", "CLI.TELEFONE")}            
                           else                                                   
                            (select MIN({Fone("FPF.DDD_COMERCIAL", "FPF.TELEFONE_COMERCIAL")})                       
                               from FAT_PESSOA_FISICA FPF                         
                              where CLI.CLIENTE = FPF.CLIENTE)                    
                         end COMERCIAL,                                           
                         (Select MIN(FMC2.DTA_ENTRADA_SAIDA)                      
                            from FAT_MOVIMENTO_CAPA FMC2,                         
                                 FAT_TIPO_TRANSACAO FTT2                          
                           where FMC2.CLIENTE = FMC.CLIENTE                       
                             and FMC2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO        
                             and FTT2.TIPO = 'S') PRIMEIRA_COMPRA,              
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.MUNICIPIO_ENTREGA                                 
                           else                                                   
                            CLI.MUNICIPIO_COBRANCA                                
                         end MUNICIPIO,                                           
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.UF_ENTREGA                                        
                           else                                                   
                            CLI.UF_COBRANCA                                       
                         end UF,                                                  
                         coalesce(CLI.E_MAIL_TRABALHO, CLI.E_MAIL_CASA) EMAIL,    
                         coalesce(CLI.FANTASIA, CLI.NOME) CONTATO,                
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.CEP_ENTREGA                                       
                           else                                                   
                            CLI.CEP_COBRANCA                                      
                         end CEP,
                           case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.LOGRADOURO_ENTREGA                                       
                           else                                                   
                            CLI.LOGRADOURO_COBRANCA                                      
                         end LOGRADOURO, 
                         case                                                     
                           when (coalesce(CLI.ENDERECO_MALA, 1) = 1) then         
                            CLI.COMPLEMENTO_ENTREGA                                       
                           else                                                   
                            CLI.COMPLEMENTO_COBRANCA                                      
                         end COMPLEMENTO,
                         (select CAT.DES_CATEGORIA                                
                            from PEC_CATEGORIA CAT                                
                           where PIE.EMPRESA = CAT.EMPRESA                        
                             and PIE.CATEGORIA = CAT.CATEGORIA) DES_CATEGORIA,    
                         PIE.DES_ITEM_ESTOQUE,                                    
                         FMC.DTA_ENTRADA_SAIDA,                                   
                         FMI.PER_DESCONTO,                                        
                         case FMI.VAL_CUSTO_MEDIO                                 
                           when 0 then                                            
                            0                                                     
                           else 
                            ROUND(
                            ((FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO) /        
                                   FMI.VAL_CUSTO_MEDIO * 100) -100 ,2)     
                         end MARGEM,                                              
                         (select MIN(FCP.DES_CONDICAO)                            
                            from FAT_OPERACAO_CONDICAO FOC,                       
                                 FAT_CONDICAO_PAGAMENTO FCP                       
                           where FOC.EMPRESA  = FCP.EMPRESA                       
                             and FOC.CONDICAO = FCP.CONDICAO                      
                             and FOC.EMPRESA  = FMC.EMPRESA                       
                             and FOC.REVENDA  = FMC.REVENDA                       
                             and FOC.OPERACAO = FMC.FATOPERACAO) CONDICAO,        
                         (select MIN(FCP.TIPO_PAGTO)                              
                            from FAT_OPERACAO_CONDICAO FOC,                       
                                 FAT_CONDICAO_PAGAMENTO FCP                       
                           where FOC.EMPRESA  = FCP.EMPRESA                       
                             and FOC.CONDICAO = FCP.CONDICAO                      
                             and FOC.EMPRESA  = FMC.EMPRESA                       
                             and FOC.REVENDA  = FMC.REVENDA                       
                             and FOC.OPERACAO = FMC.FATOPERACAO) TIPO_FAT,        
                         FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO VALOR_VENDA,  
                         FMI.QUANTIDADE,                                          
                         case                                                     
                           when PG.GRUPO_DA_MONTADORA = 'S' then                
                            case                                                  
                              when FORNEC.COD_FORNEC > 0 then                     
                               FORNEC.COD_FORNEC                                  
                              else                                                
                                {pFiltro.CodFornecedor}                              
                            end                                                   
                           else                                                   
                            coalesce(FORNEC.COD_FORNEC,{pFiltro.CodFornecedor}) 
                         end COD_FORNEC,
                         COALESCE(FCM.COD_MUNICIPIO,0) COD_MUNICIPIO,
                         RP.ID_CONCESSIONARIA_MUVSTOK IdConcessionaria, 
                         RP.ID_FILIAL_MUVSTOK FilialId,
                         FMI.VAL_CUSTO_MEDIO,
                         PG.DES_GRUPO DescricaoLinha,
                         FMC.TIPO_TRANSACAO TipoTransacao,
                         FMC.CONTADOR Contador,
                         NULL NfeDevolucaoNumeroNotaFiscal,
                         FCO.CODIGO_LIVROFISCAL CodFiscalOperacao
                    from FAT_MOVIMENTO_CAPA FMC_DEV                               
                    INNER JOIN GER_REVENDA GR ON GR.EMPRESA= FMC_DEV.EMPRESA AND GR.REVENDA = FMC_DEV.REVENDA
                   inner join (select FMC3.EMPRESA,                               
                                      FMC3.REVENDA,                               
                                      FMC3.NUMERO_NOTA_FISCAL,                    
                                      FMC3.SERIE_NOTA_FISCAL,                     
                                      FMC3.TIPO_TRANSACAO,                        
                                      FMC3.CONTADOR,                              
                                      FMC3.DTA_CANCELAMENTO_NOTA,                 
                                      FMC3.CLIENTE,                               
                                      FMC3.DTA_ENTRADA_SAIDA,                     
                                      FMC3.FATOPERACAO                            
                                 from FAT_MOVIMENTO_CAPA FMC3) FMC on (FMC_DEV.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO
                                                                       and FMC_DEV.EMPRESA = FMC.EMPRESA             
                                                                       and FMC_DEV.REVENDA = FMC.REVENDA)            
                         inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL,                              
                                            SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, ITEM_ESTOQUE          
                                       from FAT_MOVIMENTO_ITEM) FMI_DEV                                        
                                 on (FMI_DEV.EMPRESA            = FMC_DEV.EMPRESA                              
                                 and FMI_DEV.REVENDA            = FMC_DEV.REVENDA                              
                                 and FMI_DEV.NUMERO_NOTA_FISCAL = FMC_DEV.NUMERO_NOTA_FISCAL                   
                                 and FMI_DEV.SERIE_NOTA_FISCAL  = FMC_DEV.SERIE_NOTA_FISCAL                    
                                 and FMI_DEV.TIPO_TRANSACAO     = FMC_DEV.TIPO_TRANSACAO                       
                                 and FMI_DEV.CONTADOR           = FMC_DEV.CONTADOR)                            
                         inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,           
                                            TIPO_TRANSACAO, CONTADOR, ITEM_ESTOQUE, QUANTIDADE,                
                                            VAL_CUSTO_MEDIO, PER_DESCONTO, VAL_DESCONTO, VAL_TOTAL_REAL_ITEM, CODFISCAL_OPERACAO
                                       from FAT_MOVIMENTO_ITEM) FMI                                            
                                 on (FMI.EMPRESA            = FMC.EMPRESA                                      
                                 and FMI.REVENDA            = FMC.REVENDA                                      
                  	              and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL                           
                  	              and FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL                            
                  	              and FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO                               
                  	              and FMI.CONTADOR           = FMC.CONTADOR                                     
                  	              and FMI.ITEM_ESTOQUE       = FMI_DEV.ITEM_ESTOQUE)                            
                         inner join (select EMPRESA, ITEM_ESTOQUE, ITEM_ESTOQUE_PUB,                           
                                            DES_ITEM_ESTOQUE, CATEGORIA, GRUPO, MARCA                          
                                       from PEC_ITEM_ESTOQUE) PIE                                              
                                 on (PIE.EMPRESA = FMI.EMPRESA                                                 
                  	              and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)                                      
                         inner join (select MARCA, GRUPO, GRUPO_DA_MONTADORA,DES_GRUPO                                   
                                       from PEC_GRUPO) PG                                                      
                  	              on (PG.MARCA = GR.MARCA                                                      
                  	              and PG.GRUPO = PIE.GRUPO)                                                     
                         inner join (select CLIENTE, NOME, FANTASIA, FISJUR, CATEGORIA, DDD_TELEFONE,          
                                               TELEFONE, DDD_CELULAR, CELULAR, ENDERECO_MALA,                    
                                               UF_COBRANCA, MUNICIPIO_COBRANCA, CEP_COBRANCA, UF_ENTREGA,         
                  		                       MUNICIPIO_ENTREGA, CEP_ENTREGA, E_MAIL_CASA, E_MAIL_TRABALHO,
                                               LOGRADOURO_ENTREGA, LOGRADOURO_COBRANCA,
                                               COMPLEMENTO_ENTREGA, COMPLEMENTO_COBRANCA
                                       from FAT_CLIENTE) CLI                                                   
                  	              on (CLI.CLIENTE = FMC.CLIENTE)                                                
                         inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO                            
                                       from FAT_TIPO_TRANSACAO) TR                                             
                                 on (TR.TIPO_TRANSACAO = FMC_DEV.TIPO_TRANSACAO)                               
                   left outer join (select MAX(FPJ.CLIENTE) COD_FORNEC,                                    
                                           FMI.EMPRESA,                                                    
                                           FMI.ITEM_ESTOQUE                                                
                                      from FAT_MOVIMENTO_CAPA FMC                                          
                                     inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA       
                                                                      and  FMC.REVENDA = FMI.REVENDA       
                                                                      and  FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL  
                                                                      and  FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL    
                                                                      and  FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO          
                                                                      and  FMC.CONTADOR = FMI.CONTADOR)                     
                                     inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)         
                                     inner join FAT_CLIENTE FC on (FMC.CLIENTE = FC.CLIENTE)           
                                     inner join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)                                                                                               
                                     where FMC.OPERACAO =                                              
                                           (select MAX(FMC2.OPERACAO)                                  
                                              from FAT_MOVIMENTO_CAPA FMC2,                            
                                                   FAT_MOVIMENTO_ITEM FMI2,                            
                                                   FAT_TIPO_TRANSACAO FTT2                             
                                             where FMC2.EMPRESA            = FMI2.EMPRESA              
                                               and FMC2.REVENDA            = FMI2.REVENDA              
                                               and FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL   
                                               and FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL    
                                               and FMC2.TIPO_TRANSACAO     = FMI2.TIPO_TRANSACAO       
                                               and FMC2.CONTADOR           = FMI2.CONTADOR             
                                               and FMI2.TIPO_TRANSACAO     = FTT2.TIPO_TRANSACAO       
                                               and FMI2.EMPRESA            = FMI.EMPRESA               
                                               and FMI2.ITEM_ESTOQUE       = FMI.ITEM_ESTOQUE          
                                               and FMC2.STATUS = 'F'                                 
                                               and FTT2.TIPO = 'E'                                   
                                               and FTT2.SUBTIPO_TRANSACAO = 'N')                     
                                       and FMC.STATUS = 'F'                                          
                                       and FTT.TIPO = 'E'                                            
                                       and FTT.SUBTIPO_TRANSACAO = 'N'                               
                                     Group by FMI.EMPRESA,                                             
                                              FMI.ITEM_ESTOQUE) FORNEC on (FORNEC.EMPRESA      = PIE.EMPRESA         
                                                                      and  FORNEC.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)   
                   LEFT JOIN FAT_CLIENTE_MUNICIPIO FCM ON FCM.CLIENTE = CLI.CLIENTE
                   LEFT OUTER JOIN REN_PARAMETRO RP ON (RP.EMPRESA = FMC.EMPRESA AND  RP.REVENDA = FMC.REVENDA)
                   LEFT JOIN FAT_CODFISCAL_OPERACAO FCO ON FCO.EMPRESA = FMC.EMPRESA AND FCO.REVENDA = FMC.REVENDA AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO
                   where TR.TIPO = 'E'                    
                     and {sqlClauseEmpresaRevenda.Command}
                     and TR.SUBTIPO_TRANSACAO = 'D' 
                     and FMC_DEV.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(pFiltro.DataInicioCalculoDemanda, DbContext.IsOracle())}
                                                       and {CNPUtils.DataHoraPSql(pFiltro.DataFimCalculoDemanda.UltimaHora(), DbContext.IsOracle())}";

            // The return branch's WHERE ends in a plain date range with no OR, so this AND simply
            // narrows it. PG is reached through the sale's line for the returned item, which has
            // the same ITEM_ESTOQUE. Rows that pass keep this branch's status rule. A cancelled
            // return shows 'N' with the sale's cancellation date, and any other return shows 'D'
            // with its own date. NfeDevolucaoNumeroNotaFiscal is NULL.
            if (!string.IsNullOrWhiteSpace(pFiltro.GrupoPecasSelecionados))
            {
                // This uses the same check and the same text as the sale branch. The list was
                // already validated at that first call, so a bad list has thrown before this
                // point.
                sqlNotas += $@" and PG.GRUPO in ({ValidaListaGruposSql(pFiltro.GrupoPecasSelecionados)})";
            }

            // Only the EMPRESA/REVENDA Parameter object travels with the text, because dates,
            // CodFornecedor and groups are already written into it. Command sits in both branches,
            // so this one object has to serve it in both places.
            return (sql: sqlNotas, parameter: sqlClauseEmpresaRevenda.Parameter);
        }

        /// <summary>
        /// Screens a group list before it is pasted verbatim into an IN (...) list. It neither
        /// quotes, splits nor changes the list. It is static and holds no state. MontaSqlCargaNotas
        /// calls it only for a list that is not null or blank, so those cases do not arise from
        /// there.
        /// </summary>
        private static string ValidaListaGruposSql(string pLista)
        {
            // The pattern allows only word characters (letters, digits and underscore, with
            // non-ASCII letters included in .NET), whitespace, commas and single quotes. The ^ and
            // $ make it apply to the whole string. "'01','02'" and "1, 2" pass, while "01;02",
            // "1-2" and "(1)" fail. Because * also matches nothing, an empty string passes. A null
            // input makes Regex.IsMatch throw ArgumentNullException instead.
            if (!Regex.IsMatch(pLista, @"^[\w\s,']*$"))
            {
                // The exception propagates out of MontaSqlCargaNotas as well, so no SQL text is
                // produced for an invalid list. The parameter name it reports is "pLista".
                throw new ArgumentException("Lista de grupos de peças inválida.", nameof(pLista));
            }

            // The input comes back unchanged, spaces and quotes included, and the caller places it
            // between the IN parentheses as it is.
            return pLista;
        }
    }
}
