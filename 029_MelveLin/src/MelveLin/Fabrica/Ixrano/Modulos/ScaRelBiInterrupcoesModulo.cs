/*
 * Builds and runs one SQL query that lists service interruptions (rows of OFI_CDT_SERVICO_PARADO)
 * for one EMPRESA and REVENDA inside a date window. It returns one ScaRelBiInterrupcoesResult per
 * distinct row. The SQL text is assembled in pieces because SQL Server and Oracle format dates
 * differently. The shared joins, filter and ordering are appended last. The finished text goes to
 * DbContext.ObterListaScalar together with filtro and the optional transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRelBiInterrupcoesModulo : BaseModulo
    {
        public List<ScaRelBiInterrupcoesResult> ObterDadosRelBiInterrupcoes(ScaRelBiRequest filtro, IDbTransaction transaction = null)
        {
            // Any database that is not SQL Server gets "ORACLE", and CNPUtils.DataHoraPSql uses
            // this to write the date-window literals in the WHERE clause.
            var prefixoBancoForm = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            DateTime dtInicial = filtro.DtaInicio;
            DateTime dtFinal = filtro.DtaFim;
            // DISTINCT matters here. OFI_SOLICITACAO and OFI_SERVICO_SOLICITADO are joined by
            // CONTATO, but none of their columns is selected, so several requests for one contact
            // would otherwise repeat the same interruption row.
            string sql = $@"select distinct
				sp.NUMERO_DN DealerId,
				mec.SIGLA_MEC Mecanico,	";
            // Each dialect formats the day on its own, both as day/month/year text.
            if (DbContext.IsSqlServer())
            {
                sql += $@" 	format(cdt.DTA_INICIO, 'dd/MM/yyyy') as DateBase, ";
            }
            else if (DbContext.IsOracle())
            {
                sql += $@"	to_char(cdt.DTA_INICIO, 'DD/MM/YYYY') DateBase,	 ";
            }
            // OsAgendamento is 'SIM' when the linked OFI_ATENDIMENTO row has a DTA_AGENDAMENTO and
            // 'NÃO' when it is null.
            sql += $@"		ocsp.NRO_OS Os,
				case	
					when oat.DTA_AGENDAMENTO is null then 'NÃO'
					when oat.DTA_AGENDAMENTO is not null then 'SIM'
				end	OsAgendamento, ";
            // Both dialects format the stop and return times to the minute on a 24-hour clock: HH
            // in SQL Server, HH24 in Oracle.
            if (DbContext.IsSqlServer())
            {
                sql += $@" 	format(ocsp.PARADA_INICIAL, 'dd/MM/yyyy HH:mm') AS InterrupcaoServico,
            				format(ocsp.RETORNO_PARADA, 'dd/MM/yyyy HH:mm') AS RetornoServico, ";
            }
            else if (DbContext.IsOracle())
            {
                sql += $@"	to_char(ocsp.PARADA_INICIAL, 'dd/MM/yyyy HH24:mi') InterrupcaoServico,
				to_char(ocsp.RETORNO_PARADA, 'dd/MM/yyyy HH24:mi') RetornoServico, ";
            }
            // Every join down to GER_MARCA is inner, so an interruption drops out when any of
            // those rows is missing, such as a chassis without an OFI_FICHA_SEGUIMENTO row. Only
            // GER_MOTIVO and SCA_CLASSIFICACAO_MOTIVO are left joins, so Classificacao can be null
            // while MotivoInterrupcao still comes from ocsp.
            sql += $@"		ocsp.TEMPO_TOTAL_PARADA TempoServParalisado,
				oos.REVENDA Fi,
				serv.CATEGORIA_SERVICO Linha,
				omo.MAODEOBRA Produto,
				omo.DES_MAODEOBRA DescricaoServicosProprios,
				scm.DES_CLASSIFICACAO_MOTIVO Classificacao,
				ocsp.DES_MOTIVO MotivoInterrupcao,
				mar.NOME_MARCA Marca	
			from
				OFI_CDT_SERVICO_PARADO ocsp
			inner join OFI_ORDEM_SERVICO oos on
				(oos.EMPRESA = ocsp.EMPRESA
				and oos.REVENDA = ocsp.REVENDA
				and oos.NRO_OS = OCSP.NRO_OS)
			inner join SCA_PARAMETRO sp on
				(sp.EMPRESA = ocsp.EMPRESA
				and sp.REVENDA = ocsp.REVENDA)
			inner join OFI_MECANICO mec on
				(mec.EMPRESA = ocsp.EMPRESA
				and mec.REVENDA = ocsp.REVENDA
				and mec.MECANICO = ocsp.MECANICO)
			inner join OFI_CDT cdt on
				(cdt.EMPRESA = ocsp.EMPRESA
				and cdt.REVENDA = ocsp.REVENDA
				and cdt.MECANICO = ocsp.MECANICO
				and cdt.NRO_OS = ocsp.NRO_OS
				and cdt.NRO_LANCAMENTO = ocsp.NRO_LANCAMENTO)
			inner join OFI_ATENDIMENTO oat on
				(oat.EMPRESA = oos.EMPRESA
				and oat.REVENDA = oos.REVENDA
				and oat.CONTATO = oos.CONTATO)
			inner join OFI_SOLICITACAO sol on
				(sol.EMPRESA = oos.EMPRESA
				and sol.REVENDA = oos.REVENDA
				and sol.CONTATO = oos.CONTATO)
			inner join OFI_SERVICO_SOLICITADO oss on
				(oss.EMPRESA = sol.EMPRESA
				and oss.REVENDA = sol.REVENDA
				and oss.CONTATO = sol.CONTATO
				and oss.NRO_SOLICITACAO = sol.NRO_SOLICITACAO)
			inner join OFI_SERVICO serv on
				(serv.EMPRESA = ocsp.EMPRESA
				and serv.SERVICO = ocsp.SERVICO)
			inner join OFI_MAODEOBRA omo on
				(omo.EMPRESA = serv.EMPRESA	
				and omo.MAODEOBRA = serv.MAODEOBRA)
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
			left join GER_MOTIVO gm on
				(gm.EMPRESA = ocsp.EMPRESA
				and gm.REVENDA = ocsp.REVENDA
				and gm.MOTIVO = ocsp.MOTIVO_PARADA)
			left join SCA_CLASSIFICACAO_MOTIVO scm on
				(scm.EMPRESA = gm.EMPRESA
				and scm.REVENDA = gm.REVENDA
				and scm.ID_CLASSIFICACAO = gm.ID_CLASSIFICACAO)
			where
				ocsp.EMPRESA = :Empresa
				and ocsp.REVENDA = :Revenda
			    and ocsp.PARADA_INICIAL between  {CNPUtils.DataHoraPSql(dtInicial.PrimeiroDia(), prefixoBancoForm)}  
                              and {CNPUtils.DataHoraPSql(dtFinal.UltimoDia(), prefixoBancoForm)} order by Os, InterrupcaoServico, RetornoServico";
            // :Empresa and :Revenda are bind placeholders, while the dates are inlined as
            // literals. The ORDER BY uses select aliases that are already day-first text, so
            // InterrupcaoServico sorts by the formatted string rather than by the timestamp.
            return DbContext.ObterListaScalar<ScaRelBiInterrupcoesResult>(sql, filtro, transaction);
        }
    }
}
