/*
 * Builds and runs one SQL report of workshop service orders for a billing extract, returning a
 * list of ScaRelBiFatOficinaResult. The single method assembles a long query piece by piece,
 * switching date, text and interval expressions between SQL Server and Oracle syntax as DbContext
 * reports. The query unions two branches with the same column list inside a derived table, one
 * branch giving part lines and the other labor lines, and an outer select then computes the final
 * columns. The filter travels with the SQL, which carries the :Empresa and :Revenda placeholders,
 * to DbContext.ObterListaScalar together with the optional transaction.
 */
using System.Data;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Utils.CNPComponentes;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Holds no fields of its own; the method works through DbContext and ConexaoDat and keeps no
	/// state between calls.
	/// </summary>
	public class ScaRelBiFatOficinaModulo : BaseModulo
	{
		/// <summary>
		/// The string is appended in a fixed order: the outer select and the head of the first
		/// branch, dialect fragments, the first branch's joins and date filter, the union, the
		/// second branch built the same way, then the close of the derived table and the sort.
		/// UNION pairs columns by position, not by alias. A new column therefore has to go into
		/// both branches at the same position, and into the outer select list if it is to be
		/// returned.
		/// </summary>
		public List<ScaRelBiFatOficinaResult> ObterDadosRelBiFatOficina(ScaRelBiRequest filtro, IDbTransaction transaction = null)
		{
			// The flag is only passed to DataHoraPSql to render the date bounds. Any database that
			// is not SQL Server counts as Oracle here, while the dialect fragments below test
			// IsSqlServer and IsOracle separately.
			var tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
			// DtaInicio and DtaFim are read only in the period conditions at the end of each
			// branch, through PrimeiroDia and UltimoDia.
			var DataInicial = filtro.DtaInicio;
			var DataFinal = filtro.DtaFim;

			// The outer select finishes the values from derived table t. TotalGeral adds the four
			// per-OS totals (90 + 0 + 40 + 120 = 250), and FaturamentoLiquido subtracts the taxes
			// from the charged value. StatusOS turns 0 into 'Aberta' and 9 into 'Fechada e
			// Faturada'. TipoDoCliente is 'Local' when a vehicle invoice line exists with the OS's
			// company and dealer, 'Local-Grupo' when only the company matches, and 'Passagem'
			// otherwise, including when no vehicle line joined. Empresa and Revenda are selected
			// inside t only to feed that test.
			var strSql = @"
					select
							DealerId,
							DateBase,
							Concessionaria,
							IdentificacaoVeiculo,
							Modelo,
							AnoFabricacao,
							Cliente,
							ClienteCodigo,
							Os,
							TipoOS,
							NomeMotorista,
							CelularMotorista,
							TotalMercadorias,
							TotalCombustiveisLubrificantes,
							TotalServicosTerceiros,
							TotalServicosProprios,
							(TotalMercadorias + TotalCombustiveisLubrificantes + TotalServicosTerceiros + TotalServicosProprios) TotalGeral,
							DescricaoServicosProprios,
							TempoPrevisto,
							TempoAplicado,
							SiglaMecanico,	
							ValorCobrado,
							ValorCobrado - ValorImpostos FaturamentoLiquido,	
							ValorImpostos,
							Linha,
							Produto,
							QuantidadeItem,
							DataAbertura,
							HorarioAbertura,
							Km,
							Cidade,
							Agrupamento,
							FilialDeb,
							DeptoDeb,
							DeptoCred,
							DataFechamentoOS,
							case
								when StatusOS = 0 then 'Aberta'
								when StatusOS = 9 then 'Fechada e Faturada'
								else ''
							end	StatusOS,
							HorarioFechamentoOS,
							SkillCode,
							LocalSkillCode,
							case
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda = Revenda) then 'Local'
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda != Revenda) then 'Local-Grupo'
								else 'Passagem'
							end TipoDoCliente,	
							Vendedor,
							NumeroSerieNF,
							Garantia,
							EntradaAteSaidaOficinaEmDias,
							AberturaAteFechamentoOsEmDias,
							HorAbertOsAteHorFechamOsEmHoras,
							Marca,
							Endereco,
							Numero,
							Bairro,
							Complemento,
							Uf,
							Cep,
							Pais,
							Telefone,
							FaturamentoMes,
							OrigemVenda
						from
							(select distinct
								spr.NUMERO_DN DealerId,	
								case 
									when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
									else oos.DTA_ENCERRAMENTO
								end DateBase,	
								spr.NUMERO_DN Concessionaria,
								ofs.CHASSI IdentificacaoVeiculo,
								vmd.DES_MODELO Modelo,
								ofs.ANO_FABRICACAO AnoFabricacao,
								fcl.NOME Cliente,
								fcl.CLIENTE ClienteCodigo,
								oos.NRO_OS Os,
								sctos.COD_TIPO_ORDEM_SERVICO TipoOS,
								fcm.NOME NomeMotorista,
								" + SQLConcatCampos(ConexaoDat.BancoDados, "fcm.DDD_CELULAR", "' '", "fcm.CELULAR") + @" CelularMotorista,	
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
									and ssoso.NRO_OS = oos.NRO_OS) TotalServicosProprios,
								pie.DES_ITEM_ESTOQUE DescricaoServicosProprios,		
								null TempoPrevisto,
								null TempoAplicado,
								case
									when opos.TIPO_SERVICO = 'CKL' then mec.SIGLA_MEC
									else null
								end SiglaMecanico,
								coalesce(fmi.VAL_TOTAL_REAL_ITEM, 0) ValorCobrado,								
								coalesce(fmi.VAL_ICMS, 0) + coalesce(fmi.VAL_IPI, 0) ValorImpostos,								
								pie.CATEGORIA Linha,								
								pie.ITEM_ESTOQUE_PUB Produto,
								opos.QUANTIDADE QuantidadeItem,";
								// The first branch gives one row per part line of an OS. DateBase
								// is the emission date for status 0 and the closing date
								// otherwise. The four correlated subqueries total the whole OS, so
								// every row of one OS repeats them. Each sums quantity times unit
								// price minus discount, e.g. 2 × (50 − 5) = 90, and coalesce turns
								// an OS with no matching lines into 0. Parts are split by category
								// identification 'P' versus 'C' or 'L', and services by request
								// type 2 versus 1. Only 'CKL' lines carry a mechanic code, and a
								// missing ICMS or IPI counts as 0.
								if (DbContext.IsSqlServer())
								{
									// Style 103 renders the date as dd/mm/yyyy, and format with
									// 'HH:mm' gives a 24-hour time, so a 14:05 emission shows
									// '14:05'.
									strSql += @" 		convert(varchar(10), oos.DTA_EMISSAO, 103) DataAbertura,								
								format(oos.DTA_EMISSAO, 'HH:mm') HorarioAbertura, ";
								}
								else if (DbContext.IsOracle())
								{
									// HH24 keeps the 24-hour clock, so the Oracle text has the
									// same shape as the SQL Server text and 14:05 is not shown as
									// 02:05.
									strSql += @"		to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY') DataAbertura,		
								to_char(oos.DTA_EMISSAO, 'HH24:MI') HorarioAbertura, ";
								}
								// Agrupamento repeats the OS type code. Each fragment ends with a
								// comma because the next fragment continues the same select list.
								strSql += @"			oat.KILOMETRAGEM Km,
								fcl.MUNICIPIO_ENTREGA Cidade,
								sctos.COD_TIPO_ORDEM_SERVICO Agrupamento,

								oos.EMPRESA Empresa,
								oos.REVENDA Revenda,
								oos.REVENDA FilialDeb,		
								oos.DEPARTAMENTO_DEBITO DeptoDeb,
								oos.DEPARTAMENTO_CREDITO DeptoCred,								
								oos.SITUACAO_OS StatusOS, ";
								// The closing date and time use the same formats as the opening
								// ones; a null DTA_HORA_ENCERRAMENTO gives null in both columns.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 	convert(varchar(10), oos.DTA_HORA_ENCERRAMENTO, 103) DataFechamentoOS,								
								format(oos.DTA_HORA_ENCERRAMENTO, 'HH:mm') HorarioFechamentoOS, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		to_char(oos.DTA_HORA_ENCERRAMENTO, 'DD/MM/YYYY') DataFechamentoOS,
								to_char(oos.DTA_HORA_ENCERRAMENTO, 'HH24:MI') HorarioFechamentoOS, ";
								}
								// SkillCode and LocalSkillCode stay null for part rows and are
								// filled only in the labor branch. The three fmv columns feed the
								// outer TipoDoCliente case.
								strSql += @"			null SkillCode,
								null LocalSkillCode,
								fmv.VEICULO TipoDoCliente,
								fmv.EMPRESA EmpresaVenda,
								fmv.REVENDA RevendaVenda,
								fvd.SIGLA_CONSULTOR Vendedor,
								fmc.NUMERO_NOTA_FISCAL NumeroSerieNF,
								sdg.NRO_RR Garantia, ";
								// Both dialects measure from emission to the closing date and
								// time, and both day columns use the same expression.
								if (DbContext.IsSqlServer())
								{
									// datediff counts boundaries crossed, so 23:00 one day to
									// 01:00 the next gives 1 day and 2 hours.
									strSql += @" 		datediff(day, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) EntradaAteSaidaOficinaEmDias,
								datediff(day, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) AberturaAteFechamentoOsEmDias,
								datediff(hour, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) HorAbertOsAteHorFechamOsEmHoras, ";
								}
								else if (DbContext.IsOracle())
								{
									// When both values are DATE, subtracting them yields days as a
									// fraction. The interval's day part counts whole 24-hour
									// periods, and the hours are that fraction times 24,
									// truncated. So 23:00 to 01:00 the next day gives 0 days and 2
									// hours, and a 36-hour gap gives 1 day and 36 hours.
									strSql += @"		extract(day from NUMTODSINTERVAL(oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO, 'DAY')) EntradaAteSaidaOficinaEmDias,
								extract(day from NUMTODSINTERVAL(oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO, 'DAY')) AberturaAteFechamentoOsEmDias,		
								trunc((oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO) * 24) HorAbertOsAteHorFechamOsEmHoras, ";
								}
								strSql += @"			mar.NOME_MARCA Marca,
								fcl.LOGRADOURO_ENTREGA Endereco, ";
								// Numero is everything after the first comma of the street line,
								// so 'Rua A, 123' gives ' 123' with its leading space. With no
								// comma the position function returns 0, the start becomes 1, and
								// the whole street line comes back.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 		SUBSTRING(fcl.LOGRADOURO_ENTREGA, CHARINDEX(',', fcl.LOGRADOURO_ENTREGA) + 1, LEN(fcl.LOGRADOURO_ENTREGA)) Numero, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		SUBSTR(fcl.LOGRADOURO_ENTREGA, INSTR(fcl.LOGRADOURO_ENTREGA, ',') + 1, LENGTH(fcl.LOGRADOURO_ENTREGA)) Numero, ";
								}
								strSql += @"			fcl.BAIRRO_ENTREGA Bairro,
								fcl.COMPLEMENTO_ENTREGA Complemento,
								fcl.UF_ENTREGA Uf, ";
								// SQL Server strips hyphens, inserts '-' before the sixth
								// character, then inserts '.' before the third, so '12345-678' or
								// '12345678' becomes '12.345-678'. The insert at 6 is done first
								// so its position is counted on the bare digits.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 		STUFF(STUFF(REPLACE(fcl.CEP_ENTREGA, '-', ''), 6, 0, '-'), 3, 0, '.') Cep, ";
								}
								else if (DbContext.IsOracle())
								{
									// Oracle rewrites only a value of exactly eight digits, so
									// '12345678' becomes '12345-678'. Any other value, including
									// one that already holds a hyphen, is returned unchanged.
									strSql += @"		REGEXP_REPLACE(fcl.CEP_ENTREGA, '^(\d{5})(\d{3})$', '\1-\2') Cep, ";
								}
								// Pais is a fixed literal. The FaturamentoMes case opened here is
								// completed by the dialect's month test and the else that follows.
								strSql += @"			'BRASIL' Pais,
								fcl.TELEFONE Telefone,
								case ";
								// The test compares only the month numbers of emission and
								// closing. A null closing date makes the comparison unknown, so
								// the row falls to 'NÃO'.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 			when month(oos.DTA_EMISSAO) = month(oos.DTA_HORA_ENCERRAMENTO) then 'SIM' ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"			when extract(month FROM oos.DTA_EMISSAO) = extract(month from oos.DTA_HORA_ENCERRAMENTO) then 'SIM' ";
								}
								// In OrigemVenda the first match wins: a workshop schedule row for
								// the contact gives 'Agendamento', a request of type 'CHL' gives
								// 'Checkist', a budget with an origin OS gives 'Venda Perdida',
								// and anything else gives 'Agendamento'. Only requests not in
								// situation 8 join. The invoice header and item joins are inner
								// and matched on the part's stock item, so an OS without such an
								// invoice line yields no part rows.
								strSql += @"			else 'NÃO'		
								end FaturamentoMes,
								case
									when opo.NRO_OS is not null then 'Agendamento'
									when sol.TIPO_SERVICO = 'CHL' then 'Checkist'
									when oor.NRO_OS_ORIGEM is not null then 'Venda Perdida'
									else 'Agendamento'	
								end OrigemVenda
							from OFI_ORDEM_SERVICO oos
							inner join OFI_SOLICITACAO sol on
								(sol.EMPRESA = oos.EMPRESA
								and sol.REVENDA = oos.REVENDA
								and sol.CONTATO = oos.CONTATO
								and sol.SITUACAO <> 8)
							left join OFI_ORCAMENTO oor on
								(oor.EMPRESA = sol.EMPRESA
								and oor.REVENDA = sol.REVENDA
								and oor.NRO_ORCAMENTO = sol.NRO_ORCAMENTO)
							left join OFI_PROGRAMACAO_OFICINA opo on
								(opo.EMPRESA = oos.EMPRESA
								and opo.REVENDA = oos.REVENDA
								and oos.CONTATO = opo.CONTATO)
							inner join OFI_PECA_OS opos on
								(opos.EMPRESA = sol.EMPRESA
								and opos.REVENDA = sol.REVENDA
								and opos.CONTATO = sol.CONTATO
								and opos.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
							left join PEC_ITEM_ESTOQUE pie on
								(pie.EMPRESA = opos.EMPRESA
								and pie.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)							
							left join SCA_ORDEM_SERVICO_MOTORISTA sosm on
								(sosm.EMPRESA = oos.EMPRESA
								and sosm.REVENDA = oos.REVENDA
								and sosm.CONTATO = oos.CONTATO)
							left join FAT_CLIENTE fcm on (fcm.CLIENTE = sosm.MOTORISTA)
							inner join OFI_ATENDIMENTO oat on
								(oat.EMPRESA = oos.EMPRESA
								and oat.REVENDA = oos.REVENDA
								and oat.CONTATO = oos.CONTATO)
							inner join OFI_FICHA_SEGUIMENTO ofs on
								(ofs.CHASSI = oat.CHASSI)	
							left join VEI_MODELO vmd on
								(vmd.EMPRESA = ofs.EMPRESA
								and vmd.MODELO = ofs.MODELO)
							left join VEI_FAMILIA vfm on
								(vfm.EMPRESA = vmd.EMPRESA
								and vfm.FAMILIA = vmd.FAMILIA)	
							inner join GER_MARCA mar on
								(mar.MARCA = vfm.MARCA)
							inner join CAC_CONTATO cac on
								(cac.EMPRESA = oos.EMPRESA
								and cac.REVENDA = oos.REVENDA
								and cac.CONTATO = oos.CONTATO)
							inner join FAT_CLIENTE fcl on
								(fcl.CLIENTE = cac.CLIENTE)
							inner join SCA_PARAMETRO spr  on
								(spr.EMPRESA = oos.EMPRESA
								and spr.REVENDA = oos.REVENDA)
							left join OFI_MECANICO mec on
								(mec.EMPRESA = opos.EMPRESA
								and mec.REVENDA = opos.REVENDA
								and mec.MECANICO = opos.MECANICO)
							inner join FAT_MOVIMENTO_CAPA fmc on
								(fmc.EMPRESA = oos.EMPRESA
								and fmc.REVENDA = oos.REVENDA
								and fmc.CONTATO = oos.CONTATO)
							inner join FAT_MOVIMENTO_ITEM fmi on
								(fmi.EMPRESA = fmc.EMPRESA
								and fmi.REVENDA = fmc.REVENDA
								and fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmi.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
								and fmi.CONTADOR = fmc.CONTADOR
								and fmi.ITEM_ESTOQUE = pie.ITEM_ESTOQUE)							
							left join SCA_ORDEM_SERVICO_DETALHE sosd on
								(sosd.EMPRESA = oos.EMPRESA
								and sosd.REVENDA = oos.REVENDA
								and sosd.NRO_OS = oos.NRO_OS)
							left join SCA_CAD_TIPO_ORDEM_SERVICO sctos on
								(sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)
							left join FAT_VENDEDOR fvd on
								(fvd.EMPRESA = oat.EMPRESA
								and fvd.REVENDA = oat.REVENDA
								and fvd.VENDEDOR = oat.VENDEDOR)
							left join SCA_DADOS_GARANTIA sdg on
								(sdg.EMPRESA = oos.EMPRESA
								and sdg.REVENDA = oos.REVENDA
								and sdg.NRO_OS = oos.NRO_OS
								and sdg.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)	
							left join FAT_MOVIMENTO_VEICULO fmv on
								(fmv.EMPRESA = fmc.EMPRESA
								and fmv.REVENDA = fmc.REVENDA
								and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmv.CONTADOR = fmc.CONTADOR
								and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
							where
								oos.EMPRESA = :Empresa
								and oos.REVENDA = :Revenda
								and oos.SITUACAO_OS in (0,9)";

								// Either the emission date or the closing date must fall between
								// DataInicial.PrimeiroDia() and DataFinal.UltimoDia(), each
								// rendered as a literal for tipoBanco by DataHoraPSql. The outer
								// parentheses keep the OR under the company, dealer and status 0
								// or 9 conditions.
								strSql += $@"     and (( oos.DTA_EMISSAO BETWEEN  {DataHoraPSql(DataInicial.PrimeiroDia(), tipoBanco)}  
                              and {DataHoraPSql(DataFinal.UltimoDia(), tipoBanco)} ) ";
								strSql += $@"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {DataHoraPSql(DataInicial.PrimeiroDia(), tipoBanco)} 
                              and {DataHoraPSql(DataFinal.UltimoDia(), tipoBanco)} ))";
								// UNION, not UNION ALL, drops rows that are identical across the
								// two branches. The second branch gives one row per labor line and
								// keeps the same four OS totals. It takes the description and code
								// from the labor record and uses the service quantity as both
								// TempoPrevisto and QuantidadeItem. TempoAplicado sums the real
								// hours in OFI_CDT for the same OS and service and is null when
								// there are none. ValorCobrado and the ISSQN tax come from the
								// invoice service line.
								strSql += @"
						union		
							select distinct	
								spr.NUMERO_DN DealerId,	
								case 
									when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
									else oos.DTA_ENCERRAMENTO
								end DateBase,	
								spr.NUMERO_DN Concessionaria,
								ofs.CHASSI IdentificacaoVeiculo,
								vmd.DES_MODELO Modelo,
								ofs.ANO_FABRICACAO AnoFabricacao,
								fcl.NOME Cliente,
								fcl.CLIENTE ClienteCodigo,
								oos.NRO_OS Os,
								sctos.COD_TIPO_ORDEM_SERVICO TipoOS,
								fcm.NOME NomeMotorista,
								" + SQLConcatCampos(ConexaoDat.BancoDados, "fcm.DDD_CELULAR", "' '", "fcm.CELULAR") + @" CelularMotorista,	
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
									and ssoso.NRO_OS = oos.NRO_OS) TotalServicosProprios,
								omo.DES_MAODEOBRA DescricaoServicosProprios,
								oso.QUANTIDADE TempoPrevisto,
								(select distinct
									sum(sscdt.HORA_REAL)
								from
									OFI_CDT sscdt
								where
									sscdt.EMPRESA = :Empresa
										and sscdt.REVENDA = :Revenda
									and sscdt.NRO_OS = oso.NRO_OS
									and sscdt.SERVICO = oso.SERVICO) TempoAplicado,
								case
									when oso.TIPO_SERVICO = 'CKL' then mec.SIGLA_MEC
									else null
								end SiglaMecanico,
								coalesce(fms.VAL_REAL_TOTAL, 0) ValorCobrado,
								coalesce(fms.VAL_ISSQN, 0) ValorImpostos,
								osr.CATEGORIA_SERVICO Linha,
								omo.MAODEOBRA Produto,
								oso.QUANTIDADE QuantidadeItem,";
								// The date and time fragments repeat the first branch's, so the
								// union combines text in identical formats.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 	convert(varchar(10), oos.DTA_EMISSAO, 103) DataAbertura,										
						    format(oos.DTA_EMISSAO, 'HH:mm') HorarioAbertura, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"        to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY') DataAbertura,		
								to_char(oos.DTA_EMISSAO, 'HH24:MI') HorarioAbertura, ";
								}
								strSql += @"			oat.KILOMETRAGEM Km,
								fcl.MUNICIPIO_ENTREGA Cidade,
								sctos.COD_TIPO_ORDEM_SERVICO Agrupamento,
								oos.EMPRESA Empresa,
								oos.REVENDA Revenda,
								oos.REVENDA FilialDeb,		
								oos.DEPARTAMENTO_DEBITO DeptoDeb,
								oos.DEPARTAMENTO_CREDITO DeptoCred,

								oos.SITUACAO_OS StatusOS, ";
								if (DbContext.IsSqlServer())
								{
									strSql += @" 	convert(varchar(10), oos.DTA_HORA_ENCERRAMENTO, 103) DataFechamentoOS,				
								format(oos.DTA_HORA_ENCERRAMENTO, 'HH:mm') HorarioFechamentoOS, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		to_char(oos.DTA_HORA_ENCERRAMENTO, 'DD/MM/YYYY') DataFechamentoOS,
								to_char(oos.DTA_HORA_ENCERRAMENTO, 'HH24:MI') HorarioFechamentoOS, ";
								}
								// Labor rows take factory and local skill codes from the service
								// specification, which are null when the service has none.
								strSql += @"			sse.ID_SKILLCODE_FABRICA SkillCode,
								sse.ID_SKILLCODE_LOCAL LocalSkillCode,
								fmv.VEICULO TipoDoCliente,
								fmv.EMPRESA EmpresaVenda,
								fmv.REVENDA RevendaVenda,
								fvd.SIGLA_CONSULTOR Vendedor,
								fmc.NUMERO_NOTA_FISCAL NumeroSerieNF,
								sdg.NRO_RR Garantia, ";
								// The day and hour measures repeat the first branch's expressions
								// for each dialect.
								if (DbContext.IsSqlServer())
								{
									strSql += @" 		datediff(day, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) EntradaAteSaidaOficinaEmDias,
								datediff(day, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) AberturaAteFechamentoOsEmDias,
								datediff(hour, oos.DTA_EMISSAO, oos.DTA_HORA_ENCERRAMENTO) HorAbertOsAteHorFechamOsEmHoras, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		extract(day from NUMTODSINTERVAL(oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO, 'DAY')) EntradaAteSaidaOficinaEmDias,
								extract(day from NUMTODSINTERVAL(oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO, 'DAY')) AberturaAteFechamentoOsEmDias,		
								trunc((oos.DTA_HORA_ENCERRAMENTO - oos.DTA_EMISSAO) * 24) HorAbertOsAteHorFechamOsEmHoras, ";
								}
								strSql += @"			mar.NOME_MARCA Marca,
								fcl.LOGRADOURO_ENTREGA Endereco, ";
								if (DbContext.IsSqlServer())
								{
									strSql += @" 		SUBSTRING(fcl.LOGRADOURO_ENTREGA, CHARINDEX(',', fcl.LOGRADOURO_ENTREGA) + 1, LEN(fcl.LOGRADOURO_ENTREGA)) Numero, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		SUBSTR(fcl.LOGRADOURO_ENTREGA, INSTR(fcl.LOGRADOURO_ENTREGA, ',') + 1, LENGTH(fcl.LOGRADOURO_ENTREGA)) Numero, ";
								}
								strSql += @"			fcl.BAIRRO_ENTREGA Bairro,
								fcl.COMPLEMENTO_ENTREGA Complemento,
								fcl.UF_ENTREGA Uf, ";
								if (DbContext.IsSqlServer())
								{
									strSql += @" 		STUFF(STUFF(REPLACE(fcl.CEP_ENTREGA, '-', ''), 6, 0, '-'), 3, 0, '.') Cep, ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"		REGEXP_REPLACE(fcl.CEP_ENTREGA, '^(\d{5})(\d{3})$', '\1-\2') Cep, ";
								}
								strSql += @"			'BRASIL' Pais,
								fcl.TELEFONE Telefone,
								case ";
								if (DbContext.IsSqlServer())
								{
									strSql += @" 			when month(oos.DTA_EMISSAO) = month(oos.DTA_HORA_ENCERRAMENTO) then 'SIM' ";
								}
								else if (DbContext.IsOracle())
								{
									strSql += @"			when extract(month FROM oos.DTA_EMISSAO) = extract(month from oos.DTA_HORA_ENCERRAMENTO) then 'SIM' ";
								}
								// Labor rows need a service, a labor record, a vehicle model, a
								// family and a brand through inner joins. The mechanic comes
								// through OFI_CDT, so a service with time entries by different
								// mechanics can give one row per mechanic. The invoice service
								// line must belong to the contact's invoice and the same service.
								strSql += @"			else 'NÃO'		
								end FaturamentoMes,
								case
									when opo.NRO_OS is not null then 'Agendamento'
									when sol.TIPO_SERVICO = 'CHL' then 'Checkist'
									when oor.NRO_OS_ORIGEM is not null then 'Venda Perdida'
									else 'Agendamento'	
								end OrigemVenda
							from OFI_ORDEM_SERVICO oos
							inner join OFI_SOLICITACAO sol on
								(sol.EMPRESA = oos.EMPRESA
								and sol.REVENDA = oos.REVENDA
								and sol.CONTATO = oos.CONTATO
								and sol.SITUACAO <> 8)
							left join OFI_ORCAMENTO oor on
								(oor.EMPRESA = sol.EMPRESA
								and oor.REVENDA = sol.REVENDA
								and oor.NRO_ORCAMENTO = sol.NRO_ORCAMENTO)
							left join OFI_PROGRAMACAO_OFICINA opo on
								(opo.EMPRESA = oos.EMPRESA
								and opo.REVENDA = oos.REVENDA
								and oos.CONTATO = opo.CONTATO)			
							inner join OFI_SERVICO_OS oso on
								(oso.EMPRESA = sol.EMPRESA
								and oso.REVENDA = sol.REVENDA
								and oso.CONTATO = sol.CONTATO
								and oso.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
							inner join OFI_SERVICO osr on
								(osr.EMPRESA = oso.EMPRESA
								and osr.SERVICO = oso.SERVICO)
							inner join OFI_MAODEOBRA omo on
								(omo.EMPRESA = osr.EMPRESA
								and omo.MAODEOBRA = osr.MAODEOBRA)
							left join SCA_ORDEM_SERVICO_MOTORISTA sosm on
								(sosm.EMPRESA = oos.EMPRESA
								and sosm.REVENDA = oos.REVENDA
								and sosm.CONTATO = oos.CONTATO)
							left join FAT_CLIENTE fcm on (fcm.CLIENTE = sosm.MOTORISTA)
							inner join OFI_ATENDIMENTO oat on
								(oat.EMPRESA = oos.EMPRESA
								and oat.REVENDA = oos.REVENDA
								and oat.CONTATO = oos.CONTATO)
							inner join OFI_FICHA_SEGUIMENTO ofs on
								(ofs.CHASSI = oat.CHASSI)	
							inner join VEI_MODELO vmd on
								(vmd.EMPRESA = ofs.EMPRESA
								and vmd.MODELO = ofs.MODELO)
							inner join VEI_FAMILIA vfm on
								(vfm.EMPRESA = vmd.EMPRESA
								and vfm.FAMILIA = vmd.FAMILIA)	
							inner join GER_MARCA mar on
								(mar.MARCA = vfm.MARCA)
							inner join CAC_CONTATO cac on
								(cac.EMPRESA = oos.EMPRESA
								and cac.REVENDA = oos.REVENDA
								and cac.CONTATO = oos.CONTATO)
							inner join FAT_CLIENTE fcl on
								(fcl.CLIENTE = cac.CLIENTE)
							inner join SCA_PARAMETRO spr  on
								(spr.EMPRESA = oos.EMPRESA
								and spr.REVENDA = oos.REVENDA)
							left join OFI_CDT cdt on
								(cdt.EMPRESA = oso.EMPRESA
								and cdt.REVENDA = oso.REVENDA
								and cdt.NRO_OS = oso.NRO_OS
								and cdt.SERVICO = oso.SERVICO)
							left join OFI_MECANICO mec on
								(mec.EMPRESA = cdt.EMPRESA
								and mec.REVENDA = cdt.REVENDA
								and mec.MECANICO = cdt.MECANICO)
							inner join FAT_MOVIMENTO_CAPA fmc on
								(fmc.EMPRESA = oos.EMPRESA
								and fmc.REVENDA = oos.REVENDA
								and fmc.CONTATO = oos.CONTATO)							
							inner join FAT_MOVIMENTO_SERVICO fms on
								(fms.EMPRESA = fmc.EMPRESA
								and fms.REVENDA = fmc.REVENDA
								and fms.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fms.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fms.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
								and fms.CONTADOR = fmc.CONTADOR
								and fms.SERVICO = osr.SERVICO)
							left join SCA_ORDEM_SERVICO_DETALHE sosd on
								(sosd.EMPRESA = oos.EMPRESA
								and sosd.REVENDA = oos.REVENDA
								and sosd.NRO_OS = oos.NRO_OS)
							left join SCA_CAD_TIPO_ORDEM_SERVICO sctos on
								(sctos.ID_TIPO_ORDEM_SERVICO = sosd.ID_TIPO_ORDEM_SERVICO)
							left join SCA_SERVICO_ESPECIFICACAO sse on
								(sse.EMPRESA = osr.EMPRESA
								and sse.SERVICO = osr.SERVICO)
							left join FAT_VENDEDOR fvd on
								(fvd.EMPRESA = oat.EMPRESA
								and fvd.REVENDA = oat.REVENDA
								and fvd.VENDEDOR = oat.VENDEDOR)
							left join SCA_DADOS_GARANTIA sdg on
								(sdg.EMPRESA = oos.EMPRESA
								and sdg.REVENDA = oos.REVENDA
								and sdg.NRO_OS = oos.NRO_OS
								and sdg.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)	
							left join FAT_MOVIMENTO_VEICULO fmv on
								(fmv.EMPRESA = fmc.EMPRESA
								and fmv.REVENDA = fmc.REVENDA
								and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmv.CONTADOR = fmc.CONTADOR
								and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
							where
								oos.EMPRESA = :Empresa
								and oos.REVENDA = :Revenda
								and oos.SITUACAO_OS in (0,9)";
								// This period test is the same as in the first branch. The closing
								// parenthesis after it ends derived table t, and the sort is by OS
								// number only, so the rows of one OS have no set order among
								// themselves.
								strSql += $@"     and (( oos.DTA_EMISSAO BETWEEN  {DataHoraPSql(DataInicial.PrimeiroDia(), tipoBanco)}  
                              and {DataHoraPSql(DataFinal.UltimoDia(), tipoBanco)} ) ";
								strSql += $@"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {DataHoraPSql(DataInicial.PrimeiroDia(), tipoBanco)} 
                              and {DataHoraPSql(DataFinal.UltimoDia(), tipoBanco)} ))) t order by Os";

			// The finished SQL, the filter and the optional transaction go to
			// DbContext.ObterListaScalar, and its list is returned as is.
			return DbContext.ObterListaScalar<ScaRelBiFatOficinaResult>(strSql, filtro, transaction);
		}
	}
}
