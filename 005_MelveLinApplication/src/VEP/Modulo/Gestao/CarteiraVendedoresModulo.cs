/*
 * Builds a sales-portfolio report per seller and client from one large dialect-aware SQL query,
 * then summarises it per seller as status and classification counts and percentages.
 * ObterCarteiraVendedor assembles the query, embedding four monthly sales subqueries produced by
 * ObterSqlVendasNoPeriodo, and finishes each row through
 * ContatosCarteiraClientesModulo.AtribuiCampos with two stored parameters. ObterPerfilVendedor
 * calls it and aggregates the rows by seller name. BancoDeDados is read throughout so the date
 * literals and the day-difference expression match the connected database. Callers whose user
 * status is "U" have the seller in the filter replaced by the seller linked to their user.
 */
using MelveLin.Application.VEP.Modulo.Contatos;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;

namespace MelveLin.Application.VEP.Modulo.Gestao
{
    public class CarteiraVendedoresModulo : BaseModulo
    {

        /// <summary>
        /// Dialect tag passed to CNPUtils date helpers and used to choose the day-difference
        /// syntax; any connection that is not SQL Server is treated as Oracle.
        /// </summary>
        public string BancoDeDados
        {
            get
            {
                if (!DbContext.IsSqlServer())
                {
                    return "ORACLE";
                }
                return "SQLSERVER";
            }
        }

        /// <summary>
        /// Filter values are bound by name from the filter object itself, so Empresa, Revenda and
        /// Vendedor must be set as the SQL expects. Mes1 to Mes4 hold net sales for the month of
        /// Data and the three months before it, Dias the days since the client's latest follow-up,
        /// and DataUltimaNota the date of the latest qualifying note before the end of Data's
        /// month.
        /// </summary>
        public IEnumerable<ContatosCarteiraClientesModel> ObterCarteiraVendedor(CarteiraVendedoresFiltroModel filtro)
        {
            var sql = "";
            // Data drives every month window and the cut-off date, so a missing date is rejected
            // with status 412 before any query runs.
            if (filtro.Data == null)
            {
                throw new BeltaroException("Campo data obrigatório!", "", null, 412);
            }

            // A "U" user may only see their own portfolio, so any seller sent in the filter is
            // overwritten by the seller linked to that user.
            if (GerUsuario.BuscaStatus(filtro.Usuario) == "U")
            {
                filtro.Vendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :Empresa and revenda = :Revenda and usuario = :Usuario", new { Empresa = filtro.Empresa, Revenda = filtro.Revenda, Usuario = filtro.Usuario });
            }

            // A null seller is passed to the monthly subqueries as 0, which makes each of them
            // pick the lowest-numbered VEP seller of the client instead of a fixed seller.
            sql = $@"select
			FV.NOME NomeVendedor,
			FV.VENDEDOR Vendedor,
			FC.CLIENTE Cliente,
			FC.NOME NomeCliente,
			FC.LOGRADOURO_ENTREGA LogradouroEntrega,
			FC.BAIRRO_ENTREGA BairroEntrega,
			FC.MUNICIPIO_ENTREGA Cidade,
		    FC.CLASSE_PECAS_RENNOTIA ClassePecasRennotia ,
			FS.DES_SEGMENTO DesSegmento,
			{ObterSqlVendasNoPeriodo(filtro.Vendedor ?? 0, (DateTime)filtro.Data)} Mes1,
			{ObterSqlVendasNoPeriodo(filtro.Vendedor ?? 0, ((DateTime)filtro.Data).AddMonths(-1))} Mes2,
			{ObterSqlVendasNoPeriodo(filtro.Vendedor ?? 0, ((DateTime)filtro.Data).AddMonths(-2))} Mes3,
			{ObterSqlVendasNoPeriodo(filtro.Vendedor ?? 0, ((DateTime)filtro.Data).AddMonths(-3))} Mes4,
			( ";

            // Dias subtracts dates directly on Oracle after truncating the follow-up date to a
            // day, and uses DATEDIFF in days on SQL Server, both against today's date.
            if (BancoDeDados == "ORACLE")
            {
                sql = sql + " SELECT " + CNPUtils.DataPSql(DateTime.Now, BancoDeDados) + " - to_date(to_char(max(CP.DTA_PROVIDENCIA), 'DD/MM/YYYY'), 'DD/MM/YYYY') ";
            }
            else
            {
                sql = sql + " SELECT (DATEDIFF(day,max (CP.DTA_PROVIDENCIA), " + CNPUtils.DataPSql(DateTime.Now, BancoDeDados) + " )) ";
            }

            // Dias counts only contacts with origin 'P' for clients in a VEP portfolio;
            // DataUltimaNota restricts itself to the highest FATOPERACAO among closed sale notes
            // from departments 'B' or 'T' dated before the last day of Data's month.
            sql = sql +
            $@"			from
				CAC_CONTATO CC
			INNER JOIN CAC_PROVIDENCIA CP ON
				(CC.EMPRESA = CP.EMPRESA
				AND CC.REVENDA = CP.REVENDA
				AND CC.CONTATO = CP.CONTATO)
			INNER JOIN FAT_CLIENTE_VENDEDOR FCV ON
				(FCV.EMPRESA = CC.EMPRESA
				AND FCV.REVENDA = CC.REVENDA
				AND FCV.CLIENTE = CC.CLIENTE)
			WHERE
				CC.EMPRESA = :Empresa
				AND CC.REVENDA = :Revenda
				AND CC.ORIGEM = 'P'
				AND FCV.CARTEIRA_VEP = 'S'
				and FC.CLIENTE = CC.CLIENTE
			group by
				cc.CLIENTE ) Dias ,
			(
			Select
				MAX(FMC.DTA_ENTRADA_SAIDA)
			from
				FAT_MOVIMENTO_CAPA FMC
			inner join FAT_MOVIMENTO_ITEM FMI on
				(FMI.EMPRESA = FMC.EMPRESA
				and FMI.REVENDA = FMC.REVENDA
				and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
				and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
				and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
				and FMI.CONTADOR = FMC.CONTADOR
				and FMI.EMPRESA = :Empresa
				and FMI.REVENDA = :Revenda)
			inner join OFI_ATENDIMENTO OA on
				(OA.EMPRESA = FMC.EMPRESA
				and OA.REVENDA = FMC.REVENDA
				and OA.CONTATO = FMC.CONTATO )
			inner join FAT_VENDEDOR FV on
				(FV.EMPRESA = OA.EMPRESA
				and FV.REVENDA = OA.REVENDA
				and FV.VENDEDOR = OA.VENDEDOR)
			where
				FMC.EMPRESA = :Empresa
				and FMC.REVENDA = :Revenda
				and FMC.CLIENTE = FC.CLIENTE
				and FMC.FATOPERACAO = (
				select
					MAX(FATOPERACAO)
				from
					FAT_MOVIMENTO_CAPA FC1
				inner join FAT_MOVIMENTO_ITEM FM1 on
					(FC1.EMPRESA = FM1.EMPRESA
					and FC1.REVENDA = FM1.REVENDA
					and FC1.NUMERO_NOTA_FISCAL = FM1.NUMERO_NOTA_FISCAL
					and FC1.TIPO_TRANSACAO = FM1.TIPO_TRANSACAO
					and FC1.SERIE_NOTA_FISCAL = FM1.SERIE_NOTA_FISCAL
					and FC1.CONTADOR = FM1.CONTADOR
					and FC1.EMPRESA = :Empresa
					and FC1.REVENDA = :Revenda
					and FC1.STATUS = 'F')
				inner join OFI_ATENDIMENTO OA1 on
					(OA1.EMPRESA = FC1.EMPRESA
					and OA1.REVENDA = FC1.REVENDA
					and OA1.CONTATO = FC1.CONTATO )
				inner join FAT_VENDEDOR FV1 on
					(FV1.EMPRESA = OA1.EMPRESA
					and FV1.REVENDA = OA1.REVENDA
					and FV1.VENDEDOR = OA1.VENDEDOR)
				inner join FAT_TIPO_TRANSACAO FT on
					(FT.TIPO_TRANSACAO = FC1.TIPO_TRANSACAO)
				inner join GER_DEPARTAMENTO GD on
					(GD.EMPRESA = FC1.EMPRESA
					and GD.REVENDA = FC1.REVENDA
					and GD.DEPARTAMENTO = FC1.DEPARTAMENTO)
				where
					GD.IDENTIFICACAO IN ('B', 'T')
					and FC1.EMPRESA = :Empresa
					and FC1.REVENDA = :Revenda
					and FC1.STATUS = 'F'
					and FT.TIPO = 'S'
					and FT.SUBTIPO_TRANSACAO = 'N'
					and FC1.DTA_ENTRADA_SAIDA < {CNPUtils.DataPSql(((DateTime)filtro.Data).UltimoDia(), BancoDeDados)}
					and FC1.CLIENTE = FMC.CLIENTE )
			group by
				FMC.CLIENTE,
				FMC.TOT_NOTA_FISCAL,
				coalesce(FMC.VALDESCONTO,
				0),
				FV.NOME ) DataUltimaNota
		from
			FAT_VENDEDOR FV
		inner join GER_DEPARTAMENTO GD on
			(GD.EMPRESA = FV.EMPRESA
			and GD.REVENDA = FV.REVENDA
			and GD.DEPARTAMENTO = FV.DEPARTAMENTO)
		inner join FAT_CLIENTE_VENDEDOR FCV on
			(FCV.EMPRESA = FV.EMPRESA
			and FCV.REVENDA = FV.REVENDA
			and FCV.VENDEDOR = FV.VENDEDOR)
		inner join FAT_CLIENTE FC on
			(FC.CLIENTE = FCV.CLIENTE)
		inner join FAT_CATEGORIA_CLIENTE FCC on
			(FCC.CATEGORIA = FC.CATEGORIA )
		left join FAT_SEGMENTO FS on
			(FS.SEGMENTO = FC.SEGMENTO_PADRAO)
		where
			FV.EMPRESA = :Empresa
			and FV.REVENDA = :Revenda
			and FV.FUNCAO = 'V'
			and GD.IDENTIFICACAO in ('B', 'T')
			and FCV.CARTEIRA_VEP = 'S' ";
            // With a null seller the lifted comparison is false and every seller is listed; 0 or
            // any positive value filters on that seller.
            if (filtro.Vendedor > -1)
            {
                sql = sql + " and FV.VENDEDOR = :Vendedor";
            }
            if (filtro.MostrarSomenteAtivos)
            {
                sql = sql + " AND FV.ATIVO = 'S'";
            }
            // Rows are ordered by the current month's sales, then client name; every
            // non-aggregated selected column must appear in this grouping for both dialects.
            sql = sql +
            $@" group by
			FV.NOME ,
			FV.VENDEDOR ,
			FC.NOME ,
			FC.CLIENTE,
			FS.DES_SEGMENTO,
			FC.LOGRADOURO_ENTREGA,
			FC.BAIRRO_ENTREGA,
			FC.MUNICIPIO_ENTREGA,
            FC.CLASSE_PECAS_RENNOTIA,
			FS.SEGMENTO
			order by
			Mes1 ,
			FC.NOME";
            var lista = DbContext.ObterLista<ContatosCarteiraClientesModel>(sql, filtro);
            // Both parameters are read per call and handed to AtribuiCampos together with the last
            // day of Data's month, which fills the derived fields such as status and
            // classification.
            var encerrarProposta = new VeiParametroModulo().ObterParametro<string>(filtro.Empresa, filtro.Revenda, "ENCERRAR_PROPOSTA_RENNOTIA");
            var classificacaoClienteParametro = new RENNOTIAParametroModulo(DbContext).ObterClassificacaoCliente(filtro.Empresa, filtro.Revenda, RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente.FluxoCaixa);
            var modulocontatos = new ContatosCarteiraClientesModulo();
            return modulocontatos.AtribuiCampos(classificacaoClienteParametro, lista, filtro.Empresa, filtro.Revenda, ((DateTime)filtro.Data).UltimoDia(), encerrarProposta);
        }

        /// <summary>
        /// Builds one summary per seller name, so two sellers with the same name are merged into
        /// one entry.
        /// </summary>
        public List<GestaoPerfilCarteiraVendedorModel> ObterPerfilVendedor(CarteiraVendedoresFiltroModel filtro)
        {
            // Non-"U" users always get every seller, because the seller is cleared to null
            // whatever the filter carried.
            if(GerUsuario.BuscaStatus(filtro.Usuario) == "U"){
                filtro.Vendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :Empresa and revenda = :Revenda and usuario = :Usuario", new { Empresa = filtro.Empresa, Revenda = filtro.Revenda, Usuario = filtro.Usuario });
            }else{
                filtro.Vendedor = null;
            }

            var lista = ObterCarteiraVendedor(filtro);
            var modulocontatos = new ContatosCarteiraClientesModulo();
            var encerrarProposta = new VeiParametroModulo().ObterParametro<string>(filtro.Empresa, filtro.Revenda, "ENCERRAR_PROPOSTA_RENNOTIA");
            var classificacaoClienteParametro = new RENNOTIAParametroModulo(DbContext).ObterClassificacaoCliente(filtro.Empresa, filtro.Revenda, RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente.FluxoCaixa);
            // AtribuiCampos is applied to the list returned by ObterCarteiraVendedor using the
            // same two parameters and month-end date.
            lista = modulocontatos.AtribuiCampos(classificacaoClienteParametro, lista, filtro.Empresa, filtro.Revenda, ((DateTime)filtro.Data).UltimoDia(), encerrarProposta);
            var modelo = new GestaoPerfilCarteiraVendedorModel();
            
            var lst = new List<GestaoPerfilCarteiraVendedorModel>();

            // Takes the first row of each seller name as the group key; the inner filter then
            // gathers all rows for that name.
            foreach (var vendedor in lista.GroupBy(x => x.NomeVendedor).Select(x => x.First()).ToList())
            {
                var vnd = lista.Where(x => x.NomeVendedor == vendedor.NomeVendedor).ToList();
                modelo = new GestaoPerfilCarteiraVendedorModel();
                foreach (var item in vnd)
                {
                    modelo.NomeVendedor = vendedor.NomeVendedor;
                    
                    // Only the four listed status texts are counted; any other status adds nothing
                    // to the totals.
                    if (item.StatusCliente == "Ativo")
                    {
                        modelo.Ativo = modelo.Ativo + 1;
                    }
                    else if (item.StatusCliente == "Em Risco")
                    {
                        modelo.EmRisco = modelo.EmRisco + 1;
                    }
                    else if (item.StatusCliente == "Inativando")
                    {
                        modelo.Inativando = modelo.Inativando + 1;
                    }
                    else if (item.StatusCliente == "Inativo")
                    {
                        modelo.Inativo = modelo.Inativo + 1;
                    }
                    // Likewise only "Cliente 1", "Cliente 2" and "Cliente 3" are counted,
                    // independently of the status tally.
                    if (item.ClassificacaoCliente == "Cliente 1")
                    {
                        modelo.Cliente1 = modelo.Cliente1 + 1;
                    }
                    else if (item.ClassificacaoCliente == "Cliente 2")
                    {
                        modelo.Cliente2 = modelo.Cliente2 + 1;
                    }
                    else if (item.ClassificacaoCliente == "Cliente 3")
                    {
                        modelo.Cliente3 = modelo.Cliente3 + 1;
                    }
                }

                // Percentages are shares of clients with a recognised status, not of all rows for
                // the seller.
                modelo.TotalStatusCliente = modelo.Ativo + modelo.Inativo + modelo.Inativando + modelo.EmRisco;

                // The guard avoids dividing by zero; with no counted clients the percentages keep
                // their default values.
                if (modelo.TotalStatusCliente > 0)
                {
                    // Example: Ativo 3, EmRisco 1 and the rest 0 give a total of 4, so 3 / 4 * 100
                    // = 75 for PercentualAtivo and 25 for PercentualEmRisco, then passed through
                    // RoundToCNP and Arredonda.
                    modelo.PercentualAtivo = ((double)(modelo.Ativo) / modelo.TotalStatusCliente * 100).RoundToCNP(-2).Arredonda(2);
                    modelo.PercentualEmRisco = ((double)(modelo.EmRisco) / modelo.TotalStatusCliente * 100).RoundToCNP(-2).Arredonda(2);
                    modelo.PercentualInativo = ((double)(modelo.Inativo) / modelo.TotalStatusCliente * 100).RoundToCNP(-2).Arredonda(2);
                    modelo.PercentualInativando = ((double)(modelo.Inativando) / modelo.TotalStatusCliente * 100).RoundToCNP(-2).Arredonda(2);
                }

                modelo.TotalClassificacaoCliente = modelo.Cliente1 + modelo.Cliente2 + modelo.Cliente3;

                if (modelo.TotalClassificacaoCliente > 0)
                {
                    modelo.PercentualCliente1 = ((double)(modelo.Cliente1) / modelo.TotalClassificacaoCliente * 100).RoundToCNP(-2).Arredonda(2);
                    modelo.PercentualCliente2 = ((double)(modelo.Cliente2) / modelo.TotalClassificacaoCliente * 100).RoundToCNP(-2).Arredonda(2);
                    modelo.PercentualCliente3 = ((double)(modelo.Cliente3) / modelo.TotalClassificacaoCliente * 100).RoundToCNP(-2).Arredonda(2);
                }
                // A fresh model is created for each seller, so counts never carry over between
                // sellers.
                lst.Add(modelo);
            }
            return lst;
        }

        /// <summary>
        /// Returns a parenthesised scalar subquery, not a full statement: it refers to the outer
        /// alias FC and the bound :Empresa, :Revenda and :Vendedor, so it only works embedded in a
        /// query that exposes FAT_CLIENTE as FC and supplies those parameters. It sums note totals
        /// minus discount, with a missing discount counted as 0 and an empty set yielding 0.
        /// </summary>
        public string ObterSqlVendasNoPeriodo(int vendedor, DateTime data)
        {
            var sql =
            $@"	(
			SELECT
				COALESCE(SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO, 0)), 0)
			from
				FAT_CLIENTE FC1
			left join FAT_CLIENTE_VENDEDOR FCV on
				(FC1.CLIENTE = FCV.CLIENTE)
			inner join FAT_MOVIMENTO_CAPA FMC on
				(FMC.CLIENTE = FC1.CLIENTE)
			inner join FAT_NOTAS_VENDEDOR FNV on
				(FMC.EMPRESA = FNV.EMPRESA
				and FMC.REVENDA = FNV.REVENDA
				and FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL
				and FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL
				and FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO
				and FMC.CONTADOR = FNV.CONTADOR
				and (FNV.TIPO_VENDEDOR = 'N'
				OR FNV.TIPO_VENDEDOR IS NULL))
			inner join FAT_TIPO_TRANSACAO FTT on
				(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
			inner join GER_DEPARTAMENTO GD on
				(GD.EMPRESA = FMC.EMPRESA
				and GD.REVENDA = FMC.REVENDA
				and GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
			where
				FCV.EMPRESA = :Empresa
				and FCV.REVENDA = :Revenda
				and FMC.CLIENTE = FC1.CLIENTE
				and GD.IDENTIFICACAO IN ('B', 'T')
				and FCV.EMPRESA = FNV.EMPRESA
				and FCV.REVENDA = FNV.REVENDA ";
            // A positive seller binds to :Vendedor from the outer query's parameters; 0 or a
            // negative value falls back to the client's lowest-numbered VEP seller.
            if (vendedor > 0)
            {
                sql = sql + " and FCV.VENDEDOR = :Vendedor";
            }
            else
            {
                sql = sql + @" and FCV.VENDEDOR = (select MIN(FCV2.VENDEDOR) from FAT_CLIENTE_VENDEDOR FCV2
                        where FCV2.EMPRESA = FCV.EMPRESA and FCV2.REVENDA = FCV.REVENDA
                        and FCV2.CLIENTE = FCV.CLIENTE and FCV2.CARTEIRA_VEP = 'S')";
            }
            // Only closed notes ('F') of sale type 'S' with subtype 'N' count, and the window
            // covers the whole calendar month containing data, from the first hour of its first
            // day to the last hour of its last day, so any day of a month gives the same total.
            sql = sql +
            $@" and FMC.STATUS = 'F'
				and FTT.TIPO = 'S'
				and FTT.SUBTIPO_TRANSACAO = 'N'
				and FCV.CARTEIRA_VEP = 'S'
				and FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataHoraPSql(data.PrimeiroDia().PrimeiraHora(), BancoDeDados)} 
                        and {CNPUtils.DataHoraPSql(data.UltimoDia().UltimaHora(), BancoDeDados)}
				and FMC.CLIENTE = FC.CLIENTE ) ";

            return sql;
        }
    }
}
