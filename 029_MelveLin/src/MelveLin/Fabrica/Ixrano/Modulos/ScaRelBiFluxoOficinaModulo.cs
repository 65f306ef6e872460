/*
 * Builds and runs one report query over workshop service orders and returns it as a list of
 * ScaRelBiFluxoOficinaResult. ObterDadosRelBiFluxoOficina builds the SQL in a fixed order. First
 * comes a 'P' select over OFI_PECA_OS lines, then its engine-specific columns and its FROM/WHERE.
 * After UNION ALL comes an 'S' select over OFI_SERVICO_OS lines, with its own engine-specific
 * columns and FROM/WHERE, and one final ORDER BY. Engine checks on DbContext choose SQL Server or
 * Oracle syntax for every date format, minute difference and string join. The request's date range
 * is written into the text itself, while the :Empresa and :Revenda placeholders stay in it for the
 * database call.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos;

/// <summary>
/// The class keeps no state of its own beyond the DbContext inherited from BaseModulo. Each call to
/// the report method reads that context several times: to pick the dialect for the date literals,
/// to pick the column fragments of each branch, and finally to run the finished query.
/// </summary>
public class ScaRelBiFluxoOficinaModulo : BaseModulo
{

    /// <summary>
    /// Chains to the context constructor with null, so what DbContext holds afterwards is decided
    /// by BaseModulo. The report method calls DbContext.IsSqlServer() as its very first step.
    /// </summary>
    public ScaRelBiFluxoOficinaModulo() : this(null)
    { }

    /// <summary>
    /// Passes the context to BaseModulo, which exposes it as DbContext. The report method relies on
    /// it both for the engine checks and for running the finished query.
    /// </summary>
    public ScaRelBiFluxoOficinaModulo(IMelveLinDbContext dbContext) : base(dbContext)
    { }

    /// <summary>
    /// Returns report rows for orders with status 0 or 9 whose emission date or closing date falls
    /// inside the requested range, so an order closed in range but emitted earlier is still
    /// included. Each branch applies DISTINCT on its own, but UNION ALL keeps every row from both,
    /// so a 'P' row and an 'S' row are never merged even when all their values agree. Optional
    /// joins that match more than one record, such as FAT_MOVIMENTO_CAPA or OFI_ORCAMENTO, multiply
    /// rows, and DISTINCT removes only exact repeats.
    /// </summary>
    public List<ScaRelBiFluxoOficinaResult> ObterDadosRelBiFluxoOficina(ScaRelBiFluxoOficinaRequest filtro)
    {
		// Engine name passed to CNPUtils.DataHoraPSql with each of the eight date bounds (four per
		// branch), so the literals it writes fit the dialect of the rest of the text. It is worked
		// out once here, while the column fragments below ask DbContext again for each branch. Any
		// context for which IsSqlServer() is false gets "ORACLE".
		string isSQL_ = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
		// DtaInicio goes through PrimeiroDia() and DtaFim through UltimoDia() each time a bound is
		// written, so both WHERE clauses of both branches get the same pair of values. BETWEEN
		// makes both ends inclusive.
		DateTime DataInicio = filtro.DtaInicio;
		// These two request fields are the only ones the method reads itself; the whole filtro
		// object is passed on with the query at the end.
		DateTime DataFim = filtro.DtaFim;

		// Opens the 'P' branch with the columns that read the same on both engines, ending in a
		// comma so the engine fragment continues the same select list. Agrupamento is a single
		// space for open orders (status 0) and the OFI_TIPO_SERVICO type otherwise. TipoCliente is
		// 'Local' when a vehicle movement row matches both EMPRESA and REVENDA of the order,
		// 'Local-Grupo' when only EMPRESA matches, and 'Passagem' otherwise, including when no
		// movement row joined. Linha, Produto and DescricaoServicosProprios come from
		// PEC_ITEM_ESTOQUE here. Column count and order must match the 'S' branch exactly for
		// UNION ALL.
		string query = $@"SELECT DISTINCT
							'P' Tipo,
							SP.NUMERO_DN DealerId,
							OA.CHASSI,
							OOS.NRO_OS Os,
							CASE 
								WHEN OA.DTA_AGENDAMENTO IS NOT NULL THEN 'S'
								ELSE 'N'
							END OsAgendamento,
							OA.PLACA,
							SCTOS.COD_TIPO_ORDEM_SERVICO TipoOs,
							CASE 
								WHEN OOS.SITUACAO_OS = 0 then ' '
								ELSE OTS.TIPO_SERVICO_OS
							END Agrupamento,
							CASE
								WHEN (FMV.VEICULO IS NOT NULL) AND (FMV.EMPRESA = OOS.EMPRESA) AND (FMV.REVENDA = OOS.REVENDA) THEN 'Local'
								WHEN (FMV.VEICULO IS NOT NULL) AND (FMV.EMPRESA = OOS.EMPRESA) AND (FMV.REVENDA <> OOS.REVENDA) THEN 'Local-Grupo'
								ELSE 'Passagem'	
							END TipoCliente,
							PIE.CATEGORIA Linha, 
							null Servico,
							PIE.ITEM_ESTOQUE_PUB Produto, 
							GM.NOME_MARCA Marca,
							CASE 
								WHEN OOS.SITUACAO_OS = 0 then 'Aberta'
								WHEN OOS.SITUACAO_OS = 9 then 'Fechada'
								ELSE ''
							END StatusOs,
							null TempoPadraoSiconNet,  
							OC.HoraReal TempoGastoSiconNet,  
							null ChegadaVeiculo, 
							null SolicitacaoCredito, 
							null AutorizacaoCredito, 
							PIE.DES_ITEM_ESTOQUE DescricaoServicosProprios,
							null LiberacaoVeiculo, 
							null RespLiberacao, 
							null Mes, 
							null Ano, 
							null ChegadaVeiculoMin, 
							null AberturaOsSolCreditoMin, 
							null SolicitacaoCreditoMin, 
							null AutorizacaoCreditoMin, ";

				// Chooses the dialect of the 'P' branch's engine columns; the same check repeats
				// for the 'S' branch, and both chosen fragments must list identical columns in
				// identical order. On SQL Server, DataAgendamento and HoraAgendamento compare
				// OA.DTA_AGENDAMENTO with the integer 1, which converts to a datetime one day
				// after SQL Server's base date. A real appointment therefore passes, and a NULL
				// falls to ''. PrevisaoEntregaCumpridaMesmoDia is 1 when the whole-day count from
				// forecast to termination is below 0.3, which for an integer count means zero or
				// negative.
				if (DbContext.IsSqlServer())
				{
					// SQL Server fragment: FORMAT with .NET patterns builds display strings, and
					// datediff(minute, a, b) counts minute boundaries from a to b, so 08:00 to
					// 09:30 gives 90 and a later a gives a negative value. DateBase shows the
					// emission date for open orders and the closing date otherwise. Cliente masks
					// an 'F' client's CPF, cast to 11 characters, as 3.3.3/2 (12345678901 becomes
					// 123.456.789/01) and a 'J' client's CGC as 2.3.3/4-2. In this branch,
					// TerminoServicoPrevisaoEntrega counts days from termination to forecast only
					// when termination is later, so two days late gives -2, and 0 otherwise.
					query = query + $@" CASE 
								WHEN OOS.SITUACAO_OS = 0 then FORMAT(OOS.DTA_EMISSAO, 'dd/MM/yyyy')
								ELSE FORMAT(OOS.DTA_ENCERRAMENTO, 'dd/MM/yyyy')
							END DateBase,
						  CASE 
							WHEN FC.FISJUR = 'F' THEN
								CONCAT(SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),1,3),'.',
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),4,3),'.', 
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),7,3),'/',
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),10,2), ' - ', 
										FC.NOME)
							WHEN FC.FISJUR = 'J' THEN
								CONCAT(SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),1,2),'.',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),3,3),'.', 
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),6,3),'/',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),9,4),'-',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),13,2), ' - ',
										FC.NOME)
							ELSE FC.NOME
						  END Cliente,
						  FORMAT(OOS.DTA_EMISSAO, 'dd/MM/yyyy HH:mm') AberturaOs,
						  FORMAT(OO.DTA_ORCAMENTO, 'dd/MM/yyyy HH:mm') ElaboracaoOrcamento,
						  FORMAT(OO.DTA_APROVACAO, 'dd/MM/yyyy HH:mm') AprovacaoOrcamento,
						  FORMAT(OC.DtaInicio, 'dd/MM/yyyy HH:mm') InicioServico,
						  FORMAT(PR.DtaRequisicao, 'dd/MM/yyyy HH:mm') RequisicaoPorSolicitacao,
						  FORMAT(OC.DtaEncerramento, 'dd/MM/yyyy HH:mm') TerminoServico,
						  FORMAT(OOS.DTA_HORA_ENCERRAMENTO, 'dd/MM/yyyy HH:mm') FechamentoOs,
						  FORMAT(OA.DTA_PREVISTA, 'dd/MM/yyyy HH:mm') PrevisaoEntrega,
						  FORMAT(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy HH:mm') NfEmitida,
						  datediff(minute, OO.DTA_ORCAMENTO, OO.DTA_APROVACAO) ElaboracaoOrcamentoMin,
						  CASE 
							WHEN OO.DTA_APROVACAO > OC.DtaInicio THEN NULL
							ELSE datediff(minute, OO.DTA_APROVACAO, OC.DtaInicio) 
						  END AprovacaoOrcamentoMin,
						  datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) AberturaOsServicoMin, 								
						  CASE
							WHEN OC.DtaInicio > PR.DtaRequisicao THEN NULL
							ELSE datediff(minute, OC.DtaInicio, PR.DtaRequisicao) 
						  END InicioServicoRequisicaoMin, 
						  datediff(minute, PR.DtaRequisicao, OC.DtaEncerramento) RequisicaoServicoMin, 
						  datediff(minute, OC.DtaInicio, OC.DtaEncerramento) InicioServicoTerminoServicoMin,
							null TerminoServicoLiberacaoVeiculoMin, 
							null LiberacaoVeiculoFechamentoOsMin, 
						  datediff(minute, OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO) TerminoServicoFechamentoOsMin,
						  CASE
							WHEN OC.DtaInicio < OO.DTA_APROVACAO THEN 1 
							ELSE 0
						  END InicioServicoAprovacaoOrcamento,  
							null ServicoTerminoServicoSemNoturnoFds, 
						  CASE
							WHEN datediff(minute, OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO) <= 240 THEN 
								datediff(minute,  OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO)
							ELSE null
						  END TerminoServicoFechamentoOsAte4, 
						  CASE
							WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) <= 60 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							ELSE null
						  END AberturaOsInicioServicoAte1, 
						  CASE
							WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) >= 60 AND
								 datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) <= 240 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							ELSE null
						  END AberturaOsInicioServico1a4,  
						  CASE
							WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) > 240 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							ELSE null
						  END AberturaOsInicioServicoMais4, 
							null QtdSolicitacaoCreditoTotalOs, 
						  CASE
							WHEN convert(varchar(10), OOS.DTA_EMISSAO, 103) =
								 convert(varchar(10), OC.DtaInicio, 103) THEN 1
							ELSE null
						  END AberturaOsInicioServicoMesmoDia, 
						  CASE 
							WHEN PR.DtaRequisicao < OC.DtaInicio THEN 1
							ELSE NULL
						  END RequisicaoPecasAntesInicioServico, 
						  CASE 
							WHEN PR.DtaRequisicao > OC.DtaEncerramento THEN 1
							ELSE NULL
						  END RequisicaoPecasAposTerminoServico, 
						  CASE 
							WHEN PR.DtaRequisicao IS NOT NULL AND 
								 OC.DtaInicio IS NULL THEN 1
							ELSE NULL
						  END OsPecasRequisitadasSemApontamentoTempo, 
						  CASE 
							WHEN OC.DtaEncerramento IS NOT NULL THEN OC.HoraReal
							ELSE NULL 
						  END TempoGastoApurado, 
							'0' UsoRotinaLiberacaoVeiculo, 
						  CASE 
							WHEN datediff(year,OC.DtaEncerramento, OA.DTA_PREVISTA) > 1 THEN NULL
							WHEN OC.DtaEncerramento > OA.DTA_PREVISTA THEN datediff(dd,OC.DtaEncerramento,OA.DTA_PREVISTA)
							ELSE 0 
						  END TerminoServicoPrevisaoEntrega, 
						  CASE 
							WHEN datediff(dd,OA.DTA_PREVISTA, OC.DtaEncerramento) < 0.3 THEN 1
							ELSE 0
						  END PrevisaoEntregaCumpridaMesmoDia, 
						  CASE 
							WHEN datediff(dd,OA.DTA_PREVISTA, OC.DtaEncerramento) < 0.3 THEN 1
							ELSE 0
						  END TerminoServicoPrevisaoEntregaMesmoDia, 
						  CASE 
							WHEN OC.DtaEncerramento > OA.DTA_PREVISTA THEN '1'
							ELSE '0'
						  END EntregasComAtraso,  
						  CASE 
							WHEN OC.DtaInicio IS NULL THEN 1
							ELSE 0
						  END ExclusoesFaseEntrada, 
						  CASE 
							WHEN OC.DtaEncerramento IS NULL THEN 1
							ELSE 0
						  END ExclusoesFaseProducao, 
						  1 ExclusoesFaseEntrega, 
							DATEPART(WEEKDAY, OC.DtaInicio) DiaSemanaInicioServico,
							DATEDIFF(dd,OC.DtaInicio, OC.DtaEncerramento) DiaTerminoServicoDiaInicioServico, 
							DATEPART(WEEKDAY, OC.DtaEncerramento) DiaSemanaTerminoServico,
							(SELECT COUNT(*)
							 FROM GER_CALENDARIO GC
							 WHERE GC.EMPRESA = OOS.EMPRESA
							   AND GC.REVENDA = OOS.REVENDA
							   AND GC.TIPO_DA_DATA = '1'
							   AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) QtdFinaisDeSemana,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN datediff(dd, OC.DtaInicio, OC.DtaEncerramento) * 14
								ELSE 0
						    END TempoNoturno,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN 
									(datediff(dd, OC.DtaInicio, OC.DtaEncerramento) * 14) -
									((SELECT COUNT(*)
									  FROM GER_CALENDARIO GC
									  WHERE GC.EMPRESA = OOS.EMPRESA
									    AND GC.REVENDA = OOS.REVENDA
								        AND GC.TIPO_DA_DATA = '1'
								        AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) * 20)
								ELSE null
						    END TempoNoturnoTempoFinaisDeSemana, 
							CASE
								WHEN OA.DTA_AGENDAMENTO > 1 THEN convert(varchar(10), OA.DTA_AGENDAMENTO, 103) 
								ELSE ''
							END DataAgendamento,
							CASE
								WHEN OA.DTA_AGENDAMENTO > 1 THEN format(OA.DTA_AGENDAMENTO, 'HH:mm') 
								ELSE ''
							END HoraAgendamento,
							convert(varchar(10), CC.DTA_CONTATO, 103) DataCriacaoAgendamento,
							format(CC.DTA_CONTATO, 'HH:mm') HoraCriacaoAgendamento,
							convert(varchar(10), OOS.DTA_EMISSAO, 103) DataChegadaMotorista,
							format(OOS.DTA_EMISSAO, 'HH:mm') HoraChegadaMotorista	";

			} else if (DbContext.IsOracle())
			{
					// Oracle fragment for the same columns. Subtracting values cast to DATE gives
					// a difference in days, and *1440 with trunc turns it into whole minutes:
					// 08:00 to 09:30 is 0.0625 days, so 90 minutes. TempoNoturno multiplies the
					// untruncated day fraction, so 1.5 days gives 21, while
					// DiaTerminoServicoDiaInicioServico is truncated. The CPF mask here puts '-'
					// before the last two digits. to_char(...,'d') numbers weekdays by the session
					// territory, just as DATEPART(WEEKDAY) follows DATEFIRST on SQL Server.
					query = query + @"	to_char(CASE 
										WHEN OOS.SITUACAO_OS = 0 then OOS.DTA_EMISSAO
										ELSE OOS.DTA_ENCERRAMENTO
									END, 'dd/MM/yyyy') DateBase,
						    CASE 
							  WHEN FC.FISJUR = 'F' THEN
								  SUBSTR(FPF.CPF,1,3) || '.' ||
								  SUBSTR(FPF.CPF,4,3) || '.' ||
								  SUBSTR(FPF.CPF,7,3) || '-' ||
								  SUBSTR(FPF.CPF,10,2) || ' - ' ||
								  FC.NOME
							  WHEN FC.FISJUR = 'J' THEN
								  SUBSTR(FPJ.CGC,1,2) || '.' ||
								  SUBSTR(FPJ.CGC,3,3) || '.' ||
								  SUBSTR(FPJ.CGC,6,3) || '/' ||
								  SUBSTR(FPJ.CGC,9,4) || '-' ||
								  SUBSTR(FPJ.CGC,13,2) || ' - ' ||
								  FC.NOME
							  ELSE FC.NOME
						    END Cliente,
						    TO_CHAR(OOS.DTA_EMISSAO, 'dd/MM/yyyy HH:mm') AberturaOs,
							TO_CHAR(OO.DTA_ORCAMENTO, 'dd/MM/yyyy HH:mm') ElaboracaoOrcamento,
							TO_CHAR(OO.DTA_APROVACAO, 'dd/MM/yyyy HH:mm') AprovacaoOrcamento,
							TO_CHAR(OC.DtaInicio, 'dd/MM/yyyy HH:mm') InicioServico,
							TO_CHAR(PR.DtaRequisicao, 'dd/MM/yyyy HH:mm') RequisicaoPorSolicitacao,
							TO_CHAR(OC.DtaEncerramento, 'dd/MM/yyyy HH:mm') TerminoServico,
							TO_CHAR(OOS.DTA_HORA_ENCERRAMENTO, 'dd/MM/yyyy HH:mm') FechamentoOs,
							TO_CHAR(OA.DTA_PREVISTA, 'dd/MM/yyyy HH:mm') PrevisaoEntrega,
							TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy HH:mm') NfEmitida,
							trunc((CAST(OO.DTA_APROVACAO AS DATE) - CAST(OO.DTA_ORCAMENTO AS DATE)) * 1440) ElaboracaoOrcamentoMin,
							CASE 
								WHEN OO.DTA_APROVACAO > OC.DtaInicio THEN NULL
								ELSE trunc((CAST(OC.DtaInicio AS DATE) - CAST(OO.DTA_APROVACAO AS DATE)) * 1440)
							END AprovacaoOrcamentoMin,
							trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) AberturaOsServicoMin, 								
							CASE
								WHEN OC.DtaInicio > PR.DtaRequisicao THEN NULL
								ELSE trunc((CAST(PR.DtaRequisicao AS DATE) - CAST(OC.DtaInicio AS DATE)) * 1440)
							END InicioServicoRequisicaoMin, 
							trunc((CAST(OC.DtaEncerramento AS DATE) - CAST(PR.DtaRequisicao AS DATE)) * 1440) RequisicaoServicoMin, 
							trunc((CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 1440) InicioServicoTerminoServicoMin,
							null TerminoServicoLiberacaoVeiculoMin, 
							null LiberacaoVeiculoFechamentoOsMin, 
							trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440) TerminoServicoFechamentoOsMin,
							CASE
								WHEN OC.DtaInicio < OO.DTA_APROVACAO THEN 1 
								ELSE 0
							END InicioServicoAprovacaoOrcamento,  
							null ServicoTerminoServicoSemNoturnoFds, 
							CASE
								WHEN trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440) <= 240 THEN 
									trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440)
								ELSE null
							END TerminoServicoFechamentoOsAte4, 
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) <= 60 THEN 
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServicoAte1, 
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) >= 60 AND
									 trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) <= 240 THEN 
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServico1a4,  
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) > 240 THEN 
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServicoMais4, 
							null QtdSolicitacaoCreditoTotalOs, 
							CASE
								WHEN to_date(OOS.DTA_EMISSAO) = 
									 to_date(OC.DtaInicio) THEN 1
								ELSE null
							END AberturaOsInicioServicoMesmoDia, 
							CASE 
								WHEN PR.DtaRequisicao < OC.DtaInicio THEN 1
								ELSE NULL
							END RequisicaoPecasAntesInicioServico, 
							CASE 
								WHEN PR.DtaRequisicao > OC.DtaEncerramento THEN 1
								ELSE NULL
							END RequisicaoPecasAposTerminoServico, 
							CASE 
								WHEN PR.DtaRequisicao IS NOT NULL AND 
									 OC.DtaInicio IS NULL THEN 1
								ELSE NULL
							END	OsPecasRequisitadasSemApontamentoTempo, 
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN OC.HoraReal
								ELSE NULL 
							END TempoGastoApurado, 
							'0' UsoRotinaLiberacaoVeiculo, 
							CASE 
								WHEN TO_CHAR(OA.DTA_PREVISTA, 'yyyy') - TO_CHAR(OC.DtaEncerramento, 'yyyy') > 1 THEN NULL
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) > 0 THEN 
									CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE)
								ELSE 0 
						    END TerminoServicoPrevisaoEntrega, 
						    CASE 
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) < 0.3 THEN 1
								ELSE 0
						    END PrevisaoEntregaCumpridaMesmoDia, 
						    CASE 
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) < 0.3 THEN 1
								ELSE 0
						    END TerminoServicoPrevisaoEntregaMesmoDia, 
						    CASE 
							  WHEN OC.DtaEncerramento > OA.DTA_PREVISTA THEN '1'
							  ELSE '0'
						    END EntregasComAtraso,  
						    CASE 
 							  WHEN OC.DtaInicio IS NULL THEN 1
							  ELSE 0
						    END ExclusoesFaseEntrada, 
						    CASE 
  							  WHEN OC.DtaEncerramento IS NULL THEN 1
							  ELSE 0
						    END ExclusoesFaseProducao, 
						    1 ExclusoesFaseEntrega,  
							to_char(OC.DtaInicio,'d') DiaSemanaInicioServico,
							trunc(CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) DiaTerminoServicoDiaInicioServico, 
							to_char(OC.DtaEncerramento,'d') DiaSemanaTerminoServico,
							(SELECT COUNT(*)
							 FROM GER_CALENDARIO GC
							 WHERE GC.EMPRESA = OOS.EMPRESA
							   AND GC.REVENDA = OOS.REVENDA
							   AND GC.TIPO_DA_DATA = '1'
							   AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) QtdFinaisDeSemana,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN (CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 14
								ELSE 0
						    END TempoNoturno,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN 
									((CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 14) -
									((SELECT COUNT(*)
									  FROM GER_CALENDARIO GC
									  WHERE GC.EMPRESA = OOS.EMPRESA
									    AND GC.REVENDA = OOS.REVENDA
									    AND GC.TIPO_DA_DATA = '1'
									    AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) * 20)
								ELSE null
						    END TempoNoturnoTempoFinaisDeSemana, 							
							to_char(OA.DTA_AGENDAMENTO, 'DD/MM/YYYY') DataAgendamento,		
							to_char(OA.DTA_AGENDAMENTO, 'HH24:MI') HoraAgendamento,
							to_char(cc.DTA_CONTATO, 'DD/MM/YYYY') DataCriacaoAgendamento,		
							to_char(cc.DTA_CONTATO, 'HH24:MI') HoraCriacaoAgendamento,
							to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY') DataChegadaMotorista,		
							to_char(oos.DTA_EMISSAO, 'HH24:MI') HoraChegadaMotorista ";
			}
			// Drives the 'P' branch from OFI_ORDEM_SERVICO through contact, client, attendance and
			// vehicle model to brand; these INNER JOINs drop any order missing one of them.
			// OFI_PECA_OS rows count only when TIPO_LANCAMENTO is 1 and QUANTIDADE exceeds
			// QTD_DEVOLVIDA, so a line of 3 with 3 returned is skipped. OC collapses OFI_CDT
			// entries per order and NRO_SOLICITACAO into the earliest start, the latest end and
			// the summed HORA_REAL. PR keeps the earliest requisition per launch. Both subqueries
			// group on exactly their join keys, so each part row meets at most one row of each.
			query = query + $@"   FROM OFI_ORDEM_SERVICO OOS
						INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = OOS.EMPRESA
														AND SP.REVENDA = OOS.REVENDA)
						INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA
														AND CC.REVENDA = OOS.REVENDA
														AND CC.CONTATO = OOS.CONTATO)
						INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
						LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
						LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
						INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = CC.EMPRESA
														AND OA.REVENDA = CC.REVENDA
														AND OA.CONTATO = CC.CONTATO)
						LEFT JOIN OFI_ORCAMENTO OO ON (OO.EMPRESA = OA.EMPRESA
														AND OO.REVENDA = OA.REVENDA
														AND OO.CONTATO = OA.CONTATO)
						INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
						INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA
														AND VM.MODELO = OFS.MODELO)
						INNER JOIN VEI_FAMILIA VF ON (VF.EMPRESA = VM.EMPRESA
														AND VF.FAMILIA = VM.FAMILIA)
						INNER JOIN GER_MARCA GM ON (GM.MARCA = VF.MARCA)
						LEFT JOIN SCA_ORDEM_SERVICO_DETALHE SOSD ON (SOSD.EMPRESA = OOS.EMPRESA
																								AND SOSD.REVENDA = OOS.REVENDA
																								AND SOSD.NRO_OS = OOS.NRO_OS)
						LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
						INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA
														AND OPO .REVENDA = OOS.REVENDA
														AND OPO.NRO_OS = OOS.NRO_OS
														AND OPO.QUANTIDADE > OPO.QTD_DEVOLVIDA
														AND OPO.TIPO_LANCAMENTO = 1)
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA
															AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
						LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = CC.EMPRESA
															AND FMC.REVENDA = CC.REVENDA
															AND FMC.CONTATO = CC.CONTATO)
						LEFT JOIN OFI_TIPO_SERVICO OTS ON (OTS.EMPRESA = OPO.EMPRESA
															AND OTS.REVENDA = OPO.REVENDA
															AND OTS.TIPO_SERVICO = OPO.TIPO_SERVICO)
						LEFT JOIN FAT_MOVIMENTO_VEICULO FMV on (FMV.EMPRESA = FMC.EMPRESA
															and FMV.REVENDA = FMC.REVENDA
															and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															and FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															and FMV.CONTADOR = FMC.CONTADOR
															and FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
						LEFT JOIN (SELECT MIN(OC.DTA_INICIO) DtaInicio,
										  MAX(OC.DTA_ENCERRAMENTO) DtaEncerramento,
										  SUM(OC.HORA_REAL) HoraReal,
										  OC.EMPRESA,
										  OC.REVENDA,
										  OC.NRO_OS,
										  OSO1.NRO_SOLICITACAO
								    FROM OFI_CDT OC
								    INNER JOIN OFI_SERVICO_OS OSO1 ON (OC.EMPRESA = OSO1.EMPRESA
																					AND OC.REVENDA = OSO1.REVENDA
																					AND OC.NRO_OS = OSO1.NRO_OS
																					AND OC.NRO_LANCAMENTO = OSO1.NRO_LANCAMENTO)
									GROUP BY OC.EMPRESA,
											 OC.REVENDA,
											 OC.NRO_OS,
											 OSO1.NRO_SOLICITACAO) OC ON (OC.EMPRESA = OPO.EMPRESA
																	  AND OC.REVENDA = OPO.REVENDA
																	  AND OC.NRO_OS = OPO.NRO_OS
																	  AND OC.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO)		
						LEFT JOIN (SELECT MIN(PR.DTA_REQUISICAO) DtaRequisicao,
										  PR.EMPRESA,
										  PR.REVENDA,
										  PR.NRO_OS,
										  PR.NRO_LANCAMENTO
								   FROM PEC_ROMANEIO PR 		
									GROUP BY PR.EMPRESA,
										        PR.REVENDA,
											PR.NRO_OS,
											PR.NRO_LANCAMENTO) PR ON (PR.EMPRESA = OPO.EMPRESA
																	  AND PR.REVENDA = OPO.REVENDA
																	  AND PR.NRO_OS = OPO.NRO_OS
																	  AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO)
						WHERE OOS.EMPRESA = :Empresa
						AND OOS.REVENDA = :Revenda 
						AND OOS.SITUACAO_OS IN (0,9)
						and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(DataInicio.PrimeiroDia(),isSQL_)}  
                              and {CNPUtils.DataHoraPSql(DataFim.UltimoDia(),isSQL_)} ) 

						or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(DataInicio.PrimeiroDia(),isSQL_)} 
                              and {CNPUtils.DataHoraPSql(DataFim.UltimoDia(),isSQL_)} ))
			
							UNION ALL

							SELECT 
							DISTINCT
							'S' Tipo,
							SP.NUMERO_DN DealerId,
							OA.CHASSI,
							OOS.NRO_OS Os,
							CASE 
								WHEN OA.DTA_AGENDAMENTO IS NOT NULL THEN 'S'
								ELSE 'N'
							END OsAgendamento,
							OA.PLACA,
							SCTOS.COD_TIPO_ORDEM_SERVICO TipoOs,
							CASE 
								WHEN OOS.SITUACAO_OS = 0 then ' '
								ELSE OTS.TIPO_SERVICO_OS 
							END Agrupamento,
							CASE
								WHEN (FMV.VEICULO IS NOT NULL) AND (FMV.EMPRESA = OOS.EMPRESA) AND (FMV.REVENDA = OOS.REVENDA) THEN 'Local'
								WHEN (FMV.VEICULO IS NOT NULL) AND (FMV.EMPRESA = OOS.EMPRESA) AND (FMV.REVENDA <> OOS.REVENDA) THEN 'Local-Grupo'
								ELSE 'Passagem'	
							END TipoCliente,
							OS.CATEGORIA_SERVICO Linha, 
							OSO.SERVICO Servico, 
							OM.MAODEOBRA Produto,  
							GM.NOME_MARCA Marca,
							CASE 
								WHEN OOS.SITUACAO_OS = 0 then 'Aberta'
								WHEN OOS.SITUACAO_OS = 9 then 'Fechada'
							END StatusOs,
							OPOF.TEMPO TempoPadraoSiconNet, 
							OC.HoraReal TempoGastoSiconNet, 
							null ChegadaVeiculo, 
							null SolicitacaoCredito, 
							null AutorizacaoCredito, 
							OM.DES_MAODEOBRA DescricaoServicosProprios, 
							null LiberacaoVeiculo, 
							null RespLiberacao, 
							null Mes, 
							null Ano, 
							null ChegadaVeiculoMin, 
							null AberturaOsSolCreditoMin, 
							null SolicitacaoCreditoMin, 
							null AutorizacaoCreditoMin, ";
			// The three AberturaOsInicioServico buckets test the same minute gap from emission to
			// service start: up to 60 goes to Ate1, 60 through 240 to 1a4, and above 240 to Mais4;
			// the other two stay NULL. Both bounds are inclusive, so exactly 60 appears in Ate1
			// and 1a4, 45 only in Ate1 and 241 only in Mais4. A start before emission gives a
			// negative gap, which lands in Ate1. TerminoServicoFechamentoOsAte4 keeps gaps of at
			// most 240 minutes from service end to order closing. A NULL start leaves every bucket
			// NULL.
			if (DbContext.IsSqlServer()) {
				// QtdFinaisDeSemana counts GER_CALENDARIO rows of the order's EMPRESA and REVENDA
				// with TIPO_DA_DATA '1' dated between service start and end; with either end NULL,
				// BETWEEN matches nothing and the count is 0. TempoNoturno is the day count times
				// 14, and TempoNoturnoTempoFinaisDeSemana subtracts the calendar count times 20: 3
				// days and 1 row give 42 - 20 = 22, and 1 day and 2 rows give -26. Without an end,
				// TempoNoturno is 0 but the difference is NULL. TerminoServicoPrevisaoEntrega here
				// is the positive day count from termination to forecast, otherwise 0, and NULL
				// when the forecast's year exceeds the termination's by more than one.
				query = query + $@"   CASE 
								WHEN OOS.SITUACAO_OS = 0 then FORMAT(OOS.DTA_EMISSAO, 'dd/MM/yyyy')
								ELSE FORMAT(OOS.DTA_ENCERRAMENTO, 'dd/MM/yyyy')
							END DateBase,
						    CASE 
							  WHEN FC.FISJUR = 'F' THEN
								CONCAT(SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),1,3),'.',
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),4,3),'.', 
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),7,3),'/',
										SUBSTRING(CAST(FPF.CPF AS VARCHAR(11)),10,2), ' - ', 
										FC.NOME)
							  WHEN FC.FISJUR = 'J' THEN
								CONCAT(SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),1,2),'.',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),3,3),'.', 
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),6,3),'/',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),9,4),'-',
										SUBSTRING(CAST(FPJ.CGC AS VARCHAR(14)),13,2), ' - ',
										FC.NOME)
							  ELSE FC.NOME
						    END Cliente,
							FORMAT(OOS.DTA_EMISSAO, 'dd/MM/yyyy HH:mm') AberturaOs,
							FORMAT(OO.DTA_ORCAMENTO, 'dd/MM/yyyy HH:mm') ElaboracaoOrcamento,
							FORMAT(OO.DTA_APROVACAO, 'dd/MM/yyyy HH:mm') AprovacaoOrcamento,
							FORMAT(OC.DtaInicio, 'dd/MM/yyyy HH:mm') InicioServico,
							FORMAT(PR.DtaRequisicao, 'dd/MM/yyyy HH:mm') RequisicaoPorSolicitacao,
							FORMAT(OC.DtaEncerramento, 'dd/MM/yyyy HH:mm') TerminoServico,
							FORMAT(OOS.DTA_HORA_ENCERRAMENTO, 'dd/MM/yyyy HH:mm') FechamentoOs,
							FORMAT(OA.DTA_PREVISTA, 'dd/MM/yyyy HH:mm') PrevisaoEntrega,
							FORMAT(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy HH:mm') NfEmitida,
							datediff(minute, OO.DTA_ORCAMENTO, OO.DTA_APROVACAO) ElaboracaoOrcamentoMin,
						    CASE 
								WHEN OO.DTA_APROVACAO > OC.DtaInicio THEN NULL
								ELSE datediff(minute, OO.DTA_APROVACAO, OC.DtaInicio) 
							END AprovacaoOrcamentoMin,
						    datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) AberturaOsServicoMin, 								
						    CASE
								WHEN OC.DtaInicio > PR.DtaRequisicao THEN NULL
								ELSE datediff(minute, OC.DtaInicio, PR.DtaRequisicao) 
							END InicioServicoRequisicaoMin, 
						    datediff(minute, PR.DtaRequisicao, OC.DtaEncerramento) RequisicaoServicoMin, 
						    datediff(minute, OC.DtaInicio, OC.DtaEncerramento) InicioServicoTerminoServicoMin,
  							null TerminoServicoLiberacaoVeiculoMin, 
							null LiberacaoVeiculoFechamentoOsMin, 
						    datediff(minute, OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO) TerminoServicoFechamentoOsMin,
						    CASE
							  WHEN OC.DtaInicio < OO.DTA_APROVACAO THEN 1 
							  ELSE 0
						    END InicioServicoAprovacaoOrcamento,  
  							null ServicoTerminoServicoSemNoturnoFds, 
						    CASE
  							  WHEN datediff(minute, OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO) <= 240 THEN 
								datediff(minute,  OC.DtaEncerramento, OOS.DTA_HORA_ENCERRAMENTO)
							  ELSE null
						    END TerminoServicoFechamentoOsAte4, 
						    CASE
							  WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) <= 60 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							  ELSE null
						    END AberturaOsInicioServicoAte1, 
						    CASE
							  WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) >= 60 AND
								 datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) <= 240 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							  ELSE null
						    END AberturaOsInicioServico1a4,  
						    CASE
							  WHEN datediff(minute, OOS.DTA_EMISSAO, OC.DtaInicio) > 240 THEN 
								datediff(minute,  OOS.DTA_EMISSAO, OC.DtaInicio)
							  ELSE null
						    END AberturaOsInicioServicoMais4, 
							null QtdSolicitacaoCreditoTotalOs, 
						    CASE
							  WHEN convert(varchar(10), OOS.DTA_EMISSAO, 103) =
								 convert(varchar(10), OC.DtaInicio, 103) THEN 1
							  ELSE null
						    END AberturaOsInicioServicoMesmoDia, 
						    CASE 
							  WHEN PR.DtaRequisicao < OC.DtaInicio THEN 1
							  ELSE NULL
						    END RequisicaoPecasAntesInicioServico, 
  						    CASE 
							  WHEN PR.DtaRequisicao > OC.DtaEncerramento THEN 1
							  ELSE NULL
						    END RequisicaoPecasAposTerminoServico, 
						    CASE 
							  WHEN PR.DtaRequisicao IS NOT NULL AND 
								 OC.DtaInicio IS NULL THEN 1
							  ELSE NULL
						    END OsPecasRequisitadasSemApontamentoTempo, 
						    CASE 
							  WHEN OC.DtaEncerramento IS NOT NULL THEN OC.HoraReal
							  ELSE NULL 
						    END TempoGastoApurado, 
							'0' UsoRotinaLiberacaoVeiculo, 
						    CASE 
								WHEN datediff(YEAR,OC.DtaEncerramento, OA.DTA_PREVISTA) > 1 THEN NULL
								WHEN datediff(dd,OC.DtaEncerramento,OA.DTA_PREVISTA) > 0 THEN 
									datediff(dd,OC.DtaEncerramento,OA.DTA_PREVISTA)
								ELSE 0
						    END TerminoServicoPrevisaoEntrega, 
						    CASE 
								WHEN datediff(dd,OA.DTA_PREVISTA, OC.DtaEncerramento) < 0.3 THEN 1
								ELSE 0
						    END PrevisaoEntregaCumpridaMesmoDia, 
						    CASE 
								WHEN datediff(dd,OA.DTA_PREVISTA, OC.DtaEncerramento) < 0.3 THEN 1
								ELSE 0
						    END TerminoServicoPrevisaoEntregaMesmoDia, 
						    CASE 
								WHEN OC.DtaEncerramento > OA.DTA_PREVISTA THEN '1'
								ELSE '0'
						    END EntregasComAtraso,  
						    CASE 
								WHEN OC.DtaInicio IS NULL THEN 1
								ELSE 0
						    END ExclusoesFaseEntrada, 
						    CASE 
								WHEN OC.DtaEncerramento IS NULL THEN 1
								ELSE 0
						    END ExclusoesFaseProducao, 
						    1 ExclusoesFaseEntrega, 
							DATEPART(WEEKDAY, OC.DtaInicio) DiaSemanaInicioServico,
							DATEDIFF(dd,OC.DtaInicio, OC.DtaEncerramento) DiaTerminoServicoDiaInicioServico, 
							DATEPART(WEEKDAY, OC.DtaEncerramento) DiaSemanaTerminoServico,
							(SELECT COUNT(*)
							 FROM GER_CALENDARIO GC
							 WHERE GC.EMPRESA = OOS.EMPRESA
							   AND GC.REVENDA = OOS.REVENDA
							   AND GC.TIPO_DA_DATA = '1'
							   AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) QtdFinaisDeSemana,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN datediff(dd, OC.DtaInicio, OC.DtaEncerramento) * 14
								ELSE 0
						    END TempoNoturno,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN 
									(datediff(dd, OC.DtaInicio, OC.DtaEncerramento) * 14) -
									((SELECT COUNT(*)
									  FROM GER_CALENDARIO GC
									  WHERE GC.EMPRESA = OOS.EMPRESA
									    AND GC.REVENDA = OOS.REVENDA
								        AND GC.TIPO_DA_DATA = '1'
								        AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) * 20)
								ELSE null
						    END TempoNoturnoTempoFinaisDeSemana, 
							CASE
								WHEN OA.DTA_AGENDAMENTO > 1THEN convert(varchar(10), OA.DTA_AGENDAMENTO, 103) 
								ELSE ''
							END DataAgendamento,
							CASE
								WHEN OA.DTA_AGENDAMENTO > 1 THEN format(OA.DTA_AGENDAMENTO, 'HH:mm') 
								ELSE ''
							END HoraAgendamento,
							convert(varchar(10), CC.DTA_CONTATO, 103) DataCriacaoAgendamento,
							format(CC.DTA_CONTATO, 'HH:mm') HoraCriacaoAgendamento,
							convert(varchar(10), OOS.DTA_EMISSAO, 103) DataChegadaMotorista,
							format(OOS.DTA_EMISSAO, 'HH:mm') HoraChegadaMotorista ";
			} else if (DbContext.IsOracle())
			{
				// Oracle fragment for the 'S' branch, matching the column order of the 'P' Oracle
				// fragment. The two MesmoDia forecast flags subtract termination from forecast in
				// fractional days and give 1 below 0.3, about 7.2 hours. A termination 6 hours
				// before the forecast gives 0.25 and flags 1, one 12 hours before gives 0.5 and
				// flags 0, and any termination after the forecast is negative and flags 1.
				// DataAgendamento and the other to_char columns return NULL for a NULL source
				// rather than ''.
				query = query + @"   to_char(CASE 
										WHEN OOS.SITUACAO_OS = 0 then OOS.DTA_EMISSAO
										ELSE OOS.DTA_ENCERRAMENTO
									END, 'dd/MM/yyyy') DateBase,
							CASE 
							  WHEN FC.FISJUR = 'F' THEN
								  SUBSTR(FPF.CPF,1,3) || '.' ||
								  SUBSTR(FPF.CPF,4,3) || '.' ||
								  SUBSTR(FPF.CPF,7,3) || '-' ||
								  SUBSTR(FPF.CPF,10,2) || ' - ' ||
								  FC.NOME
							  WHEN FC.FISJUR = 'J' THEN
								  SUBSTR(FPJ.CGC,1,2) || '.' ||
								  SUBSTR(FPJ.CGC,3,3) || '.' ||
								  SUBSTR(FPJ.CGC,6,3) || '/' ||
								  SUBSTR(FPJ.CGC,9,4) || '-' ||
								  SUBSTR(FPJ.CGC,13,2) || ' - ' ||
								  FC.NOME
							  ELSE FC.NOME
						    END Cliente,
						    TO_CHAR(OOS.DTA_EMISSAO, 'dd/MM/yyyy HH:mm') AberturaOs,
							TO_CHAR(OO.DTA_ORCAMENTO, 'dd/MM/yyyy HH:mm') ElaboracaoOrcamento,
							TO_CHAR(OO.DTA_APROVACAO, 'dd/MM/yyyy HH:mm') AprovacaoOrcamento,
							TO_CHAR(OC.DtaInicio, 'dd/MM/yyyy HH:mm') InicioServico,
							TO_CHAR(PR.DtaRequisicao, 'dd/MM/yyyy HH:mm') RequisicaoPorSolicitacao,
							TO_CHAR(OC.DtaEncerramento, 'dd/MM/yyyy HH:mm') TerminoServico,
							TO_CHAR(OOS.DTA_HORA_ENCERRAMENTO, 'dd/MM/yyyy HH:mm') FechamentoOs,
							TO_CHAR(OA.DTA_PREVISTA, 'dd/MM/yyyy HH:mm') PrevisaoEntrega,
							TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'dd/MM/yyyy HH:mm') NfEmitida,
							trunc((CAST(OO.DTA_APROVACAO AS DATE) - CAST(OO.DTA_ORCAMENTO AS DATE)) * 1440) ElaboracaoOrcamentoMin,
							CASE 
								WHEN OO.DTA_APROVACAO > OC.DtaInicio THEN NULL
								ELSE trunc((CAST(OC.DtaInicio AS DATE) - CAST(OO.DTA_APROVACAO AS DATE)) * 1440)
							END AprovacaoOrcamentoMin,
							trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) AberturaOsServicoMin, 								
							CASE
								WHEN OC.DtaInicio > PR.DtaRequisicao THEN NULL
								ELSE trunc((CAST(PR.DtaRequisicao AS DATE) - CAST(OC.DtaInicio AS DATE)) * 1440)
							END InicioServicoRequisicaoMin, 
							trunc((CAST(OC.DtaEncerramento AS DATE) - CAST(PR.DtaRequisicao AS DATE)) * 1440) RequisicaoServicoMin, 
							trunc((CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 1440) InicioServicoTerminoServicoMin,
							null TerminoServicoLiberacaoVeiculoMin, 
							null LiberacaoVeiculoFechamentoOsMin, 
							trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440) TerminoServicoFechamentoOsMin,
							CASE
								WHEN OC.DtaInicio < OO.DTA_APROVACAO THEN 1
								ELSE 0
							END InicioServicoAprovacaoOrcamento,
							null ServicoTerminoServicoSemNoturnoFds, 
							CASE
								WHEN trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440) <= 240 THEN
									trunc((CAST(OOS.DTA_HORA_ENCERRAMENTO AS DATE) - CAST(OC.DtaEncerramento AS DATE)) * 1440)
								ELSE null
							END TerminoServicoFechamentoOsAte4,
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) -CAST(OOS.DTA_EMISSAO AS DATE)) *1440) <= 60 THEN
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServicoAte1,
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) -CAST(OOS.DTA_EMISSAO AS DATE)) *1440) >= 60 AND
									 trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440) <= 240 THEN
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServico1a4,
							CASE
								WHEN trunc((CAST(OC.DtaInicio AS DATE) -CAST(OOS.DTA_EMISSAO AS DATE)) *1440) > 240 THEN
									trunc((CAST(OC.DtaInicio AS DATE) - CAST(OOS.DTA_EMISSAO AS DATE)) * 1440)
								ELSE null
							END AberturaOsInicioServicoMais4,
							null QtdSolicitacaoCreditoTotalOs, 
							CASE
								WHEN to_date(OOS.DTA_EMISSAO) =
									 to_date(OC.DtaInicio) THEN 1
								ELSE null
							END AberturaOsInicioServicoMesmoDia,
							CASE
								WHEN PR.DtaRequisicao < OC.DtaInicio THEN 1
								ELSE NULL
							END RequisicaoPecasAntesInicioServico,
							CASE
								WHEN PR.DtaRequisicao > OC.DtaEncerramento THEN 1
								ELSE NULL
							END RequisicaoPecasAposTerminoServico,
							CASE
								WHEN PR.DtaRequisicao IS NOT NULL AND
									 OC.DtaInicio IS NULL THEN 1
								ELSE NULL
							END OsPecasRequisitadasSemApontamentoTempo,
							CASE
								WHEN OC.DtaEncerramento IS NOT NULL THEN OC.HoraReal
								ELSE NULL
							END TempoGastoApurado, 
							'0' UsoRotinaLiberacaoVeiculo, 
							CASE
								WHEN TO_CHAR(OA.DTA_PREVISTA, 'yyyy') - TO_CHAR(OC.DtaEncerramento, 'yyyy') > 1 THEN NULL
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) > 0 THEN 
									CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE)
								ELSE 0
							END TerminoServicoPrevisaoEntrega,
							CASE
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) < 0.3 THEN 1
								ELSE 0
							END PrevisaoEntregaCumpridaMesmoDia,
							CASE
								WHEN CAST(OA.DTA_PREVISTA AS DATE) - CAST(OC.DtaEncerramento AS DATE) < 0.3 THEN 1
								ELSE 0
							END TerminoServicoPrevisaoEntregaMesmoDia,
							CASE
							  WHEN OC.DtaEncerramento > OA.DTA_PREVISTA THEN '1'
							  ELSE '0'
							END EntregasComAtraso,
							CASE
 							  WHEN OC.DtaInicio IS NULL THEN 1
							  ELSE 0
							END ExclusoesFaseEntrada,
							CASE
								WHEN OC.DtaEncerramento IS NULL THEN 1
							  ELSE 0
							END ExclusoesFaseProducao,
							1 ExclusoesFaseEntrega,  
							to_char(OC.DtaInicio, 'd') DiaSemanaInicioServico,
							trunc(CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) DiaTerminoServicoDiaInicioServico, 
							to_char(OC.DtaEncerramento, 'd') DiaSemanaTerminoServico,
							(SELECT COUNT(*)
							 FROM GER_CALENDARIO GC
							 WHERE GC.EMPRESA = OOS.EMPRESA
							   AND GC.REVENDA = OOS.REVENDA
							   AND GC.TIPO_DA_DATA = '1'
							   AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) QtdFinaisDeSemana,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN (CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 14
								ELSE 0
						    END TempoNoturno,
							CASE 
								WHEN OC.DtaEncerramento IS NOT NULL THEN 
									((CAST(OC.DtaEncerramento AS DATE) - CAST(OC.DtaInicio AS DATE)) * 14) -
									((SELECT COUNT(*)
									  FROM GER_CALENDARIO GC
									  WHERE GC.EMPRESA = OOS.EMPRESA
									    AND GC.REVENDA = OOS.REVENDA
									    AND GC.TIPO_DA_DATA = '1'
									    AND GC.DTA_CALENDARIO BETWEEN OC.DtaInicio and OC.DtaEncerramento) * 20)
								ELSE null
						    END TempoNoturnoTempoFinaisDeSemana, 							
							to_char(OA.DTA_AGENDAMENTO, 'DD/MM/YYYY') DataAgendamento,		
							to_char(OA.DTA_AGENDAMENTO, 'HH24:MI') HoraAgendamento,
							to_char(cc.DTA_CONTATO, 'DD/MM/YYYY') DataCriacaoAgendamento,		
							to_char(cc.DTA_CONTATO, 'HH24:MI') HoraCriacaoAgendamento,
							to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY') DataChegadaMotorista,		
							to_char(oos.DTA_EMISSAO, 'HH24:MI') HoraChegadaMotorista ";
			}
			// The 'S' branch repeats the order, client, vehicle and brand joins of the 'P' branch
			// but fans out by OFI_SERVICO_OS. OFI_SERVICO is required, while OFI_MAODEOBRA,
			// OFI_PROGRAMACAO_OFICINA and OFI_TIPO_SERVICO are optional. Here OC groups OFI_CDT
			// per launch and service, and PR takes the earliest requisition among OFI_PECA_OS
			// lines that share the service's NRO_SOLICITACAO; each is grouped on its join keys, so
			// a service row meets at most one of each. The final ORDER BY sorts the whole union by
			// order number, branch letter and Produto, so an order's 'P' rows precede its 'S'
			// rows.
			query = query + $@"   FROM OFI_ORDEM_SERVICO OOS
						INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = OOS.EMPRESA
														AND SP.REVENDA = OOS.REVENDA)
						INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA
														AND CC.REVENDA = OOS.REVENDA
														AND CC.CONTATO = OOS.CONTATO)
						INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
						LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
						LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
						INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = CC.EMPRESA
														AND OA.REVENDA = CC.REVENDA
														AND OA.CONTATO = CC.CONTATO)
						LEFT JOIN OFI_ORCAMENTO OO ON (OO.EMPRESA = OA.EMPRESA
														AND OO.REVENDA = OA.REVENDA
														AND OO.CONTATO = OA.CONTATO)
						INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
						INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA
														AND VM.MODELO = OFS.MODELO)
						INNER JOIN VEI_FAMILIA VF ON (VF.EMPRESA = VM.EMPRESA
														AND VF.FAMILIA = VM.FAMILIA)
						INNER JOIN GER_MARCA GM ON (GM.MARCA = VF.MARCA)
						LEFT JOIN SCA_ORDEM_SERVICO_DETALHE SOSD ON (SOSD.EMPRESA = OOS.EMPRESA
																								AND SOSD.REVENDA = OOS.REVENDA
																								AND SOSD.NRO_OS = OOS.NRO_OS)
						LEFT JOIN SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
						INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA
														AND OSO .REVENDA = OOS.REVENDA
														AND OSO.NRO_OS = OOS.NRO_OS)
						INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSO.EMPRESA
														AND OS.SERVICO = OSO.SERVICO)
						LEFT JOIN OFI_MAODEOBRA OM ON (OM.EMPRESA = OS.EMPRESA
														AND OM.MAODEOBRA = OS.MAODEOBRA)
						LEFT JOIN OFI_PROGRAMACAO_OFICINA OPOF ON (OPOF.EMPRESA = OSO.EMPRESA
																AND OPOF.REVENDA = OSO.REVENDA
																AND OPOF.NRO_OS = OSO.NRO_OS
																AND OPOF.NRO_LANCAMENTO_OS = OSO.NRO_LANCAMENTO)
						LEFT JOIN OFI_TIPO_SERVICO OTS ON (OTS.EMPRESA = OSO.EMPRESA
															AND OTS.REVENDA = OSO.REVENDA
															AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO)		
						LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = CC.EMPRESA
															AND FMC.REVENDA = CC.REVENDA
															AND FMC.CONTATO = CC.CONTATO)
						LEFT JOIN FAT_MOVIMENTO_VEICULO FMV on (FMV.EMPRESA = FMC.EMPRESA
															and FMV.REVENDA = FMC.REVENDA
															and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															and FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															and FMV.CONTADOR = FMC.CONTADOR
															and FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
						LEFT JOIN (SELECT   MIN(OC.DTA_INICIO) DtaInicio,
											MAX(OC.DTA_ENCERRAMENTO) DtaEncerramento,
											SUM(OC.HORA_REAL) HoraReal,
											OC.EMPRESA,
											OC.REVENDA,
											OC.NRO_OS,
											OC.NRO_LANCAMENTO,
											OC.SERVICO
						FROM OFI_CDT OC
						GROUP BY OC.EMPRESA,
								OC.REVENDA,
								OC.NRO_OS,
								OC.NRO_LANCAMENTO,
								OC.SERVICO) OC ON (OC.EMPRESA = OSO.EMPRESA
												AND OC.REVENDA = OSO.REVENDA
												AND OC.NRO_OS = OSO.NRO_OS
												AND OC.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO
												AND OC.SERVICO = OSO.SERVICO)		
						LEFT JOIN (SELECT MIN(PR.DTA_REQUISICAO) DtaRequisicao,
										  PR.EMPRESA,
										  PR.REVENDA,
										  PR.NRO_OS,
										  OPO2.NRO_SOLICITACAO
								   FROM PEC_ROMANEIO PR 
								   INNER JOIN OFI_PECA_OS OPO2 ON (OPO2.EMPRESA = PR.EMPRESA
																AND OPO2.REVENDA = PR.REVENDA
																AND OPO2.NRO_OS = PR.NRO_OS
																AND OPO2.NRO_LANCAMENTO = PR.NRO_LANCAMENTO)
								   GROUP BY PR.EMPRESA,
										    PR.REVENDA,
										    PR.NRO_OS,
										    OPO2.NRO_SOLICITACAO ) PR ON (PR.EMPRESA = OSO.EMPRESA
																					AND PR.REVENDA = OSO.REVENDA
																					AND PR.NRO_OS = OSO.NRO_OS
																					AND PR.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
						WHERE OOS.EMPRESA = :Empresa
						AND OOS.REVENDA = :Revenda
						AND OOS.SITUACAO_OS IN (0,9)

						and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(DataInicio.PrimeiroDia(),isSQL_)}  
                              and {CNPUtils.DataHoraPSql(DataFim.UltimoDia(),isSQL_)} ) 

						or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(DataInicio.PrimeiroDia(),isSQL_)} 
                              and {CNPUtils.DataHoraPSql(DataFim.UltimoDia(),isSQL_)} )) 

						ORDER BY Os, TIPO, PRODUTO";

		// Hands the finished text together with filtro to ObterListaScalar and returns its list
		// unchanged. The SQL string is rebuilt on every call, so the engine checks and the eight
		// bound conversions repeat each time.
		return DbContext.ObterListaScalar<ScaRelBiFluxoOficinaResult>(query, filtro);
    }
}
