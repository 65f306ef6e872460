/*
 * Builds and runs one SQL query that returns the line-level rows of a profitability report for
 * workshop service orders. Part lines and labour lines come from two selects joined by a union. An
 * outer distinct select wraps them and sorts by service order number. Dialect checks on the
 * inherited database context decide how the invoice date is formatted and how a filled vehicle
 * field is tested. The filter's date range is normalised in place before the query runs, and the
 * same filter object is handed to the executor alongside the SQL.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Has no fields of its own; dialect detection and query execution both go through the
	/// DbContext inherited from BaseModulo.
	/// </summary>
	public class ScaRelBiRentabilidadeModulo : BaseModulo
	{
		/// <summary>
		/// Changes filtro.DtaInicio and filtro.DtaFim in place, so the caller sees the adjusted
		/// dates after the call. The transaction is only passed through to the executor and is null
		/// when omitted.
		/// </summary>
		public List<ScaRelBiRentabilidadeResult> ObterDadosRelBiRentabilidade(ScaRelBiRequest filtro, IDbTransaction transaction = null)
		{
			bool isSQLServer = this.DbContext.IsSqlServer();
			// Oracle is only tested when the context is not SQL Server, so at most one of the two
			// flags is true.
			bool isOracle = !isSQLServer && this.DbContext.IsOracle();
			// Oracle stores an empty string as null, so "is not null" is its test for a filled
			// vehicle. Elsewhere the test is a comparison with ''. When the left join finds no
			// vehicle row, VEICULO is null, the test is not true, and the ClienteLp case falls
			// through to 'Passagem'.
			string veiculoPreenchido = isOracle ? "fmv.VEICULO is not null" : "fmv.VEICULO <> ''";

			// The :DtaInicio and :DtaFim placeholders in both where clauses share these filter
			// properties, so the normalisation must happen before the query is executed.
			filtro.DtaInicio = filtro.DtaInicio.PrimeiroDia();
			filtro.DtaFim = filtro.DtaFim.UltimoDia();

			// SQL Server style 103 and Oracle's 'DD/MM/YYYY' mask both render the invoice date as
			// day, month and four-digit year separated by slashes, so both dialects return the
			// same text.
			var sql = @"select distinct
							DealerId,
							Matriz,
							DataEmissaoFatura,
							NumeroNf,
							NumeroOs,
							TipoOS,
							NumeroPedido,
							CodigoCliente,
							ClienteLp,
							TipoFatura,
							StatusNf,
							Icms,
							TipoModuloVenda,
							Vendedor,
							SiglaVendedor,
							CodigoItem,
							Linha,
							DescricaoItem,
							TipoItem,
							Chassis,
							Quantidade,
							ValorLiquido,
							CustoLiquido,
							Modelo,
							Categoria,
							Motor,
							AnoFabricacao,
							TipoVeiculo,
							Pis,
							Cofins,
							Iss,
							Ipi,
							Irrf,
							Cortesia,
							Fatura
						from
							(select distinct
								sp.NUMERO_DN DealerId,
								sp.REVENDA Matriz, " + (isSQLServer ? @" 
		convert(varchar(10), fmc.DTA_ENTRADA_SAIDA, 103) DataEmissaoFatura,	" : isOracle ? @"
		to_char(fmc.DTA_ENTRADA_SAIDA, 'DD/MM/YYYY') DataEmissaoFatura, " : "");

			// ClienteLp is 'Local' when a vehicle is present on the invoice and its company and
			// dealer match the order's. It is 'Local-Grupo' when only the company matches, and
			// 'Passagem' otherwise. ValorLiquido treats a null discount as zero: a total of 100
			// with a null discount gives 100, and with a discount of 15 gives 85. fmi is inner
			// joined on an equality with NUMERO_NOTA_FISCAL, so TipoItem is 'PEÇAS IXRANO' on
			// every part row. Solicitations with SITUACAO 8 are excluded. Any order without a
			// contact, customer, invoice header, attendance or fleet record is dropped by the
			// inner joins.
			sql += @"           fmc.NUMERO_NOTA_FISCAL NumeroNf,
								oos.NRO_OS NumeroOs,
								sol.TIPO_SERVICO_OS TipoOS,
								oor.NRO_ORCAMENTO NumeroPedido,
								fcl.CLIENTE CodigoCliente,
								case
									when (" + veiculoPreenchido + @") and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA = oos.REVENDA) then 'Local'
									when (" + veiculoPreenchido + @") and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA <> oos.REVENDA) then 'Local-Grupo'
									else 'Passagem'
								end ClienteLp,
								sol.TIPO_SERVICO_OS TipoFatura,
								case
									when fmc.STATUS = 'F' then 'EMITIDA'
									when fmc.STATUS = 'C' then 'CANCELADA'
								end	StatusNf,
								fmi.VAL_ICMS Icms,
								case
									when oat.ORIGEM = 'V' then 'VEICULO'
									when oat.ORIGEM = 'P' then 'BALCAO'
									when oat.ORIGEM = 'O' then 'OFICINA'
								end	TipoModuloVenda,
								fvd.NOME Vendedor,
								fvd.SIGLA_CONSULTOR SiglaVendedor,
								pie.ITEM_ESTOQUE_PUB CodigoItem,
								pie.CATEGORIA Linha,
								pie.DES_ITEM_ESTOQUE DescricaoItem,
								case
									when fmi.NUMERO_NOTA_FISCAL is not null then 'PEÇAS IXRANO'				
								end	TipoItem,
								oat.CHASSI Chassis,
								opos.QUANTIDADE Quantidade,
								(fmi.VAL_TOTAL_REAL_ITEM - coalesce(fmi.VAL_DESCONTO, 0)) ValorLiquido,
								fmi.VAL_CUSTO_MEDIO CustoLiquido,
								vmd.DES_MODELO Modelo,
								seg.DES_SEGUIMENTO Categoria,
								ofs.MOTOR Motor,
								oat.ANO_FABRICACAO AnoFabricacao,
								otf.DESCRICAO TipoVeiculo,
								fmi.VAL_PIS Pis,
								fmi.VAL_COFINS Cofins,
								null Iss,
								fmv.VAL_IPI Ipi,
								fmi.VAL_DESCONTO_IRRF Irrf,
								case 
									when sol.TIPO_SERVICO_OS = 'I' then ' X '
									else null
								end Cortesia,
								fto.TITULO Fatura
							from
								OFI_ORDEM_SERVICO oos
							inner join CAC_CONTATO cac on
								(cac.EMPRESA = oos.EMPRESA
								and cac.REVENDA = oos.REVENDA
								and cac.CONTATO = oos.CONTATO)	
							inner join FAT_CLIENTE fcl on
								(fcl.CLIENTE = cac.CLIENTE)	
							inner join OFI_SOLICITACAO sol on
								(sol.EMPRESA = oos.EMPRESA
								and sol.REVENDA = oos.REVENDA
								and sol.CONTATO = oos.CONTATO
								and sol.SITUACAO <> 8)	
							left join OFI_ORCAMENTO oor on
								(oor.EMPRESA = sol.EMPRESA
								and oor.REVENDA = sol.REVENDA
								and oor.NRO_ORCAMENTO = sol.NRO_ORCAMENTO)	
							inner join OFI_PECA_OS opos on
								(opos.EMPRESA = sol.EMPRESA
								and opos.REVENDA = sol.REVENDA
								and opos.CONTATO = sol.CONTATO
								and opos.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
							inner join PEC_ITEM_ESTOQUE pie on
								(pie.EMPRESA = opos.EMPRESA
								and pie.ITEM_ESTOQUE = opos.ITEM_ESTOQUE)			
							inner join SCA_PARAMETRO sp on
								(sp.EMPRESA = oos.EMPRESA
								and sp.REVENDA = oos.REVENDA)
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
							left join FAT_MOVIMENTO_VEICULO fmv on
								(fmv.EMPRESA = fmc.EMPRESA
								and fmv.REVENDA = fmc.REVENDA
								and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmv.CONTADOR = fmc.CONTADOR
								and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)	
							inner join OFI_ATENDIMENTO oat on
								(oat.EMPRESA = oos.EMPRESA
								and oat.REVENDA = oos.REVENDA
								and oat.CONTATO = oos.CONTATO)
							inner join OFI_FICHA_SEGUIMENTO ofs on
								(ofs.CHASSI = oat.CHASSI)	
							left join OFI_SEGUIMENTO seg on
									(seg.SEGUIMENTO = ofs.SEGUIMENTO)			
							left join VEI_MODELO vmd on
								(vmd.EMPRESA = ofs.EMPRESA
								and vmd.MODELO = ofs.MODELO)
							left join VEI_FAMILIA vfm on
								(vfm.EMPRESA = vmd.EMPRESA
								and vfm.FAMILIA = vmd.FAMILIA)
							left join FAT_VENDEDOR fvd on
								(fvd.EMPRESA = oat.EMPRESA
								and fvd.REVENDA = oat.REVENDA
								and fvd.VENDEDOR = oat.VENDEDOR)
							left join OFI_TIPO_FROTA otf on
								(otf.TIPO_FROTA = ofs.TIPO_FROTA)
							left join FIN_TITULO_ORIGEM fto on
								(fto.EMPRESA = fmc.EMPRESA
								and fto.REVENDA = fmc.REVENDA
								and fto.CLIENTE = fmc.CLIENTE
								and fto.OPERACAO = fmc.OPERACAO)	
							where
								oos.EMPRESA = :Empresa
								and oos.REVENDA in (:Revenda)";

			// An order qualifies when either its emission date or its closing date falls in the
			// range. BETWEEN includes both ends of the range.
			sql += @"			and (( oos.DTA_EMISSAO BETWEEN :DtaInicio and :DtaFim ) ";
			// The parenthesis around both date tests keeps the "or" from escaping the company and
			// dealer conditions above it.
			sql += @"			or ( oos.DTA_ENCERRAMENTO BETWEEN :DtaInicio and :DtaFim ))";

			// The union needs both selects to have the same number of columns, in the same
			// positions. Any column added to or moved in one branch must be matched in the other,
			// with null where it does not apply. The union also removes rows duplicated across the
			// two branches.
			sql += @"union	
							select distinct
								sp.NUMERO_DN DealerId,
								sp.REVENDA Matriz, " + (isSQLServer ? @" 
		convert(varchar(10), fmc.DTA_ENTRADA_SAIDA, 103) DataEmissaoFatura,	" : isOracle ? @"
		to_char(fmc.DTA_ENTRADA_SAIDA, 'DD/MM/YYYY') DataEmissaoFatura, " : "");

			// The labour branch leaves Icms, ValorLiquido and CustoLiquido null and takes Iss from
			// the service invoice's ISSQN value. CodigoItem and DescricaoItem come from the labour
			// record reached through the service, and each invoice service row is tied to the
			// order's service through SERVICO. fms is inner joined in the same way as fmi, so
			// TipoItem is always 'SERVIÇOS' here.
			sql += @"           fmc.NUMERO_NOTA_FISCAL NumeroNf,
								oos.NRO_OS NumeroOs,
								sol.TIPO_SERVICO_OS TipoOS,
								oor.NRO_ORCAMENTO NumeroPedido,
								fcl.CLIENTE CodigoCliente,
								case
									when (" + veiculoPreenchido + @") and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA = oos.REVENDA) then 'Local'
									when (" + veiculoPreenchido + @") and (fmv.EMPRESA = oos.EMPRESA) and (fmv.REVENDA <> oos.REVENDA) then 'Local-Grupo'
									else 'Passagem'
								end ClienteLp,
								sol.TIPO_SERVICO_OS TipoFatura,
								case
									when fmc.STATUS = 'F' then 'EMITIDA'
									when fmc.STATUS = 'C' then 'CANCELADA'
								end	StatusNf,
								null Icms,
								case
									when oat.ORIGEM = 'V' then 'VEICULO'
									when oat.ORIGEM = 'P' then 'BALCAO'
									when oat.ORIGEM = 'O' then 'OFICINA'
								end	TipoModuloVenda,
								fvd.NOME Vendedor,
								fvd.SIGLA_CONSULTOR SiglaVendedor,
								omo.MAODEOBRA CodigoItem,
								osr.CATEGORIA_SERVICO Linha,
								omo.DES_MAODEOBRA DescricaoItem,
								case
									when fms.NUMERO_NOTA_FISCAL is not null then 'SERVIÇOS'				
								end	TipoItem,
								oat.CHASSI Chassis,
								oso.QUANTIDADE Quantidade,
								null ValorLiquido,
								null CustoLiquido,
								vmd.DES_MODELO Modelo,
								seg.DES_SEGUIMENTO Categoria,
								ofs.MOTOR Motor,
								oat.ANO_FABRICACAO AnoFabricacao,
								otf.DESCRICAO TipoVeiculo,
								fms.VAL_PIS Pis,
								fms.VAL_COFINS Cofins,
								fms.VAL_ISSQN Iss,
								fmv.VAL_IPI Ipi,
								fms.VAL_DESCONTO_IRRF Irrf,
								case 
									when sol.TIPO_SERVICO_OS = 'I' then ' X '
									else null
								end Cortesia,
								fto.TITULO Fatura
							from
								OFI_ORDEM_SERVICO oos
							inner join CAC_CONTATO cac on
								(cac.EMPRESA = oos.EMPRESA
								and cac.REVENDA = oos.REVENDA
								and cac.CONTATO = oos.CONTATO)	
							inner join FAT_CLIENTE fcl on
								(fcl.CLIENTE = cac.CLIENTE)	
							inner join OFI_SOLICITACAO sol on
								(sol.EMPRESA = oos.EMPRESA
								and sol.REVENDA = oos.REVENDA
								and sol.CONTATO = oos.CONTATO
								and sol.SITUACAO <> 8)	
							left join OFI_ORCAMENTO oor on
								(oor.EMPRESA = sol.EMPRESA
								and oor.REVENDA = sol.REVENDA
								and oor.NRO_ORCAMENTO = sol.NRO_ORCAMENTO)	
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
							inner join SCA_PARAMETRO sp on
								(sp.EMPRESA = oos.EMPRESA
								and sp.REVENDA = oos.REVENDA)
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
							left join FAT_MOVIMENTO_VEICULO fmv on
								(fmv.EMPRESA = fmc.EMPRESA
								and fmv.REVENDA = fmc.REVENDA
								and fmv.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
								and fmv.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
								and fmv.CONTADOR = fmc.CONTADOR
								and fmv.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)	
							inner join OFI_ATENDIMENTO oat on
								(oat.EMPRESA = oos.EMPRESA
								and oat.REVENDA = oos.REVENDA
								and oat.CONTATO = oos.CONTATO)
							inner join OFI_FICHA_SEGUIMENTO ofs on
								(ofs.CHASSI = oat.CHASSI)		
							left join OFI_SEGUIMENTO seg on
								(seg.SEGUIMENTO = ofs.SEGUIMENTO)
							left join VEI_MODELO vmd on
								(vmd.EMPRESA = ofs.EMPRESA
								and vmd.MODELO = ofs.MODELO)
							left join VEI_FAMILIA vfm on
								(vfm.EMPRESA = vmd.EMPRESA
								and vfm.FAMILIA = vmd.FAMILIA)
							left join FAT_VENDEDOR fvd on
								(fvd.EMPRESA = oat.EMPRESA
								and fvd.REVENDA = oat.REVENDA
								and fvd.VENDEDOR = oat.VENDEDOR)	
							left join OFI_TIPO_FROTA otf on
								(otf.TIPO_FROTA = ofs.TIPO_FROTA)	
							left join FIN_TITULO_ORIGEM fto on
								(fto.EMPRESA = fmc.EMPRESA
								and fto.REVENDA = fmc.REVENDA
								and fto.CLIENTE = fmc.CLIENTE
								and fto.OPERACAO = fmc.OPERACAO)			
							where
								oos.EMPRESA = :Empresa
								and oos.REVENDA in (:Revenda)";

			// Repeats the part branch's date filter, so both halves of the union cover the same
			// orders.
			sql += @"			and (( oos.DTA_EMISSAO BETWEEN :DtaInicio and :DtaFim ) ";
			// The final parenthesis closes the union subquery aliased t. The outer distinct then
			// runs over the combined rows. Rows sharing a NumeroOs have no further sort key, so
			// their relative order is not fixed.
			sql += @"			or ( oos.DTA_ENCERRAMENTO BETWEEN  :DtaInicio and :DtaFim ))) t order by NumeroOs";

			// Passes the filter object as the parameter source together with the SQL and the
			// caller's transaction, and returns the rows as a list of ScaRelBiRentabilidadeResult.
			return this.DbContext.ObterListaScalar<ScaRelBiRentabilidadeResult>(sql, filtro, transaction, true);
		}
	}
}
