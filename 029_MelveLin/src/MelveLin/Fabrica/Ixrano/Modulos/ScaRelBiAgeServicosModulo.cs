/*
 * Builds and runs one reporting query that returns a row for each part line and each labor line of
 * service orders in situation 0 or 9 for one company and dealership, emitted or closed inside the
 * filter's date range. The SQL text is assembled piece by piece. Fragments that depend on the SQL
 * dialect are chosen with DbContext.IsSqlServer() and DbContext.IsOracle(), and both branches give
 * the same column aliases so the shared text around them stays valid. An inner UNION of a parts
 * branch and a labor branch is wrapped as derived table t, and the outer select turns its raw
 * columns into labels, yes/no flags and time gaps. The filter supplies the date bounds, which are
 * embedded as literals, and is passed with the text to DbContext.ObterLista, which maps the rows
 * to ScaRelBiAgeServicosResult.
 */
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos;


/// <summary>
/// Query module built on BaseModulo, whose DbContext supplies both the dialect checks and the list
/// execution used below.
/// </summary>
public class ScaRelBiAgeServicosModulo : BaseModulo
{
    /// <summary>
    /// Builds the report SQL for filtro and runs it, returning the mapped rows ordered by NroOs;
    /// when transaction is given the query runs inside it, otherwise the call passes null through
    /// to ObterLista.
    /// </summary>
    public List<ScaRelBiAgeServicosResult> ObterDadosRelBiAgeServicos(ScaRelBiRequest filtro, IDbTransaction? transaction = null)
    {
        // This dialect tag goes to CNPUtils.DataHoraPSql, so the date literals in both WHERE
        // clauses are written in the same dialect as the rest of the text.
        var sqlTipo = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
        // The start and end dates are read once and reused for all four date literals, so both
        // UNION branches filter on exactly the same range.
        var dataInicio = filtro.DtaInicio;
        var dataFim = filtro.DtaFim;

        // The outer select reads only aliases from derived table t, so each name here must match
        // an alias that both UNION branches produce. TipoDoCliente is 'Local' when a vehicle
        // invoice exists and its company and dealership match the order's, 'Local-Grupo' when only
        // the company matches, and 'Passagem' in every other case, including no invoice. StatusOS
        // and StatusOSZ apply the same 0/9 test but label 9 differently, and other situations
        // become an empty string. NaoAutorizouServico is 1 when an order number exists and both
        // billing values are null or zero. Coalesce matters here because each branch fills one of
        // them with null.
        var sql = $@"select
							DealerId,
							DateBase,
							DtaAgendamento,                                           
							Horario,    
							DataCriacaoAgendamento,                                   
							DifDias,                      
							DtaChegadaMotorista,                                      
							HoraChegadaMotorista,    
							HoraAberturaOS,          
							Box,                                                     
							Mecanico,                                                
							Consultor,                                               
							Placa,                                                   
							Chassi,                                                  
							Modelo,                                                  
							Cliente,             
            				case
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda = Revenda) then 'Local'
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda <> Revenda) then 'Local-Grupo'
								else 'Passagem'
							end TipoDoCliente,   
							Servico,             
							Duracao,                              
							InicioServico,                       
							TerminoServico,                      
							Orcamento,                           
							NroOS,                               
							case
								when SituacaoOS = 0 then 'Aberta'
								when SituacaoOS = 9 then 'Fechada'
								else ''
							end	StatusOS,		
							TipoOS,             
							case
								when SituacaoOS = 0 then 'Aberta'
								when SituacaoOS = 9 then 'Fechada e Faturada'
								else ''
							end	StatusOSZ, 		
							DtaEmissao,     
							DtaEncerramento,
							Km,             
							AVDD,           
							NomeMotorista,  
							FaturamentoPeca,
							FaturamentoMO,  
							MotivoCancelamento,                 
							NaoCompareceu,                      
							case 
								when (NroOS is not null) and (coalesce(FaturamentoPeca, 0) = 0) and (coalesce(FaturamentoMO, 0) = 0) then 1
								else 0
							end NaoAutorizouServico,   		                
							case 
								when (NaoCompareceu = 0) and (DtaEmissao < DtaAgendamento) and (HoraAberturaOS < Horario) then 1  
								else 0
							end ChegouAntesHorario,                         
							CASE 
            					when (MinutosEmissaoAgendamento >= 0) and (MinutosEmissaoAgendamento <= 30) then 1
            					else 0
							END AtrasoAteTrintaMinutos,                     
							CASE 
            					when (MinutosEmissaoAgendamento > 30) then 1
            					else 0
							END AtrasoMaisTrintaMinutos,                    
							DifHorasAberturaOSEAgendado, 
							case
								when (DifHorasAberturaOSEAgendado > 0) then (DifHorasAberturaOSEAgendado * 60)
								else 0
							end AtrasoMedioAgendamento, ";

        // Appends two columns that compare order opening with the scheduled time. On SQL Server,
        // AberturaOSInicioServico is the hour count times 60. For example, opened at 08:00 and
        // scheduled at 10:30 gives 2 × 60 = 120. ServicoAtrasoMaisTrintaMinutos is 1 when opening
        // came 30 or more minutes before the scheduled time. For example, opened at 09:20 and
        // scheduled at 10:00 gives 40 minutes, so the flag is 1.
        if (DbContext.IsSqlServer())
            sql += $@"  (datediff(hour, HoraAberturaOS, Horario) * 60) AberturaOSInicioServico, 
							case
								when (datediff(minute, HoraAberturaOS, Horario) >= 30) then 1
								else 0
							end ServicoAtrasoMaisTrintaMinutos,";

        else if (DbContext.IsOracle())
            sql += $@"	(trunc(round((Horario - HoraAberturaOS) * 1440) / 60) * 60) AberturaOSInicioServico, 
							case
								when (round((Horario - HoraAberturaOS) * 1440) >= 30) then 1
								else 0
							end ServicoAtrasoMaisTrintaMinutos,";

        // SituacaoCredito turns 'S' into 'Liberado'. Any other value, including the null a missing
        // SCA_RESERVA_CREDITO row leaves, becomes 'Não Liberado'. Planejamento is a blank space
        // when the order has no emission date. Orcado is 1 whenever the LORCA join found a budget
        // number.
        sql += $@"		Reclamacoes,  
							case
								when SituacaoCredito = 'S' then 'Liberado'
								else 'Não Liberado'
							end SituacaoCredito,
						    ReservaPecas, 
							case
								when DtaEmissao is null then ' '
								else 'Já Disponível'
							end Planejamento,
						    ContatoOA,                                                                  
                            Produto,
							Locacao,
							EP,     
							NivelMinimo,                    
							NivelMaximo,                    
							EstoqueDisponivel,              
							CASE 
								when Orcamento is NULL  then 0
								else 1
							END Orcado,   
							Reservado,    
							Solicitado,   
                            Quantidade_Item, 
						    Marca,           
							Agrupamento,     
                            DescricaoItem,
			                Linha, ";

        // DifCriacaoAgendInicioServico is the time in hours from the scheduled date to the service
        // start. In the parts branch InicioServico is null, so this column comes out null for
        // those rows in either dialect. On Oracle the date difference is in days, so times 1440
        // gives minutes, and dividing by 60 then truncating gives whole hours: 150 minutes gives
        // 2.
        if (DbContext.IsSqlServer())
            sql += @"  datediff(hour, DtaAgendamento, InicioServico) DifCriacaoAgendInicioServico, ";

        else if (DbContext.IsOracle())
            sql += @" trunc(round((InicioServico - DtaAgendamento) * 1440) / 60) DifCriacaoAgendInicioServico, ";

        // Starts derived table t and its first branch, which yields one row per part line
        // (OFI_PECA_OS) of each request. DateBase takes the emission date for open orders (0) and
        // the closing date otherwise. DtaAgendamento and Horario both read oa.DTA_AGENDAMENTO, and
        // the two arrival columns both read DTA_ENTRADA_VEICULO, so the outer select can treat
        // each pair as date and time.
        sql += @"    UsuarioCriacaoAgendamento   	
						FROM           
						(select distinct
								spr.NUMERO_DN DealerId,                   
								case 
									when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
									else oos.DTA_ENCERRAMENTO
								end DateBase,                             
								oos.CONTATO Contato,
								oa.CHASSI Chassi,
								sol.DES_SOLICITACAO Reclamacoes,                                              			
								src.SITUACAO SituacaoCredito,
								sol.NRO_SOLICITACAO NroSolicitacao,
                                oa.DTA_AGENDAMENTO DtaAgendamento,		
								oa.DTA_AGENDAMENTO Horario, 
				                oa.DTA_ENTRADA_VEICULO DtaChegadaMotorista,
                  				oa.DTA_ENTRADA_VEICULO HoraChegadaMotorista,    
					      		oos.DTA_EMISSAO HoraAberturaOS, ";

        // Mecanico and Mec come from the LMEC subquery, which keeps the highest mechanic code and
        // initials per company, dealership and contact. Each order therefore gets at most one
        // mechanic. Servico, Duracao, InicioServico and TerminoServico are labor data, so this
        // parts branch fills them with null to keep column positions aligned for the UNION.
        sql += $@"			cc.DTA_CONTATO DataCriacaoAgendamento,  
	   							oos.BOX Box,
								SIGLA Mecanico,
	         					MEC Mec,
								fv.SIGLA_CONSULTOR Consultor,
								oa.PLACA Placa,
								vm.DES_MODELO Modelo,       
								fc.NOME Cliente,            
								oos.NRO_OS NroOS,            
 							    notaveiculo.VEICULO TipoDoCliente,   
								EmpresaFMV EmpresaVenda,
								RevendaFMV RevendaVenda,	        
								null Servico,    
								null Duracao,    
                                null InicioServico,
                                null TerminoServico,	
							    LORCA.Orcamento Orcamento,      
								oos.EMPRESA Empresa,
								oos.REVENDA Revenda,
								oos.SITUACAO_OS SituacaoOS,
								sctos.COD_TIPO_ORDEM_SERVICO TipoOS, 
                                oos.DTA_EMISSAO DtaEmissao,	
				                oos.DTA_ENCERRAMENTO DtaEncerramento, ";

        // FaturamentoPeca is the invoiced item total minus its discount, treating a missing
        // discount as 0. A total of 500 with a discount of 50 gives 450, and a part with no
        // matching invoice item gives 0. FaturamentoMO is null here and is filled by the labor
        // branch. NaoCompareceu is 1 only when the order number is null.
        sql += $@"          oa.KILOMETRAGEM Km,                            
								'Agendamento Via Digital Delaer' AVDD,          
								fcm.NOME NomeMotorista,               
								coalesce(notaitem.VAL_TOTAL_REAL_ITEM - coalesce(notaitem.VAL_DESCONTO, 0), 0) FaturamentoPeca,    
                                null FaturamentoMO,
								gm.DES_MOTIVO MotivoCancelamento,                   
								case 
									when oos.NRO_OS is null then 1
									else 0
								end NaoCompareceu,                      
								LORCA.Aprovado OrcaAprovado, ";

        // Gap columns computed inside t so the outer select can test them by alias.
        // MinutosEmissaoAgendamento is the scheduled time minus emission: emitted at 09:45 and
        // scheduled at 10:00 gives 15, which the outer select counts as AtrasoAteTrintaMinutos. A
        // value of 45 counts as AtrasoMaisTrintaMinutos, and a negative value sets neither flag.
        // DifDias counts days from contact to scheduling: 10:00 on the 1st to 10:00 on the 4th
        // gives 3. DifHorasAberturaOSEAgendado feeds AtrasoMedioAgendamento, so 3 hours gives 180
        // there.
        if (DbContext.IsSqlServer())
            sql += $@"   DATEDIFF(day,  cc.DTA_CONTATO  ,  oa.DTA_AGENDAMENTO )   DifDias, 
							datediff(hour, oos.DTA_EMISSAO, oa.DTA_AGENDAMENTO) DifHorasAberturaOSEAgendado,    
							datediff(minute, oos.DTA_EMISSAO, oa.DTA_AGENDAMENTO) MinutosEmissaoAgendamento,	";

        else if (DbContext.IsOracle())
            sql += $@"	extract(day from NUMTODSINTERVAL(oa.DTA_AGENDAMENTO - cc.DTA_CONTATO, 'DAY')) DifDias,
				            trunc(round((oa.DTA_AGENDAMENTO - oos.DTA_EMISSAO) * 1440) / 60) DifHorasAberturaOSEAgendado, 
                            round((oa.DTA_AGENDAMENTO - oos.DTA_EMISSAO) * 1440) MinutosEmissaoAgendamento, ";

        // ReservaPecas is the dealership's budgeted quantity for the item. The four correlated
        // subqueries total the whole order, not the current line. Parts use quantity × (unit value
        // − discount), split by category identification 'P' versus 'C'/'L'. Services use quantity
        // × (service value − discount), split by TIPO_REQUISICAO 2 versus 1. For example, 2 × (100
        // − 10) = 180. Coalesce makes an order with no matching lines total 0 instead of null.
        sql += $@"		oa.CONTATO ContatoOA,           
							pie.ITEM_ESTOQUE_PUB Produto,
							pie.DES_ITEM_ESTOQUE DescricaoItem,
							pie.CATEGORIA Linha,
							pir.QTD_ORCADA ReservaPecas,    	   
							(select distinct
								coalesce(sum(ssopo.QUANTIDADE * (ssopo.VAL_UNITARIO - ssopo.VAL_DESCONTO)), 0) TotalMercadorias
							from
								OFI_PECA_OS ssopo
							inner join PEC_ITEM_ESTOQUE sspie on
							        (sspie.EMPRESA = ssopo.EMPRESA
							            and sspie.ITEM_ESTOQUE = ssopo.ITEM_ESTOQUE)
							inner join PEC_CATEGORIA sspct on
								(sspct.EMPRESA = sspie.EMPRESA
								and sspct.CATEGORIA = sspie.CATEGORIA)
							WHERE
								ssopo.EMPRESA = :Empresa
								and ssopo.REVENDA = :Revenda
								and sspct.IDENTIFICACAO = 'P'
								and ssopo.NRO_OS = oos.NRO_OS) TotalMercadorias,				
							(select
								coalesce(sum(ssopo.QUANTIDADE * (ssopo.VAL_UNITARIO - ssopo.VAL_DESCONTO)), 0) TotalCombustiveisLubrificantes
							from
								OFI_PECA_OS ssopo
							inner join PEC_ITEM_ESTOQUE sspie on
								(sspie.EMPRESA = ssopo.EMPRESA
								and sspie.ITEM_ESTOQUE = ssopo.ITEM_ESTOQUE)
							inner join PEC_CATEGORIA sspct on
								(sspct.EMPRESA = sspie.EMPRESA
								and sspct.CATEGORIA = sspie.CATEGORIA)
							WHERE
								ssopo.EMPRESA = :Empresa
								and ssopo.REVENDA = :Revenda
								and sspct.IDENTIFICACAO in ('C', 'L')
								and ssopo.NRO_OS = oos.NRO_OS) TotalCombustiveisLubrificantes,				
							(select
								coalesce(sum(ssoso.QUANTIDADE * (ssoso.VAL_SERVICO - ssoso.VAL_DESCONTO)), 0) TotalServicosTerceiros
							from
								OFI_SERVICO_OS ssoso
							inner join OFI_SERVICO ssser on
								(ssser.EMPRESA = ssoso.EMPRESA
								and ssser.SERVICO = ssoso.SERVICO)
							WHERE
								ssoso.EMPRESA = :Empresa
								and ssoso.REVENDA = :Revenda
								and ssser.TIPO_REQUISICAO = 2
								and ssoso.NRO_OS = oos.NRO_OS) TotalServicosTerceiros,				
							(select
								coalesce(sum(ssoso.QUANTIDADE * (ssoso.VAL_SERVICO - ssoso.VAL_DESCONTO)), 0) TotalServicosProprios
							from
								OFI_SERVICO_OS ssoso
							inner join OFI_SERVICO ssser on
								(ssser.EMPRESA = ssoso.EMPRESA
								and ssser.SERVICO = ssoso.SERVICO)
							WHERE
								ssoso.EMPRESA = :Empresa
								and ssoso.REVENDA = :Revenda
								and ssser.TIPO_REQUISICAO = 1
								and ssoso.NRO_OS = oos.NRO_OS) TotalServicosProprios, ";

        // Builds the storage location and ABC-XYZ class as text. SQL Server uses + for
        // concatenation and Oracle uses ||, which is why this is split by dialect. Zone 'A',
        // street 3, shelf unit 12, shelf 'B' and number 5 give 'A.3.12.B.5', and classes 'A' and
        // 'X' give 'A-X'.
        if (DbContext.IsSqlServer())
            sql += $@" (pir.LOCACAO_ZONA + '.' + CAST(pir.LOCACAO_RUA AS VARCHAR(2)) + '.' + CAST(pir.LOCACAO_ESTANTE AS VARCHAR(3)) + '.' + pir.LOCACAO_PRATELEIRA + '.' + CAST(pir.LOCACAO_NUMERO AS VARCHAR(3))) Locacao,
                          (pir.CLASS_ABC + '-' + pir.CLASS_XYZ) EP,";

        else if (DbContext.IsOracle())
            sql += $@" (pir.LOCACAO_ZONA || '.' || CAST(pir.LOCACAO_RUA AS VARCHAR(2)) || '.' || CAST(pir.LOCACAO_ESTANTE AS VARCHAR(3)) || '.' || pir.LOCACAO_PRATELEIRA || '.' || CAST(pir.LOCACAO_NUMERO AS VARCHAR(3))) Locacao,
 	                      (pir.CLASS_ABC || '-' || pir.CLASS_XYZ) EP,";

        // EstoqueDisponivel subtracts the allocated, committed, budgeted and workshop-reserved
        // quantities from the book quantity: 20 − 3 − 2 − 4 − 1 = 10. Reservado needs both
        // allocated and budgeted above zero. The inner joins require a non-8 request, a part line,
        // an appointment, dealer parameters, a contact, a client, a vehicle record, a model and a
        // brand, so orders lacking any of these produce no row here. The left joins only add
        // optional detail.
        sql += $@" 	 pir.NIVEL_MINIMO NivelMinimo,                                     
							 pir.NIVEL_MAXIMO NivelMaximo,                                      
							 (PIR.QTD_CONTABIL - PIR.QTD_ALOCADA - PIR.QTD_COMPROMETIDA - PIR.QTD_ORCADA - PIR.QTD_RES_OFICINA) EstoqueDisponivel,         
							 case 
						   		when PIR.QTD_ALOCADA > 0  and PIR.QTD_ORCADA > 0   then 1
								else 0
							 end Reservado,                                                     
							 case 
           						when pr.SITUACAO = 'I' and pr.TIPO_ATENDIMENTO = 'V' then 1
								else 0
							 end Solicitado,                                                      	
							 opos.QUANTIDADE Quantidade_Item,	
							 mar.NOME_MARCA Marca,	           
							 sol.TIPO_SERVICO Agrupamento, 	
							 fv.SIGLA_CONSULTOR UsuarioCriacaoAgendamento            
						from OFI_ORDEM_SERVICO oos
						INNER JOIN OFI_SOLICITACAO sol
								ON (sol.EMPRESA = oos.EMPRESA
									and sol.REVENDA = oos.REVENDA
 									and sol.CONTATO = oos.CONTATO
									and sol.SITUACAO <> 8)
						INNER JOIN OFI_PECA_OS opos
							ON (opos.EMPRESA = sol.EMPRESA
								and opos.REVENDA = sol.REVENDA
								and opos.CONTATO = sol.CONTATO
								and opos.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
						INNER JOIN OFI_ATENDIMENTO oa
								ON (oa.EMPRESA = oos.EMPRESA and oa.REVENDA = oos.REVENDA  and oa.contato = oos.CONTATO)
						LEFT join(select fmc.EMPRESA,
								fmc.REVENDA,
								fmc.CONTATO,
								fmc.TIPO_OS,
								fmi.ITEM_ESTOQUE,
								fmc.NUMERO_NOTA_FISCAL,
								fmi.QUANTIDADE,
								fmi.VAL_TOTAL_REAL_ITEM,
								fmi.VAL_DESCONTO
									FROM FAT_MOVIMENTO_CAPA fmc
									inner JOIN FAT_MOVIMENTO_ITEM fmi
										ON  (fmi.EMPRESA = fmc.EMPRESA
											and fmi.REVENDA = fmc.REVENDA
											and fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
											and fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
											and fmi.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
											and fmi.CONTADOR = fmc.CONTADOR)) notaitem ON (notaitem.EMPRESA = oos.EMPRESA
																							and notaitem.REVENDA = oos.REVENDA
																							and notaitem.CONTATO = oos.CONTATO
																							and notaitem.TIPO_OS = sol.TIPO_SERVICO_OS
																							and notaitem.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)
						LEFT join(select fmc.EMPRESA,
								fmc.REVENDA,
								fmc.CONTATO,
								fmc.TIPO_OS,
								fmc.NUMERO_NOTA_FISCAL,
								fmv.EMPRESA EmpresaFMV,
								fmv.REVENDA RevendaFMV,
								fmv.VEICULO
									FROM FAT_MOVIMENTO_CAPA fmc
									inner JOIN FAT_MOVIMENTO_VEICULO fmv
										ON (fmv.EMPRESA = fmc.EMPRESA
											and fmv.REVENDA = fmc.REVENDA
											and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
											and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
											and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
											and fmv.CONTADOR = fmc.CONTADOR)) notaveiculo ON (notaveiculo.EMPRESA = oos.EMPRESA
																							and notaveiculo.REVENDA = oos.REVENDA
																							and notaveiculo.CONTATO = oos.CONTATO)
						LEFT JOIN PEC_ITEM_ESTOQUE pie
							ON (pie.EMPRESA = opos.EMPRESA
								and pie.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)
						LEFT JOIN PEC_ITEM_REVENDA pir
							ON (pir.EMPRESA = opos.EMPRESA
								and pir.REVENDA = opos.REVENDA
 								and pir.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)
						LEFT JOIN PEC_ROMANEIO pr
							ON (pr.EMPRESA = opos.EMPRESA
								and pr.REVENDA = opos.REVENDA
								and pr.CONTATO = oos.CONTATO
		 								and pr.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)
						INNER JOIN SCA_PARAMETRO spr
								ON (spr.EMPRESA = oos.EMPRESA
									and spr.REVENDA = oos.REVENDA)
						INNER JOIN CAC_CONTATO cc
								ON (cc.EMPRESA = oa.EMPRESA and cc.REVENDA = oa.REVENDA  and cc.contato = oa.CONTATO)
						INNER JOIN FAT_CLIENTE fc
							on (fc.CLIENTE = cc.CLIENTE)
						LEFT join(select MAX(oss.MECANICO) MEC,
											MAX(om.SIGLA_MEC) SIGLA,
											oss.EMPRESA,
											oss.REVENDA,
											oss.CONTATO
									FROM OFI_SERVICO_SOLICITADO oss
										INNER JOIN OFI_MECANICO om
												ON  (om.EMPRESA = oss.EMPRESA
													and om.REVENDA = oss.REVENDA
													and om.MECANICO = oss.MECANICO)
												group by  oss.EMPRESA,
														oss.REVENDA,
														oss.CONTATO  ) LMEC
								ON  LMEC.EMPRESA = oos.EMPRESA
										AND LMEC.REVENDA = oos.REVENDA
										AND LMEC.CONTATO = oos.CONTATO
						LEFT JOIN GER_MOTIVO gm
							ON (gm.EMPRESA = oa.EMPRESA
								and gm.REVENDA = oa.REVENDA
								and gm.MOTIVO = oa.MOTIVO_EXCLUSAO_AGENDAMENTO)
						LEFT JOIN FAT_VENDEDOR fv
								ON (fv.EMPRESA = oa.EMPRESA
									and fv.REVENDA = oa.REVENDA
									and fv.VENDEDOR = oa.VENDEDOR)
						INNER JOIN OFI_FICHA_SEGUIMENTO ofs
								ON (ofs.CHASSI = oa.CHASSI)
						INNER JOIN VEI_MODELO vm
								ON (vm.EMPRESA = ofs.EMPRESA
								and vm.MODELO = ofs.MODELO)
						LEFT JOIN VEI_FAMILIA vf
								ON (vf.EMPRESA = vm.EMPRESA
								and vf.FAMILIA = vm.FAMILIA)
                        INNER JOIN GER_MARCA mar on
								(mar.MARCA = vf.MARCA)
						LEFT join(select Max(oo.NRO_ORCAMENTO) Orcamento,
											oo.EMPRESA,
											oo.REVENDA,
											oo.CONTATO,
											Max(oo.APROVADO) APROVADO
									from OFI_ORCAMENTO oo
										group by  oo.EMPRESA,
													oo.REVENDA,
													oo.CONTATO) LORCA
							ON  (LORCA.EMPRESA = oos.EMPRESA
								and LORCA.REVENDA = oos.REVENDA
								and LORCA.CONTATO = oos.CONTATO)
						LEFT JOIN SCA_ORDEM_SERVICO_DETALHE sosd
								ON (sosd.EMPRESA = oos.EMPRESA
								and sosd.REVENDA = oos.REVENDA
								and sosd.NRO_OS = oos.NRO_OS)
						LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO sctos
								ON (sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)
						LEFT JOIN SCA_ORDEM_SERVICO_MOTORISTA sosm
						ON (sosm.EMPRESA = oos.EMPRESA
							and sosm.REVENDA = oos.REVENDA
							and sosm.CONTATO = oos.CONTATO)
						LEFT JOIN SCA_RESERVA_CREDITO src
						ON (src.EMPRESA = oos.EMPRESA
							and src.REVENDA = oos.REVENDA
							and src.CONTATO = oos.CONTATO)
						LEFT JOIN FAT_CLIENTE fcm ON (fcm.CLIENTE = sosm.MOTORISTA)
					where
						oos.EMPRESA = :Empresa
						and oos.REVENDA = :Revenda
						and oos.SITUACAO_OS in (0,9)";

        // Opens an OR group, in parentheses so it combines correctly with the company, dealership
        // and situation conditions. The bounds come from DtaInicio.PrimeiroDia() and
        // DtaFim.UltimoDia(), written as dialect-specific literals, while :Empresa and :Revenda
        // stay as named placeholders in the text.
        sql += $@"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(dataInicio.PrimeiroDia(), sqlTipo)}  
                              and {CNPUtils.DataHoraPSql(dataFim.UltimoDia(), sqlTipo)} ) ";

        // Second half of the group: an order also qualifies when its closing date, not its
        // emission date, is in range. The double closing parenthesis ends this range and then the
        // whole OR group.
        sql += $@"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(dataInicio.PrimeiroDia(), sqlTipo)} 
                              and {CNPUtils.DataHoraPSql(dataFim.UltimoDia(), sqlTipo)} )) ";

        // UNION joins the parts rows with the labor rows that follow. It matches columns by
        // position, so this select must list every column in the same order as the first branch.
        // UNION also drops rows that are fully identical across both branches.
        sql += @"
						   union		
							    select distinct	
								spr.NUMERO_DN DealerId,                   
								case 
									when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
									else oos.DTA_ENCERRAMENTO
								end DateBase,                             
								oos.CONTATO Contato,
								oa.CHASSI Chassi,
								sol.DES_SOLICITACAO Reclamacoes,                                              			
								src.SITUACAO SituacaoCredito,
								sol.NRO_SOLICITACAO NroSolicitacao,
                                oa.DTA_AGENDAMENTO DtaAgendamento,		
								oa.DTA_AGENDAMENTO Horario, 
				                oa.DTA_ENTRADA_VEICULO DtaChegadaMotorista,
                  				oa.DTA_ENTRADA_VEICULO HoraChegadaMotorista,    
					      		oos.DTA_EMISSAO HoraAberturaOS, ";

        // In this labor branch Servico and Duracao come from the labor and service tables.
        // InicioServico and TerminoServico are the earliest start and latest end of the OFI_CDT
        // records for this order, the service and the Mec value from LMEC, and they stay null when
        // no record matches.
        sql += @"			cc.DTA_CONTATO DataCriacaoAgendamento, 
	   							oos.BOX Box,
								SIGLA Mecanico,	         
								MEC Mec,
								fv.SIGLA_CONSULTOR Consultor,
								oa.PLACA Placa,
								vm.DES_MODELO Modelo,       
			                    fc.NOME Cliente,            
								oos.NRO_OS NroOS,           
 							    notaveiculo.VEICULO TipoDoCliente,   
								EmpresaFMV EmpresaVenda,
								RevendaFMV RevendaVenda,	        
								omo.DES_RESUMIDA Servico,
								os.UNIDADE_TEMPO Duracao,
								(select
									 MIN(oc.DTA_INICIO) DtMin
								 from
									 OFI_CDT oc
								 where
									 oc.EMPRESA = oos.EMPRESA
									 and oc.REVENDA = oos.REVENDA
									 and oc.MECANICO = Mec
									 and oc.NRO_OS = oos.NRO_OS
									 and oc.SERVICO = os.SERVICO) InicioServico,	
							   (select
									Max(oc.DTA_ENCERRAMENTO) DtMax
								from
									OFI_CDT oc
								where
									oc.EMPRESA = oos.EMPRESA
									and oc.REVENDA = oos.REVENDA
									and oc.MECANICO = Mec
									and oc.NRO_OS = oos.NRO_OS
									and oc.SERVICO = os.SERVICO) TerminoServico,	
							   LORCA.Orcamento Orcamento,      
			                   oos.EMPRESA Empresa,
							   oos.REVENDA Revenda,
							   oos.SITUACAO_OS SituacaoOS,
							   sctos.COD_TIPO_ORDEM_SERVICO TipoOS,
							   oos.DTA_EMISSAO DtaEmissao,	
							   oos.DTA_ENCERRAMENTO DtaEncerramento, ";

        // FaturamentoMO is the invoiced service total minus its discount, or 0 when no invoice
        // service line matches. FaturamentoPeca is null here, so the outer select's
        // NaoAutorizouServico still gets a zero billing value through coalesce.
        sql += $@"          oa.KILOMETRAGEM Km,                            
								'Agendamento Via Digital Delaer' AVDD,         
								fcm.NOME NomeMotorista,             
								null FaturamentoPeca,    
                                coalesce(notaservico.VAL_REAL_TOTAL - coalesce(notaservico.VAL_DESCONTO, 0), 0) FaturamentoMO,
								gm.DES_MOTIVO MotivoCancelamento,       
								case 
									when oos.NRO_OS is null then 1
									else 0
								end NaoCompareceu,                      
								LORCA.Aprovado OrcaAprovado, ";

        // Same gap columns as in the first branch. Each UNION branch must compute them from its
        // own joins, so the dialect choice is repeated here.
        if (DbContext.IsSqlServer())
            sql += $@"   DATEDIFF(day,  cc.DTA_CONTATO  ,  oa.DTA_AGENDAMENTO )   DifDias, 
							datediff(hour, oos.DTA_EMISSAO, oa.DTA_AGENDAMENTO) DifHorasAberturaOSEAgendado,    
							datediff(minute, oos.DTA_EMISSAO, oa.DTA_AGENDAMENTO) MinutosEmissaoAgendamento,	";

        else if (DbContext.IsOracle())
            sql += $@"	extract(day from NUMTODSINTERVAL(oa.DTA_AGENDAMENTO - cc.DTA_CONTATO, 'DAY')) DifDias,
				            trunc(round((oa.DTA_AGENDAMENTO - oos.DTA_EMISSAO) * 1440) / 60) DifHorasAberturaOSEAgendado, 
                            round((oa.DTA_AGENDAMENTO - oos.DTA_EMISSAO) * 1440) MinutosEmissaoAgendamento, ";

        // Produto, DescricaoItem and Linha reuse the parts column slots with the labor code, its
        // description and the service category. ReservaPecas has no labor meaning and is null. The
        // four order totals repeat the first branch's correlated subqueries, so a given order gets
        // the same totals on its parts and labor rows.
        sql += $@"		   oa.CONTATO ContatoOA,         
							   omo.MAODEOBRA Produto,
							   omo.DES_MAODEOBRA DescricaoItem,
                               os.CATEGORIA_SERVICO Linha,
							   Null ReservaPecas,
	     						(select distinct
									coalesce(sum(ssopo.QUANTIDADE * (ssopo.VAL_UNITARIO - ssopo.VAL_DESCONTO)), 0) TotalMercadorias
								from
									OFI_PECA_OS ssopo
								inner join PEC_ITEM_ESTOQUE sspie on
							         (sspie.EMPRESA = ssopo.EMPRESA
							             and sspie.ITEM_ESTOQUE = ssopo.ITEM_ESTOQUE)
								inner join PEC_CATEGORIA sspct on
									(sspct.EMPRESA = sspie.EMPRESA
									and sspct.CATEGORIA = sspie.CATEGORIA)
								WHERE
									ssopo.EMPRESA = :Empresa
									and ssopo.REVENDA = :Revenda
									and sspct.IDENTIFICACAO = 'P'
									and ssopo.NRO_OS = oos.NRO_OS) TotalMercadorias,				
								(select
									coalesce(sum(ssopo.QUANTIDADE * (ssopo.VAL_UNITARIO - ssopo.VAL_DESCONTO)), 0) TotalCombustiveisLubrificantes
								from
									OFI_PECA_OS ssopo
								inner join PEC_ITEM_ESTOQUE sspie on
									(sspie.EMPRESA = ssopo.EMPRESA
									and sspie.ITEM_ESTOQUE = ssopo.ITEM_ESTOQUE)
								inner join PEC_CATEGORIA sspct on
									(sspct.EMPRESA = sspie.EMPRESA
									and sspct.CATEGORIA = sspie.CATEGORIA)
								WHERE
									ssopo.EMPRESA = :Empresa
									and ssopo.REVENDA = :Revenda
									and sspct.IDENTIFICACAO in ('C', 'L')
									and ssopo.NRO_OS = oos.NRO_OS) TotalCombustiveisLubrificantes,				
								(select
									coalesce(sum(ssoso.QUANTIDADE * (ssoso.VAL_SERVICO - ssoso.VAL_DESCONTO)), 0) TotalServicosTerceiros
								from
									OFI_SERVICO_OS ssoso
								inner join OFI_SERVICO ssser on
									(ssser.EMPRESA = ssoso.EMPRESA
									and ssser.SERVICO = ssoso.SERVICO)
								WHERE
									ssoso.EMPRESA = :Empresa
									and ssoso.REVENDA = :Revenda
									and ssser.TIPO_REQUISICAO = 2
									and ssoso.NRO_OS = oos.NRO_OS) TotalServicosTerceiros,				
								(select
									coalesce(sum(ssoso.QUANTIDADE * (ssoso.VAL_SERVICO - ssoso.VAL_DESCONTO)), 0) TotalServicosProprios
								from
									OFI_SERVICO_OS ssoso
								inner join OFI_SERVICO ssser on
									(ssser.EMPRESA = ssoso.EMPRESA
									and ssser.SERVICO = ssoso.SERVICO)
								WHERE
									ssoso.EMPRESA = :Empresa
									and ssoso.REVENDA = :Revenda
									and ssser.TIPO_REQUISICAO = 1
									and ssoso.NRO_OS = oos.NRO_OS) TotalServicosProprios, ";

        // All stock columns are null for labor rows, and the quantity comes from the service line.
        // The join list mirrors the first branch but uses OFI_SERVICO_OS lines, matches invoices
        // by SERVICO through notaservico, and adds inner joins to OFI_SERVICO and OFI_MAODEOBRA,
        // so a service line without both produces no row.
        sql += @" 	  
                               Null Locacao,
                               Null EP,
                               null NivelMinimo,                                 
							   null NivelMaximo,                                      
							   null  EstoqueDisponivel,         
                               null Reservado,
                               null Solicitado,
                               oso.QUANTIDADE Quantidade_Item,
						       mar.NOME_MARCA Marca,
                 			   sol.TIPO_SERVICO Agrupamento, 	                           
							  fv.SIGLA_CONSULTOR UsuarioCriacaoAgendamento           
						from OFI_ORDEM_SERVICO oos
						INNER JOIN OFI_SOLICITACAO sol
								ON (sol.EMPRESA = oos.EMPRESA
									and sol.REVENDA = oos.REVENDA
 									and sol.CONTATO = oos.CONTATO
									and sol.SITUACAO <> 8)
						INNER JOIN OFI_SERVICO_OS oso
							ON (oso.EMPRESA = sol.EMPRESA
								and oso.REVENDA = sol.REVENDA
								and oso.CONTATO = sol.CONTATO
								and oso.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
						INNER JOIN OFI_ATENDIMENTO oa
								ON (oa.EMPRESA = oos.EMPRESA and oa.REVENDA = oos.REVENDA  and oa.contato = oos.CONTATO)
						LEFT join(select fmc.EMPRESA,
								fmc.REVENDA,
								fmc.CONTATO,
								fmc.TIPO_OS,
								fms.SERVICO,
								fmc.NUMERO_NOTA_FISCAL,
								fms.QUANTIDADE,
								fms.VAL_REAL_TOTAL,
								fms.VAL_DESCONTO
									FROM FAT_MOVIMENTO_CAPA fmc
									inner JOIN FAT_MOVIMENTO_SERVICO fms
										ON  (fms.EMPRESA = fmc.EMPRESA
											and fms.REVENDA = fmc.REVENDA
											and fms.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
											and fms.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
											and fms.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
											and fms.CONTADOR = fmc.CONTADOR)) notaservico ON (notaservico.EMPRESA = oos.EMPRESA
																							and notaservico.REVENDA = oos.REVENDA
																							and notaservico.CONTATO = oos.CONTATO
																							and notaservico.TIPO_OS = sol.TIPO_SERVICO_OS
																							and notaservico.SERVICO = oso.SERVICO)
						LEFT join(select fmc.EMPRESA,
								fmc.REVENDA,
								fmc.CONTATO,
								fmc.TIPO_OS,
								fmc.NUMERO_NOTA_FISCAL,
								fmv.EMPRESA EmpresaFMV,
								fmv.REVENDA RevendaFMV,
								fmv.VEICULO
									FROM FAT_MOVIMENTO_CAPA fmc
									inner JOIN FAT_MOVIMENTO_VEICULO fmv
										ON (fmv.EMPRESA = fmc.EMPRESA
											and fmv.REVENDA = fmc.REVENDA
											and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
											and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
											and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
											and fmv.CONTADOR = fmc.CONTADOR)) notaveiculo ON (notaveiculo.EMPRESA = oos.EMPRESA
																							and notaveiculo.REVENDA = oos.REVENDA
																							and notaveiculo.CONTATO = oos.CONTATO)
						INNER JOIN SCA_PARAMETRO spr
								ON (spr.EMPRESA = oos.EMPRESA
									and spr.REVENDA = oos.REVENDA)
						INNER JOIN CAC_CONTATO cc
								ON (cc.EMPRESA = oa.EMPRESA and cc.REVENDA = oa.REVENDA  and cc.contato = oa.CONTATO)
						INNER JOIN FAT_CLIENTE fc
							on (fc.CLIENTE = cc.CLIENTE)
						LEFT join(select MAX(oss.MECANICO) MEC,
											MAX(om.SIGLA_MEC) SIGLA,
											oss.EMPRESA,
											oss.REVENDA,
											oss.CONTATO
									FROM OFI_SERVICO_SOLICITADO oss
										INNER JOIN OFI_MECANICO om
												ON  (om.EMPRESA = oss.EMPRESA
													and om.REVENDA = oss.REVENDA
													and om.MECANICO = oss.MECANICO)
												group by  oss.EMPRESA,
														oss.REVENDA,
														oss.CONTATO  ) LMEC
								ON  LMEC.EMPRESA = oos.EMPRESA
										AND LMEC.REVENDA = oos.REVENDA
										AND LMEC.CONTATO = oos.CONTATO
						LEFT JOIN GER_MOTIVO gm
							ON (gm.EMPRESA = oa.EMPRESA
								and gm.REVENDA = oa.REVENDA
								and gm.MOTIVO = oa.MOTIVO_EXCLUSAO_AGENDAMENTO)
						LEFT JOIN FAT_VENDEDOR fv
								ON (fv.EMPRESA = oa.EMPRESA
									and fv.REVENDA = oa.REVENDA
									and fv.VENDEDOR = oa.VENDEDOR)
						INNER JOIN OFI_FICHA_SEGUIMENTO ofs
								ON (ofs.CHASSI = oa.CHASSI)
						INNER JOIN VEI_MODELO vm
								ON (vm.EMPRESA = ofs.EMPRESA
								and vm.MODELO = ofs.MODELO)
						LEFT JOIN VEI_FAMILIA vf
								ON (vf.EMPRESA = vm.EMPRESA
								and vf.FAMILIA = vm.FAMILIA)
                        INNER JOIN GER_MARCA mar on
								(mar.MARCA = vf.MARCA)
						LEFT join(select Max(oo.NRO_ORCAMENTO) Orcamento,
											oo.EMPRESA,
											oo.REVENDA,
											oo.CONTATO,
											Max(oo.APROVADO) APROVADO
									from OFI_ORCAMENTO oo
										group by  oo.EMPRESA,
													oo.REVENDA,
													oo.CONTATO) LORCA
							ON  (LORCA.EMPRESA = oos.EMPRESA
								and LORCA.REVENDA = oos.REVENDA
								and LORCA.CONTATO = oos.CONTATO)
						INNER JOIN OFI_SERVICO os
								ON (os.EMPRESA = oos.EMPRESA and os.SERVICO = oso.SERVICO)					 
						INNER JOIN OFI_MAODEOBRA omo
								ON (omo.EMPRESA = oos.EMPRESA
								and omo.MAODEOBRA = os.MAODEOBRA)
						LEFT JOIN SCA_ORDEM_SERVICO_DETALHE sosd
								ON (sosd.EMPRESA = oos.EMPRESA
								and sosd.REVENDA = oos.REVENDA
								and sosd.NRO_OS = oos.NRO_OS)
						LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO sctos
								ON (sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)
						LEFT JOIN SCA_ORDEM_SERVICO_MOTORISTA sosm
								ON (sosm.EMPRESA = oos.EMPRESA
								and sosm.REVENDA = oos.REVENDA
								and sosm.CONTATO = oos.CONTATO)
						LEFT JOIN SCA_RESERVA_CREDITO src
						ON (src.EMPRESA = oos.EMPRESA
							and src.REVENDA = oos.REVENDA
							and src.CONTATO = oos.CONTATO)
						LEFT JOIN FAT_CLIENTE fcm ON (fcm.CLIENTE = sosm.MOTORISTA)
					where
						oos.EMPRESA = :Empresa
						and oos.REVENDA = :Revenda
						and oos.SITUACAO_OS in (0,9)";

        // Same date range as the first branch, so both halves of the UNION cover the same orders.
        sql += $@"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(dataInicio.PrimeiroDia(), sqlTipo)}  
                              and {CNPUtils.DataHoraPSql(dataFim.UltimoDia(), sqlTipo)} ) ";

        // Besides closing the OR group, the final parenthesis closes derived table t, and the
        // outer result is then sorted by order number.
        sql += $@"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(dataInicio.PrimeiroDia(), sqlTipo)} 
                              and {CNPUtils.DataHoraPSql(dataFim.UltimoDia(), sqlTipo)} ))) t order by NroOs ";

        // filtro is passed with the finished text, and transaction lets the read run inside a
        // caller's open transaction.
        var result = DbContext.ObterLista<ScaRelBiAgeServicosResult>(sql, filtro, transaction);

        return result;
    }
}
