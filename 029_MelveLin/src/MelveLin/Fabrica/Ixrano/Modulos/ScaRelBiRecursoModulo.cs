/*
 * Builds and runs a per-mechanic, per-day resource report and a holiday list from the workshop
 * tables, choosing SQL Server or Oracle date syntax at run time. ObterDadosRelBiRecurso assembles
 * one SQL string in stages. It starts with an outer select over a derived table, then adds an
 * engine-specific block of correlated hour sums. A shared block follows with team, brand and
 * schedule columns and the joins. After that come an engine-specific brand subquery and, last, the
 * filters. ObterFeriados applies the same company, dealer and date bounds to the calendar table.
 * Both methods pass the request object to DbContext.ObterLista as the source of the named
 * parameters.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Holds no state of its own. Each method reads DbContext from BaseModulo and passes its
    /// optional transaction straight through to the query.
    /// </summary>
    public class ScaRelBiRecursoModulo : BaseModulo
    {
        /// <summary>
        /// Returns one row per distinct combination of day, mechanic, dealer and the shared
        /// columns, ordered by day and then mechanic. Rows start from OFI_CDT entries in the range.
        /// The inner select is distinct because every entry of the same mechanic on the same day
        /// gets identical correlated sums. For example, five entries on one day collapse into one
        /// row unless a joined column such as Marca differs between them.
        /// </summary>
        public List<ScaRelBiRecursoResult> ObterDadosRelBiRecurso(ScaRelBiRecursoRequest filtro, IDbTransaction transaction = null)
        {
            // Both the date-conversion SQL below and the literals produced by DataHoraPSql depend
            // on this flag. Any engine that is not SQL Server gets the Oracle text.
            var typeBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // These bounds are used only inside the interpolated BETWEEN at the end, as literals
            // in the SQL text rather than as bound parameters.
            var dtaInicio = filtro.DtaInicio;
            var dtaFim = filtro.DtaFim;

            // This is the outer select over the derived table t. It must list only aliases that
            // the inner select produces. Eficiencia is derived here as sold over applied hours
            // times 100, so 6 sold and 8 applied hours give 75. When HorasAplicadas is zero or
            // null, Eficiencia is null.
            String query = @"select
							DealerId,                               
							DateBase,                               
    						Mecanico,                               
    						HorasVendidas,                          
    						HorasAplicadas,                         
    						HorasInternas,                          
    						HorasExtras,                            
    						HorasOciosas,                           
    		
    						IndispTreinamento,                       
    						IndispIxranoAssistance,                 
    						IndispCompensacaoDeHoras,               
							IndispServicosExternos,                     		
							IndispFerias,                            
							IndispAfastamento,                      
							IndispDeslocamento,                     
							IndispOutros,                           

							((HorasVendidas/NULLIF(HorasAplicadas, 0)) * 100) Eficiencia,             
              
							Marca,                                 
            
							CodigoEquipe,                          
            
							DescricaoEquipe,

							InicioTurno01,
							FinalTurno01, 
							InicioTurno02, 
							FinalTurno02,
							InicioIntervalo01,
							FinalIntervalo01, 
							InicioIntervalo02,
							FinalIntervalo02,

							InicioTurno01Sabado,
							FinalTurno01Sabado, 
							InicioIntervalo01Sabado,
							FinalIntervalo01Sabado, 


                            DtaInativacao


         
				FROM  ";

            // The two branches must produce the same columns, with the same aliases, in the same
            // order. Both end with a trailing comma because the shared column list appended next
            // continues the same select.
            if (typeBanco == "SQLSERVER")
            {
                // Every correlated sum matches the outer entry on company, dealer and mechanic,
                // and compares days with convert(date, ..., 103), so the time is dropped and all
                // of a day's entries add up together. HorasAplicadas counts only entries with
                // SITUACAO 'F' whose service type is outside the four excluded codes. The Indisp
                // sums compare TIPO_SERVICO with the per-dealer codes held in OFI_PARAMETRO_CDT
                // (opc). A SUM with no matching entries gives null, not zero.
                query += @" (select distinct(CONVERT(DATE, oc.DTA_INICIO)) DateBase,    


				        	mec.SIGLA_MEC Mecanico,
	        
							spr.NUMERO_DN DealerId,
			
			
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO not in ('O1','O4A','O4B','LANCHE')
								and sscdt.SITUACAO = 'F'
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) HorasAplicadas,
				
							(select 
								sum(oso.QUANTIDADE)
							from
								OFI_SERVICO_OS oso 
							where
								oso.EMPRESA = oc.EMPRESA
								and oso.REVENDA = oc.REVENDA
								and oso.MECANICO = oc.MECANICO 
								and convert(date, oso.DTA_INICIO_SERVICO, 103) = convert(date, oc.DTA_INICIO, 103)) HorasVendidas,
				
           
							(select  
    							sum(sscdt2.HORA_REAL)     

							from
								OFI_CDT sscdt2
				
							where
								sscdt2.EMPRESA = oc.EMPRESA
								and sscdt2.REVENDA = oc.REVENDA
								and sscdt2.MECANICO = oc.MECANICO
								and exists (select 1 from OFI_ORDEM_SERVICO oos2
									inner join OFI_SOLICITACAO sol2
										on (sol2.EMPRESA = oos2.EMPRESA
											and sol2.REVENDA = oos2.REVENDA
											and sol2.CONTATO = oos2.CONTATO
											and sol2.SITUACAO <> 8)
									where oos2.EMPRESA = sscdt2.EMPRESA
										and oos2.REVENDA = sscdt2.REVENDA
										and oos2.NRO_OS = sscdt2.NRO_OS
										and sol2.TIPO_SERVICO_OS = 'I')
								and convert(date, sscdt2.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103) ) HorasInternas,
				
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_HORA = 'E'
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) HorasExtras,
				
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = 'TP'
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) HorasOciosas,
				

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_TREINAMENTO
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispTreinamento,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_SCA_ASSISTANCE
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispIxranoAssistance,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_COMP_HORAS
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispCompensacaoDeHoras,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_EXTERNOS
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispServicosExternos,

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_FERIAS
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispFerias,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_AFASTADO
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispAfastamento,
				

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_DESLOCAMENTO
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispDeslocamento,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_OUTROS
								and convert(date, sscdt.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103)) IndispOutros, ";
            }
            else
            {
                // Mirrors the SQL Server block column for column. Only the day comparison differs:
                // it applies to_date with the 'DD-MM-YY' mask on both sides. A change to any sum
                // here must be repeated in the other branch, or the two engines will return
                // different figures.
                query += @" (select distinct (to_date(oc.DTA_INICIO, 'DD-MM-YY')) DateBase ,


				        	mec.SIGLA_MEC Mecanico,
	        
							spr.NUMERO_DN DealerId,
			
			
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO not in ('O1','O4A','O4B','LANCHE')
								and sscdt.SITUACAO = 'F'
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) HorasAplicadas,
				
							(select 
								sum(oso.QUANTIDADE)
							from
								OFI_SERVICO_OS oso 
							where
								oso.EMPRESA = oc.EMPRESA
								and oso.REVENDA = oc.REVENDA
								and oso.MECANICO = oc.MECANICO 
								and to_date(oso.DTA_INICIO_SERVICO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) HorasVendidas,
				
           
							(select  
    							sum(sscdt2.HORA_REAL)     

							from
								OFI_CDT sscdt2
				
							where
								sscdt2.EMPRESA = oc.EMPRESA
								and sscdt2.REVENDA = oc.REVENDA
								and sscdt2.MECANICO = oc.MECANICO
								and exists (select 1 from OFI_ORDEM_SERVICO oos2
									inner join OFI_SOLICITACAO sol2
										on (sol2.EMPRESA = oos2.EMPRESA
											and sol2.REVENDA = oos2.REVENDA
											and sol2.CONTATO = oos2.CONTATO
											and sol2.SITUACAO <> 8)
									where oos2.EMPRESA = sscdt2.EMPRESA
										and oos2.REVENDA = sscdt2.REVENDA
										and oos2.NRO_OS = sscdt2.NRO_OS
										and sol2.TIPO_SERVICO_OS = 'I')
								and to_date(sscdt2.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) HorasInternas,
				
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_HORA = 'E'
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) HorasExtras,
				
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = 'TP'
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) HorasOciosas,
				

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_TREINAMENTO
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispTreinamento,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_SCA_ASSISTANCE
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispIxranoAssistance,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_COMP_HORAS
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispCompensacaoDeHoras,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_EXTERNOS
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispServicosExternos,

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_FERIAS
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispFerias,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_AFASTADO
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispAfastamento,
				

							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_DESLOCAMENTO
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispDeslocamento,
				
							(select 
								sum(sscdt.HORA_REAL)
							from
								OFI_CDT sscdt
							where
								sscdt.EMPRESA = oc.EMPRESA
								and sscdt.REVENDA = oc.REVENDA
								and sscdt.MECANICO = oc.MECANICO 
								and sscdt.TIPO_SERVICO = opc.TIPO_SERVICO_OUTROS
								and to_date(sscdt.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY')) IndispOutros, ";
            }

            // Marca comes from the LMEC derived table appended after this block, so that join must
            // stay. Mecanico_codigo is produced here, but the outer select does not list it.
            // OFI_HORARIO_MECANICO is joined twice, once through the mechanic's HORARIO_OFICINA
            // and once through HORARIO_OFICINA_SAB. The inner joins to SCA_PARAMETRO and
            // OFI_PARAMETRO_CDT drop every entry whose company and dealer lack a row there.
            // DtaInativacao stays null unless the mechanic has STATUS 2 and its user has ATIVO
            // 'N'.
            query += @"	LMEC.NOME_MARCA Marca,		
				
								mec.EQUIPE CodigoEquipe,
             
								oem.NOME_EQUIPE DescricaoEquipe,


     		 
								oc.MECANICO Mecanico_codigo,

								ohm.INICIO_TURNO1 InicioTurno01,
								ohm.FINAL_TURNO1  FinalTurno01, 
								ohm.INICIO_TURNO2 InicioTurno02, 
								ohm.FINAL_TURNO2  FinalTurno02,
								ohm.INICIO_INTERVALO1 InicioIntervalo01,
								ohm.FINAL_INTERVALO1  FinalIntervalo01, 
								ohm.INICIO_INTERVALO2 InicioIntervalo02,
								ohm.FINAL_INTERVALO2  FinalIntervalo02, 

								ohms.INICIO_TURNO1 InicioTurno01Sabado,
								ohms.FINAL_TURNO1  FinalTurno01Sabado, 
								ohms.INICIO_INTERVALO1 InicioIntervalo01Sabado,
								ohms.FINAL_INTERVALO1  FinalIntervalo01Sabado, 


								(SELECT GU.DTA_INATIVACAO
								FROM OFI_MECANICO OM 
								INNER JOIN GER_USUARIO GU ON GU.USUARIO = OM.USUARIO 
								WHERE OM.EMPRESA = oc.EMPRESA
									AND OM.REVENDA = oc.REVENDA 
									AND OM.MECANICO = oc.MECANICO 
									AND OM.STATUS = 2  
									AND GU.ATIVO = 'N') DtaInativacao


             

				from OFI_CDT oc 
			
		
							INNER JOIN SCA_PARAMETRO spr  
								ON (spr.EMPRESA = oc.EMPRESA
			    					and spr.REVENDA = oc.REVENDA)
	
							left join OFI_ORDEM_SERVICO oos 
								on (oos.EMPRESA = oc.EMPRESA
									and oos.REVENDA = oc.REVENDA
									and oos.NRO_OS = oc.NRO_OS)
				    
							left join OFI_SOLICITACAO sol                               
								ON	(sol.EMPRESA = oc.EMPRESA
			     			    	and sol.REVENDA = oc.REVENDA
									and sol.CONTATO = oos.CONTATO
   									and sol.SITUACAO <> 8)				    
    	 
							left join OFI_MECANICO mec
								on (mec.EMPRESA = oc.EMPRESA
								   and mec.REVENDA = oc.REVENDA
								   and mec.MECANICO = oc.MECANICO)			    	 

							left join OFI_EQUIPE_MECANICO oem 
								on (oem.EMPRESA = mec.EMPRESA
								   and oem.REVENDA = mec.REVENDA
								   and oem.EQUIPE = mec.EQUIPE)			    	 
	
 						    left join OFI_HORARIO_MECANICO ohm
							 on (ohm.EMPRESA     = oc.EMPRESA
								   and ohm.REVENDA  = oc.REVENDA
								   and ohm.HORARIO_OFICINA = mec.HORARIO_OFICINA)

						   left join OFI_HORARIO_MECANICO ohms
								on (ohms.EMPRESA  = oc.EMPRESA
								   and ohms.REVENDA  = oc.REVENDA
								   and ohms.HORARIO_OFICINA = mec.HORARIO_OFICINA_SAB)

							inner join OFI_PARAMETRO_CDT opc 
								on (opc.EMPRESA = oc.EMPRESA 
									and opc.REVENDA  = oc.REVENDA) ";

            // The shared block leaves the FROM clause open, so LMEC is appended after the
            // OFI_PARAMETRO_CDT join and before the WHERE.
            if (typeBanco == "SQLSERVER")
            {
                // LMEC traces each entry through its service order, attendance, chassis record,
                // model and family to GER_MARCA to find the vehicle brand. It is grouped by exact
                // entry timestamp and brand name but joined by day. So a mechanic who worked on
                // two brands on one day matches two LMEC rows, and the distinct keeps two report
                // rows that differ only in Marca. Entries with no traceable vehicle form no group,
                // which leaves Marca null through the left join.
                query += @"	LEFT  join ( select  MAX(vf.MARCA) MARCA,
											sscdt.EMPRESA,
											sscdt.REVENDA,
											sscdt.DTA_INICIO,  
											sscdt.MECANICO,
										    gm.NOME_MARCA 
										FROM OFI_CDT sscdt 
											LEFT JOIN OFI_ORDEM_SERVICO oos 
												on (oos.EMPRESA = sscdt.EMPRESA
													and oos.REVENDA = sscdt.REVENDA
													and oos.NRO_OS = sscdt.NRO_OS)
		              
											INNER JOIN OFI_ATENDIMENTO oa            
													ON (oa.EMPRESA = oos.EMPRESA and oa.REVENDA = oos.REVENDA  and oa.contato = oos.CONTATO)
				               
											INNER JOIN OFI_FICHA_SEGUIMENTO ofs 
													on (ofs.CHASSI = oa.CHASSI)
						         
											INNER  JOIN VEI_MODELO vm 
													on (vm.EMPRESA = ofs.EMPRESA
													and vm.MODELO = ofs.MODELO)	
				    
											INNER  JOIN VEI_FAMILIA vf  
													on (vf.EMPRESA = vm.EMPRESA
													and vf.FAMILIA = vm.FAMILIA)	

										    INNER JOIN GER_MARCA gm
				  	               			   ON  (gm.MARCA = vf.MARCA)

											group by  sscdt.EMPRESA,
														sscdt.REVENDA,
														sscdt.DTA_INICIO,
														sscdt.MECANICO,
														gm.NOME_MARCA
														) LMEC
		                                    
									ON  LMEC.EMPRESA = oc.EMPRESA 
											AND LMEC.REVENDA = oc.REVENDA 
											AND LMEC.MECANICO = oc.MECANICO  
             								AND convert(date, LMEC.DTA_INICIO, 103) = convert(date, oc.DTA_INICIO, 103) ";
            }
            else
            {
                // Same subquery as the SQL Server branch; only the join's day comparison uses
                // to_date with the 'DD-MM-YY' mask.
                query += @"	LEFT  join ( select  MAX(vf.MARCA) MARCA,
											sscdt.EMPRESA,
											sscdt.REVENDA,
											sscdt.DTA_INICIO,  
											sscdt.MECANICO,
										    gm.NOME_MARCA 
										FROM OFI_CDT sscdt 
											LEFT JOIN OFI_ORDEM_SERVICO oos 
												on (oos.EMPRESA = sscdt.EMPRESA
													and oos.REVENDA = sscdt.REVENDA
													and oos.NRO_OS = sscdt.NRO_OS)
		              
											INNER JOIN OFI_ATENDIMENTO oa            
													ON (oa.EMPRESA = oos.EMPRESA and oa.REVENDA = oos.REVENDA  and oa.contato = oos.CONTATO)
				               
											INNER JOIN OFI_FICHA_SEGUIMENTO ofs 
													on (ofs.CHASSI = oa.CHASSI)
						         
											INNER  JOIN VEI_MODELO vm 
													on (vm.EMPRESA = ofs.EMPRESA
													and vm.MODELO = ofs.MODELO)	
				    
											INNER  JOIN VEI_FAMILIA vf  
													on (vf.EMPRESA = vm.EMPRESA
													and vf.FAMILIA = vm.FAMILIA)	
		                              
											    INNER JOIN GER_MARCA gm
				  	               			   ON  (gm.MARCA = vf.MARCA)

											group by  sscdt.EMPRESA,
														sscdt.REVENDA,
														sscdt.DTA_INICIO,
														sscdt.MECANICO,
														gm.NOME_MARCA
														) LMEC
		                                    
									ON  LMEC.EMPRESA = oc.EMPRESA 
											AND LMEC.REVENDA = oc.REVENDA 
											AND LMEC.MECANICO = oc.MECANICO  
             								and to_date(LMEC.DTA_INICIO, 'DD-MM-YY') = to_date(oc.DTA_INICIO, 'DD-MM-YY') ";
            }

            // Company and dealer are bound from the request. This WHERE belongs to the inner
            // select, so it and every clause appended after it filter entries before the distinct
            // is applied.
            query += @"   where
                         oc.EMPRESA = :Empresa
			        	 and oc.REVENDA = :Revenda ";
            // The mechanic filter is added only when the list exists, is non-empty and its first
            // element is non-empty. A null list, an empty list or one whose first item is empty
            // therefore returns every mechanic of the dealer.
            if (filtro.Mecanico != null && filtro.Mecanico.Any() && !string.IsNullOrEmpty(filtro.Mecanico[0]))
            {
                // The request's Mecanico list supplies this parameter, restricting entries to the
                // listed mechanic codes.
                query += " and oc.MECANICO IN :Mecanico ";
            }

            // The range runs from PrimeiroDia() of the start date to UltimoDia() of the end date,
            // written as engine-specific literals by DataHoraPSql. The two closing parentheses end
            // the BETWEEN group and the derived table. The derived table is then named t for the
            // outer select and ordered by DateBase and Mecanico. If the start falls after the end,
            // BETWEEN matches nothing and the list is empty.
            query += $@"     and ( OC.DTA_INICIO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), typeBanco)}  
                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), typeBanco)} )) t order by DateBase, Mecanico ";

            // The request object is the parameter source for :Empresa, :Revenda and, when present,
            // :Mecanico. The optional transaction lets the query run inside a caller's open
            // transaction.
            return DbContext.ObterLista<ScaRelBiRecursoResult>(query, filtro, transaction);
        }

        /// <summary>
        /// Lists calendar dates of type 'F' for the request's company and dealer, in date order. It
        /// uses the same range bounds as ObterDadosRelBiRecurso, so both results cover the same
        /// days.
        /// </summary>
        public List<ScaFeriadosRecursoResult> ObterFeriados(ScaRelBiRecursoRequest filtro, IDbTransaction transaction = null)
        {
            // Selects the engine so that DataHoraPSql writes the range literals in the matching
            // syntax, exactly as in the report query.
            var typeBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var dtaInicio = filtro.DtaInicio;
            var dtaFim = filtro.DtaFim;

            // Only TIPO_DA_DATA 'F' rows are selected, so TipoDaData holds the same value in every
            // row returned.
            String query = @" select
							 gc.DTA_CALENDARIO DtaCalendario, 
							 gc.TIPO_DA_DATA TipoDaData 

							 from GER_CALENDARIO gc

							where
								gc.EMPRESA = :Empresa
								and gc.REVENDA = :Revenda
								and gc.TIPO_DA_DATA = 'F' ";

            // Built the same way as the report's range, from PrimeiroDia of the start and
            // UltimoDia of the end formatted by DataHoraPSql. If the start falls after the end,
            // the list comes back empty.
            query += $@"     and ( gc.DTA_CALENDARIO BETWEEN  {CNPUtils.DataHoraPSql(dtaInicio.PrimeiroDia(), typeBanco)}  
                              and {CNPUtils.DataHoraPSql(dtaFim.UltimoDia(), typeBanco)} ) order by gc.DTA_CALENDARIO ";

            // The same request object supplies :Empresa and :Revenda, and the optional transaction
            // is passed through unchanged.
            return DbContext.ObterLista<ScaFeriadosRecursoResult>(query, filtro, transaction);
        }

    }
}
