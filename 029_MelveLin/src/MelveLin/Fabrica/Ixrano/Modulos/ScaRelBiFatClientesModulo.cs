/*
 * Builds and runs one SQL report of parts and services billed on workshop service orders for one
 * company and branch, with SQL Server and Oracle variants. The method assembles a single statement
 * as a string: an outer select over a derived table that unions a parts half and a services half.
 * Where the engines differ, it appends the matching fragment after a `DbContext` check. The date
 * range is written into the text as literals. Company and branch stay as named parameters bound
 * from the request. `DbContext` then runs the statement and maps the rows to result objects,
 * ordered by order number.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos {
    /// <summary>
    /// Holds one query method. Engine detection and query execution both go through `DbContext`.
    /// </summary>
    public class ScaRelBiFatClientesModulo : BaseModulo {
        /// <summary>
        /// `filtro` is passed to `ObterListaScalar` with the SQL, and the SQL refers to `:Empresa`
        /// and `:Revenda`, so the request must supply those values. `DtaInicio` and `DtaFim` are
        /// not bound; they are formatted into the text. `transaction` is forwarded unchanged, so a
        /// null value still runs the query.
        /// </summary>
        public List<ScaRelBiFatClientesResult> ObterDadosRelBiFatClientes(ScaRelBiFatClientesRequest filtro, IDbTransaction transaction = null) {
            // Any engine that is not SQL Server gets the label "ORACLE". The label goes to
            // `CNPUtils.DataHoraPSql` with every date literal placed in the filter.
            var ambiente = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // The start and end dates go through `PrimeiraHora` and `UltimaHora` before
            // formatting. The same four literals are built once for each half of the union.
            var inicio = filtro.DtaInicio;
            var termino = filtro.DtaFim;
            // The outer select reads derived table `t` by column name, using the aliases of the
            // parts half. `TipoDoCliente` is 'Local' when a vehicle sale exists on the same
            // invoice for the same company and branch. It is 'Local-Grupo' for the same company
            // but another branch, and 'Passagem' otherwise, including when no vehicle sale
            // matched. `FaturamentoLiquido` subtracts taxes from the charged value; both are
            // coalesced to 0 inside, so 1000 charged with 180 taxes gives 820. Both halves only
            // select `StatusOS` 0 or 9, so the empty-string branch gets no rows from `t`.
            var sql = @"select
							DealerId,
							DateBase,							
							IdentificacaoVeiculo,
							Modelo,
							AnoFabricacao,
							Cliente,
							CnpjCpf,
							ClienteCodigo,
							case
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda = Revenda) then 'Local'
								when (TipoDoCliente is not null) and (EmpresaVenda = Empresa) and (RevendaVenda <> Revenda) then 'Local-Grupo'
								else 'Passagem'
							end TipoDoCliente,
							ValorCobrado,
							ValorCobrado - ValorImpostos FaturamentoLiquido,	
							ValorImpostos,
							Linha,							
							CodPecaBalcao,	
							CodPecaOficina,	
							QuantidadeItem,
							TempoPrevisto,
							TempoAplicado,
							CodMOOficina,
							Km,
							PecaBalcao,
							PecaOficina,
							MOOficina,
							Os,
							DataAbertura,
							HorarioAbertura,
							DataFechamentoOS,
							HorarioFechamentoOS,
							case
								when StatusOS = 0 then 'Aberta'
								when StatusOS = 9 then 'Fechada e Faturada'
								else ''
							end	StatusOS,
							TipoOS,
							Agrupamento,
							Vendedor,
							NumeroSerieNF,
							Marca,
							Endereco,
							Numero,
							Bairro,
							Complemento,
							Cidade,
							Uf,
							Cep,
							Pais,
							Telefone,
							NfCancelada,
							OrigemVenda,
							DifCriacaoAgendInicioServico,
							UsuarioCriacaoAgendamento,
							ResponsavelAprovacaoCkl,
							ResponsavelRecuperacaoVP
						from
							(select	distinct
								spr.NUMERO_DN DealerId,	
								case 
									when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
									else oos.DTA_ENCERRAMENTO
								end DateBase,								
								ofs.CHASSI IdentificacaoVeiculo,
								vmd.DES_MODELO Modelo,
								ofs.ANO_FABRICACAO AnoFabricacao,
								fcl.NOME Cliente,";
            // For a natural person ('F'), format 12345678901 gives "123.456.789-01". For a company
            // ('J'), 12345678000199 gives "12.345.678/0001-99". Any other value is cast to text as
            // is.
            if (DbContext.IsSqlServer()) {
                sql += @" 		case
									when fcl.FISJUR = 'F' then format(fcl.CGCCPF, '000\.000\.000\-00')
									when fcl.FISJUR = 'J' then format(fcl.CGCCPF, '00\.000\.000\/0000\-00')
									else cast(fcl.CGCCPF as varchar)
								end CnpjCpf, ";
            } else if (DbContext.IsOracle()) {
                // The Oracle pattern captures the first 11 or 14 digits and rebuilds them with
                // separators, so '12345678901' becomes '123.456.789-01'. Input the pattern does
                // not match comes back unchanged.
                sql += @"       case
									when fcl.FISJUR = 'F' then regexp_replace(fcl.CGCCPF, '(\d{3})(\d{3})(\d{3})(\d{2})', '\1.\2.\3-\4')
									when fcl.FISJUR = 'J' then regexp_replace(fcl.CGCCPF, '(\d{2})(\d{3})(\d{3})(\d{4})(\d{2})', '\1.\2.\3/\4-\5')
									else to_char(fcl.CGCCPF)
								end as CnpjCpf, ";
            }
            // In the parts half, ValorImpostos coalesces ICMS and IPI before adding them. A null
            // value counts as 0, so the tax is the sum of the values present.
            sql += @" 			fcl.CLIENTE ClienteCodigo,
								oos.NRO_OS Os,
								sctos.COD_TIPO_ORDEM_SERVICO TipoOS,								
								null TempoPrevisto,
								null TempoAplicado,
								coalesce(fmi.VAL_TOTAL_REAL_ITEM, 0) ValorCobrado,								
								coalesce(fmi.VAL_ICMS, 0) + coalesce(fmi.VAL_IPI, 0) ValorImpostos,								
								pie.CATEGORIA Linha,	
								pie.ITEM_ESTOQUE_PUB CodPecaBalcao,	
								pie.ITEM_ESTOQUE_PUB CodPecaOficina,	
								null CodMOOficina,
								opos.QUANTIDADE QuantidadeItem,";
            // `DataAbertura` keeps only the date part of the emission date. `HorarioAbertura`
            // keeps the time of day as text.
            if (DbContext.IsSqlServer()) {
                // Style 108 gives hh:mi:ss, so 14:05:33 becomes '14:05:33'. The eight characters
                // fit in `varchar(10)`.
                sql += @" 		convert(date, oos.DTA_EMISSAO, 103) DataAbertura,		
								convert(varchar(10), oos.DTA_EMISSAO, 108) HorarioAbertura, ";
            } else if (DbContext.IsOracle()) {
                // Formatting to 'DD/MM/YYYY' and parsing it back removes the time part. 'HH24:MI'
                // keeps hours and minutes only, so 14:05:33 becomes '14:05'.
                sql += @"		to_date(to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY'), 'DD/MM/YYYY') DataAbertura,		
								to_char(oos.DTA_EMISSAO, 'HH24:MI') HorarioAbertura, ";
            }
            // The three flags depend only on the invoice's `TIPO_OS`. A null value marks the row
            // as counter ('Balcão'). A non-null value sets both 'Oficina' and 'Serv_Ofic', even on
            // part rows. `Empresa` and `Revenda` are selected so the outer query can compare them
            // with the sale's company and branch.
            sql += @"			oat.KILOMETRAGEM Km,
								case
									when fmc.TIPO_OS is null then 'Balcão'
									else null
								end PecaBalcao,
								case
									when fmc.TIPO_OS is not null then 'Oficina'
									else null
								end PecaOficina,    
								case
									when fmc.TIPO_OS is not null then 'Serv_Ofic'
									else null
								end MOOficina,    
								fcl.MUNICIPIO_ENTREGA Cidade,
								sol.TIPO_SERVICO_OS Agrupamento,
								oos.EMPRESA Empresa,
								oos.REVENDA Revenda,								
								oos.DTA_HORA_ENCERRAMENTO DataFechamentoOS,
								oos.SITUACAO_OS StatusOS, ";
            // Closing time comes from `DTA_HORA_ENCERRAMENTO`, while `DateBase` and the period
            // filter use `DTA_ENCERRAMENTO`.
            if (DbContext.IsSqlServer()) {
                sql += @" 		convert(varchar(10), oos.DTA_HORA_ENCERRAMENTO, 108) HorarioFechamentoOS, ";
            } else if (DbContext.IsOracle()) {
                sql += @"		to_char(oos.DTA_HORA_ENCERRAMENTO, 'HH24:MI') HorarioFechamentoOS, ";
            }
            // `fmv` is left joined on the full invoice key. When no vehicle sale is on the
            // invoice, these three columns are null, and the outer query classifies the client as
            // 'Passagem'.
            sql += @"			fmv.VEICULO TipoDoCliente,
								fmv.EMPRESA EmpresaVenda,
								fmv.REVENDA RevendaVenda,
								fvd.SIGLA_CONSULTOR Vendedor,
								fmc.NUMERO_NOTA_FISCAL NumeroSerieNF,
								mar.NOME_MARCA Marca,
								fcl.LOGRADOURO_ENTREGA Endereco, ";
            // `Numero` takes everything after the first comma of the delivery street. Given "Rua
            // A, 120" it returns " 120". With no comma, the position is 0, so the substring starts
            // at 1 and returns the whole street.
            if (DbContext.IsSqlServer()) {
                sql += @" 		substring(fcl.LOGRADOURO_ENTREGA, charindex(',', fcl.LOGRADOURO_ENTREGA) + 1, len(fcl.LOGRADOURO_ENTREGA)) Numero, ";
            } else if (DbContext.IsOracle()) {
                // `INSTR` also returns 0 when there is no comma, so Oracle likewise returns the
                // whole value.
                sql += @"		SUBSTR(fcl.LOGRADOURO_ENTREGA, INSTR(fcl.LOGRADOURO_ENTREGA, ',') + 1, LENGTH(fcl.LOGRADOURO_ENTREGA)) Numero, ";
            }
            sql += @"			fcl.BAIRRO_ENTREGA Bairro,
								fcl.COMPLEMENTO_ENTREGA Complemento,
								fcl.UF_ENTREGA Uf, ";
            // The SQL Server CEP is built from digits only. "01310-100" becomes "01310100", then
            // "01310-100" after the dash is inserted at position 6, then "01.310-100" after the
            // dot is inserted at position 3.
            if (DbContext.IsSqlServer()) {
                sql += @" 		stuff(stuff(replace(fcl.CEP_ENTREGA, '-', ''), 6, 0, '-'), 3, 0, '.') Cep, ";
            } else if (DbContext.IsOracle()) {
                // The Oracle pattern is anchored to exactly eight digits, so "01310100" becomes
                // "01310-100". A value that already holds a dash does not match and is returned
                // unchanged.
                sql += @"		regexp_replace(fcl.CEP_ENTREGA, '^(\d{5})(\d{3})$', '\1-\2') Cep, ";
            }
            // `OrigemVenda` checks the cases in order: a workshop schedule row, then service type
            // 'CHL', then a budget with an origin order. Both the first and the fallback give
            // 'Agendamento'. `ResponsavelRecuperacaoVP` takes the user of the first non-null
            // closing field in the order EXT, GAR, INT, REV, and is null when none is set. In the
            // joins, `mar` is inner joined on `vfm.MARCA`, so a row with no model family is
            // dropped despite the left joins. `fmi` is matched on `pie.ITEM_ESTOQUE`, so parts
            // without a stock item are dropped too.
            sql += @"			'BRASIL' Pais,
								fcl.TELEFONE Telefone,
								case
									when fmc.STATUS = 'C' then 'Sim'
									else null
								end NfCancelada,								
								case
									when opo.NRO_OS is not null then 'Agendamento'
									when sol.TIPO_SERVICO = 'CHL' then 'Checkist'
									when oor.NRO_OS_ORIGEM is not null then 'Venda Perdida'
									else 'Agendamento'	
								end OrigemVenda,
								null DifCriacaoAgendInicioServico,
								fvd.SIGLA_CONSULTOR UsuarioCriacaoAgendamento,
								ususcb.SIGLA_USUARIO ResponsavelAprovacaoCkl,
								case
									when oos.USU_FECHAMENTO_EXT is not null then uosext.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_GAR is not null then uosgar.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_INT is not null then uosint.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_REV is not null then uosrev.SIGLA_USUARIO		
								end ResponsavelRecuperacaoVP	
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
								left join FAT_MOVIMENTO_VEICULO fmv on
									(fmv.EMPRESA = fmc.EMPRESA
									and fmv.REVENDA = fmc.REVENDA
									and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
									and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
									and fmv.CONTADOR = fmc.CONTADOR
									and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
								left join SCA_CHECKLIST_BASE scb on
									(scb.EMPRESA = oos.EMPRESA
									and scb.REVENDA = oos.REVENDA
									and scb.NRO_OS = OOS.NRO_OS)	
								left join GER_USUARIO ususcb on
									(ususcb.usuario = scb.TECNICO_RESP)
								left join GER_USUARIO uosext on
									(uosext.usuario = oos.USU_FECHAMENTO_EXT)	
								left join GER_USUARIO uosgar on
									(uosgar.usuario = oos.USU_FECHAMENTO_GAR)		
								left join GER_USUARIO uosint on
									(uosint.usuario = oos.USU_FECHAMENTO_INT)		
								left join GER_USUARIO uosrev on
									(uosrev.usuario = oos.USU_FECHAMENTO_REV)		
								where
									oos.EMPRESA = :Empresa
									and oos.REVENDA = :Revenda
									and oos.SITUACAO_OS in (0,9)";
            // An order qualifies when its emission or its closing falls within the period. The
            // dates are placed as literals built by `CNPUtils`, not as parameters.
            sql += $"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(inicio.PrimeiraHora(), ambiente)}  \n                              and {CNPUtils.DataHoraPSql(termino.UltimaHora(), ambiente)} ) ";
            // The last parenthesis closes the OR group. The text ends right after it, so the union
            // keyword that follows still parses.
            sql += $"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(inicio.PrimeiraHora(), ambiente)} \n                              and {CNPUtils.DataHoraPSql(termino.UltimaHora(), ambiente)} ))";
            // `union`, not `union all`, removes rows repeated across the two halves on top of each
            // half's `distinct`. Columns pair by position, so the services half lists the same
            // columns in the same order as the parts half.
            sql += @"union		
						select distinct	
							spr.NUMERO_DN DealerId,	
							case 
								when oos.SITUACAO_OS = 0 then oos.DTA_EMISSAO
								else oos.DTA_ENCERRAMENTO
							end DateBase,								
							ofs.CHASSI IdentificacaoVeiculo,
							vmd.DES_MODELO Modelo,
							ofs.ANO_FABRICACAO AnoFabricacao,
							fcl.NOME Cliente,";
            // Same CPF/CNPJ formatting as the parts half, so the paired `CnpjCpf` columns carry
            // one format.
            if (DbContext.IsSqlServer()) {
                sql += @" 		case
									when fcl.FISJUR = 'F' then format(fcl.CGCCPF, '000\.000\.000\-00')
									when fcl.FISJUR = 'J' then format(fcl.CGCCPF, '00\.000\.000\/0000\-00')
									else cast(fcl.CGCCPF as varchar)
								end CnpjCpf, ";
            } else if (DbContext.IsOracle()) {
                // Unlike the verbatim string in the parts half, this one is interpolated. `{{3}}`
                // produces a literal `{3}`, `\\d` produces `\d`, and `\n`/`\t` become line breaks
                // and tabs. The resulting SQL matches the parts half's expression.
                sql +=
                    $"       case\n\t\t\t\t\t\t\t\t\twhen fcl.FISJUR = 'F' then regexp_replace(fcl.CGCCPF, '(\\d{{3}})(\\d{{3}})(\\d{{3}})(\\d{{2}})', '\\1.\\2.\\3-\\4')\n\t\t\t\t\t\t\t\t\twhen fcl.FISJUR = 'J' then regexp_replace(fcl.CGCCPF, '(\\d{{2}})(\\d{{3}})(\\d{{3}})(\\d{{4}})(\\d{{2}})', '\\1.\\2.\\3/\\4-\\5')\n\t\t\t\t\t\t\t\t\telse to_char(fcl.CGCCPF)\n\t\t\t\t\t\t\t\tend as CnpjCpf, ";
            }
            // Here `TempoPrevisto` is the service quantity. `TempoAplicado` sums `HORA_REAL` from
            // `OFI_CDT` for the same order and service, and is null when no record exists. Taxes
            // are ISSQN only, coalesced to 0. Part codes are null, and the labor code fills
            // `CodMOOficina`.
            sql += @"		fcl.CLIENTE ClienteCodigo,
							oos.NRO_OS Os,
							sctos.COD_TIPO_ORDEM_SERVICO TipoOS,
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
							coalesce(fms.VAL_REAL_TOTAL, 0) ValorCobrado,
							coalesce(fms.VAL_ISSQN, 0) ValorImpostos,
							osr.CATEGORIA_SERVICO Linha,
							null CodPecaBalcao,	
							null CodPecaOficina,	
							omo.MAODEOBRA CodMOOficina,
							oso.QUANTIDADE QuantidadeItem,";
            // Same date and time conversion as the parts half, so the paired columns match per
            // engine.
            if (DbContext.IsSqlServer()) {
                sql += @" 		convert(date, oos.DTA_EMISSAO, 103) DataAbertura,		
								convert(varchar(10), oos.DTA_EMISSAO, 108) HorarioAbertura, ";
            } else if (DbContext.IsOracle()) {
                sql += @"		to_date(to_char(oos.DTA_EMISSAO, 'DD/MM/YYYY'), 'DD/MM/YYYY') DataAbertura,		
								to_char(oos.DTA_EMISSAO, 'HH24:MI') HorarioAbertura, ";
            }
            // Columns from `Km` to `StatusOS` mirror the parts half in the same positions.
            // Reordering one half alone would shift values into the wrong columns of the union.
            sql += @"			oat.KILOMETRAGEM Km,
								case
									when fmc.TIPO_OS is null then 'Balcão'
									else null
								end PecaBalcao,
								case
									when fmc.TIPO_OS is not null then 'Oficina'
									else null
								end PecaOficina,
								case
									when fmc.TIPO_OS is not null then 'Serv_Ofic'
									else null
								end MOOficina,        
								fcl.MUNICIPIO_ENTREGA Cidade,
								sol.TIPO_SERVICO_OS Agrupamento,
								oos.EMPRESA Empresa,
								oos.REVENDA Revenda,
								oos.DTA_HORA_ENCERRAMENTO DataFechamentoOS,
								oos.SITUACAO_OS StatusOS, ";
            // Same closing-time formatting as the parts half.
            if (DbContext.IsSqlServer()) {
                sql += @" 		convert(varchar(10), oos.DTA_HORA_ENCERRAMENTO, 108) HorarioFechamentoOS, ";
            } else if (DbContext.IsOracle()) {
                sql += @"		to_char(oos.DTA_HORA_ENCERRAMENTO, 'HH24:MI') HorarioFechamentoOS, ";
            }
            // Vehicle-sale fields come from the same invoice key as in the parts half, and feed
            // the same client-type classification.
            sql += @"			fmv.VEICULO TipoDoCliente,
								fmv.EMPRESA EmpresaVenda,
								fmv.REVENDA RevendaVenda,
								fvd.SIGLA_CONSULTOR Vendedor,
								fmc.NUMERO_NOTA_FISCAL NumeroSerieNF, 
								mar.NOME_MARCA Marca,
								fcl.LOGRADOURO_ENTREGA Endereco, ";
            // Same street-number extraction as the parts half. With no comma, the whole street is
            // returned.
            if (DbContext.IsSqlServer()) {
                sql += @" 		substring(fcl.LOGRADOURO_ENTREGA, charindex(',', fcl.LOGRADOURO_ENTREGA) + 1, len(fcl.LOGRADOURO_ENTREGA)) Numero, ";
            } else if (DbContext.IsOracle()) {
                sql += @"		SUBSTR(fcl.LOGRADOURO_ENTREGA, INSTR(fcl.LOGRADOURO_ENTREGA, ',') + 1, LENGTH(fcl.LOGRADOURO_ENTREGA)) Numero, ";
            }
            sql += @"			fcl.BAIRRO_ENTREGA Bairro,
								fcl.COMPLEMENTO_ENTREGA Complemento,
								fcl.UF_ENTREGA Uf, ";
            // Same CEP formatting as the parts half, for each engine.
            if (DbContext.IsSqlServer()) {
                sql += @" 		stuff(stuff(replace(fcl.CEP_ENTREGA, '-', ''), 6, 0, '-'), 3, 0, '.') Cep, ";
            } else if (DbContext.IsOracle()) {
                sql += @"		regexp_replace(fcl.CEP_ENTREGA, '^(\d{5})(\d{3})$', '\1-\2') Cep, ";
            }
            // The cancelled flag and sale-origin rules repeat the parts half, in the same order.
            sql += @"			'BRASIL' Pais,
								fcl.TELEFONE Telefone,
								case
									when fmc.STATUS = 'C' then 'Sim'
									else null
								end NfCancelada,								
								case
									when opo.NRO_OS is not null then 'Agendamento'
									when sol.TIPO_SERVICO = 'CHL' then 'Checkist'
									when oor.NRO_OS_ORIGEM is not null then 'Venda Perdida'
									else 'Agendamento'	
								end OrigemVenda, ";
            // `DifCriacaoAgendInicioServico` is filled only here, from the labor record joined as
            // `cdt`. It is null when no record matched or a date is null.
            if (DbContext.IsSqlServer()) {
                // `datediff(hour)` counts hour boundaries crossed. A schedule at 08:50 and a start
                // at 10:10 give 2.
                sql += @" 		datediff(hour, oat.dta_agendamento, cdt.dta_inicio) DifCriacaoAgendInicioServico, ";
            } else if (DbContext.IsOracle()) {
                // Truncating both timestamps to the hour and multiplying the day difference by 24
                // gives whole hours. 08:50 to 10:10 becomes 08:00 to 10:00, then 2, matching SQL
                // Server.
                sql += @"		round((trunc(cdt.dta_inicio, 'HH24') - trunc(oat.dta_agendamento, 'HH24')) * 24) DifCriacaoAgendInicioServico, ";
            }
            // Services come from `OFI_SERVICO_OS`, inner joined to the service, labor code, model
            // and family, so any service lacking one is dropped. `fms` is matched on `osr.SERVICO`
            // within the invoice. `cdt` is joined per labor record, so a service with several
            // records can yield several rows that differ only in the hour difference, while
            // `TempoAplicado` already totals them.
            sql += @"			fvd.SIGLA_CONSULTOR UsuarioCriacaoAgendamento,
								ususcb.SIGLA_USUARIO ResponsavelAprovacaoCkl,
								case
									when oos.USU_FECHAMENTO_EXT is not null then uosext.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_GAR is not null then uosgar.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_INT is not null then uosint.SIGLA_USUARIO
									when oos.USU_FECHAMENTO_REV is not null then uosrev.SIGLA_USUARIO		
								end ResponsavelRecuperacaoVP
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
							left join FAT_MOVIMENTO_VEICULO fmv on
								(fmv.EMPRESA = fmc.EMPRESA
								and fmv.REVENDA = fmc.REVENDA
								and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmv.CONTADOR = fmc.CONTADOR
								and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
							left join SCA_CHECKLIST_BASE scb on
								(scb.EMPRESA = oos.EMPRESA
								and scb.REVENDA = oos.REVENDA
								and scb.NRO_OS = OOS.NRO_OS)	
							left join GER_USUARIO ususcb on
								(ususcb.usuario = scb.TECNICO_RESP)
							left join GER_USUARIO uosext on
								(uosext.usuario = oos.USU_FECHAMENTO_EXT)	
							left join GER_USUARIO uosgar on
								(uosgar.usuario = oos.USU_FECHAMENTO_GAR)		
							left join GER_USUARIO uosint on
								(uosint.usuario = oos.USU_FECHAMENTO_INT)		
							left join GER_USUARIO uosrev on
								(uosrev.usuario = oos.USU_FECHAMENTO_REV)
							where
								oos.EMPRESA = :Empresa
								and oos.REVENDA = :Revenda
								and oos.SITUACAO_OS in (0,9)";
            // Same period filter as the parts half, with the same four literals.
            sql += $"     and (( oos.DTA_EMISSAO BETWEEN  {CNPUtils.DataHoraPSql(inicio.PrimeiraHora(), ambiente)}  \n                              and {CNPUtils.DataHoraPSql(termino.UltimaHora(), ambiente)} ) ";
            // After closing the OR group, one more parenthesis closes the derived table opened
            // after the outer `from`. It is named `t`, and the result is ordered by `Os`.
            sql += $"        or ( oos.DTA_ENCERRAMENTO BETWEEN  {CNPUtils.DataHoraPSql(inicio.PrimeiraHora(), ambiente)} \n                              and {CNPUtils.DataHoraPSql(termino.UltimaHora(), ambiente)} ))) t order by Os";
            // The statement text and `filtro` go to `ObterListaScalar` together with the caller's
            // transaction, which returns the mapped list.
            return DbContext.ObterListaScalar<ScaRelBiFatClientesResult>(sql, filtro, transaction);
        }
    }
}
