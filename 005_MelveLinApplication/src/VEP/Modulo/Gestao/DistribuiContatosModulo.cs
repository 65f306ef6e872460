/*
 * Searches a branch's customers with one assembled SQL statement, fills derived metrics on each
 * returned row, and records chosen customers either as agenda contacts or in a salesperson's
 * portfolio. PesquisaContatos concatenates fragments from the private builders into one query. Its
 * colon parameters bind by name from the filter object, while dates are inlined as literals
 * formatted for the engine named by BancoDeDados. Several fragments correlate to the outer alias
 * FC or read aliases such as GD and FV, so they work only inside their enclosing query. The
 * returned rows are then split by index parity and processed on two threads.
 */
using MelveLin.CacCarteiraVendedor.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Seguranca.Modulo;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.ExceptionManager;
using System.Threading;
using System.Runtime.ExceptionServices;
using TipoEndereco = MelveLin.DTO.Models.Veiculo.TipoEndereco;

namespace MelveLin.Application.VEP.Modulo.Gestao
{
    /// <summary>
    /// DbContext, which runs every query and command below, is not declared in this class.
    /// </summary>
    public class DistribuiContatosModulo : BaseModulo
    {
        /// <summary>
        /// Passed to every DataHoraPSql call so that inlined date literals match the engine;
        /// anything other than SQL Server is treated as Oracle.
        /// </summary>
        public string BancoDeDados => DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

        /// <summary>
        /// A null on either side makes the lifted comparison false, so a one-sided or empty range
        /// passes. This method runs from MontaSQLStatusCliente, so during a search it fires only
        /// after both branch revenue totals were queried and most of the SQL was built.
        /// </summary>
        public void ValidaFiltros(FiltroDistribuiContatosModel filtro)
        {
            if (filtro.DataVendaInicial > filtro.DataVendaFinal)
                throw new BeltaroException("Data da Venda inicial deve ser inferior a Data da Venda final.");
        }

        public List<DistribuiContatosModel> PesquisaContatos(FiltroDistribuiContatosModel filtro)
        {
            // The current time is read once here so the windows below share one instant;
            // ObterMesesRetroativos and ObterSQLPerfilCliente still read DateTime.Now on their
            // own.
            var agora = DateTime.Now;
            var primeiroDiaMesAtual = agora.PrimeiroDia();
            var primeiroDiaMesAnterior = agora.AddMonths(-1).PrimeiroDia();
            // Twelve months before the start of the current month. Paired with
            // ultimoDiaMesAnterior it spans the 12 completed months before this one; paired with
            // ultimoDiaMesRetroativo, which is set to the end of the current month, it also takes
            // in the current month.
            var primeiroDiaMesRetroativo = primeiroDiaMesAtual.AddMonths(-12);
            var ultimoDiaMesAtual = agora.UltimoDia();
            var ultimoDiaMesAnterior = agora.AddMonths(-1).UltimoDia();
            var ultimoDiaMesRetroativo = ultimoDiaMesAtual;
            // Used only when ConsiderarMedia is set and not 1: it gives the start of the MEDIA_ANO
            // join window and feeds the divisor of the average-range filter.
            var primeiroDiaAnoAtual = ultimoDiaMesAnterior.PrimeiroDiaMesAno();

            // Branch-wide sales totals, run as two separate queries before the main search. They
            // become the denominators of ParticipacaoClienteFatAnual and
            // ParticipacaoClienteFatMensal, and those fields are skipped when a total is zero.
            var faturamentoAnual = BuscaFaturamentoRevenda(filtro.Empresa, filtro.Revenda, primeiroDiaMesRetroativo, ultimoDiaMesAnterior);
            var faturamentoMensal = BuscaFaturamentoRevenda(filtro.Empresa, filtro.Revenda, primeiroDiaMesAtual, ultimoDiaMesAtual);

            // Each output column is either a correlated subquery on FC.CLIENTE or comes from the
            // aliases CC, FCC, FS, FREQ_ANO and FREQ_ULTIMO_MES, which are defined by joins
            // appended after the optional ones. Mes1 to Mes3 use ObterSQLPerfilCliente with a
            // dataReferencia from offsets 0, -1 and -2. A dataReferencia skips that method's
            // status switch, so the value 5 never reaches its default branch. MediaCompraMensal is
            // selected as a 12-month total and divided by 12 only later, in
            // ProcessaFormulaValores. The FROM clause already carries the optional MOVIMENTO join.
            var query = $@"Select
	                     FC.CLIENTE Cliente,
	                     FC.NOME NomeCliente,
	                     FC.MUNICIPIO_ENTREGA Cidade,
	                     FCC.NOME_CONTATO NomeContato,
	                     FC.DDD_TELEFONE DDDTelefone,
	                     FC.TELEFONE Telefone,
                         CC.DataUltimaVenda,	                     
                         FC.SITUACAO_CREDITO SituacaoCredito,
	                     FS.DES_SEGMENTO DesSegmento,
	                     FS.SEGMENTO Segmento,
                         (select
		                 MAX(CC2.DTA_CONTATO)
	                     from CAC_CONTATO CC2 where
		                 CC2.EMPRESA = :Empresa
		                 and CC2.REVENDA = :Revenda
		                 and CC2.CLIENTE = FC.CLIENTE and CC2.SITUACAO = 'F' AND ORIGEM = 'P') DataUltimoContato,
                         (select
                         SUM(FMC4.TOT_NOTA_FISCAL - COALESCE(FMC4.VALDESCONTO, 0))
                         from FAT_MOVIMENTO_CAPA FMC4 where
                         FMC4.EMPRESA = :Empresa
                         and FMC4.REVENDA = :Revenda
                         and CLIENTE = FC.CLIENTE
                         and CONTATO = CC.UltimoContato) ValorUltimaVenda,
	                     ({ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", clientesCarteira: false, dataReferencia: ObterMesesRetroativos(0, ultimoDiaMesAtual))} ) Mes1,
                         ({ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", clientesCarteira: false, dataReferencia: ObterMesesRetroativos(-1, ultimoDiaMesAtual))} ) Mes2,
                         ({ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", clientesCarteira: false, dataReferencia: ObterMesesRetroativos(-2, ultimoDiaMesAtual))} ) Mes3,
                         (select max(FV.NOME) VendedorCarteira from FAT_CLIENTE_VENDEDOR FCV inner join FAT_VENDEDOR FV ON (FCV.EMPRESA = FV.EMPRESA AND FCV.REVENDA = FV.REVENDA AND FCV.VENDEDOR = FV.VENDEDOR) where FCV.EMPRESA = :Empresa 
                         and FCV.REVENDA = :Revenda and FCV.CARTEIRA_VEP = 'S' and FCV.CLIENTE = FC.CLIENTE ) VendedorCarteira, coalesce(( {ObterSQLNotasClientePeriodo(primeiroDiaMesAtual, ultimoDiaMesAtual, -1, false)} ),0) ComprasMes, 
                         coalesce(( {ObterSQLNotasClientePeriodo(primeiroDiaMesAnterior, ultimoDiaMesAnterior, -1, false)} ),0) ComprasMesAnterior,
                         coalesce(( {ObterSQLVendasAnual(primeiroDiaMesRetroativo, ultimoDiaMesAnterior, 1)} ),0) MediaCompraMensal, FREQ_ANO.QTD_NOTA FrequenciaAno, FREQ_ULTIMO_MES.QTD_NOTA FrequenciaMes, CC.UltimoVendedor,
	                     CC.UltimoContato,
						 FC.CLASSE_PECAS_RENNOTIA ClassePecasRennotia
                         from FAT_CLIENTE FC {MontaSQLMovimentoPecas(filtro)} ";

            // Joins must come before the WHERE that opens at the AceitaSerContatado test, so this
            // join and the MEDIA_ANO join are appended here. With OrigemVendedor 1, this join is
            // the only salesperson filter. An empty Vendedor list then means no salesperson filter
            // at all, and the portfolio-type flags are not applied.
            if (!string.IsNullOrEmpty(filtro.Vendedor) && filtro.OrigemVendedor == 1)
            {
                query += ObterSqlVendedorUltimaVenda(filtro);
            }

            // ConsiderarMedia 1 sums the 13-month retroactive window. Any other non-null value
            // sums from the start of last month's year to the end of last month. The inner join drops
            // customers with no sales in that window.
            if (filtro.ConsiderarMedia != null)
            {
                // Both branches give the derived table the alias MEDIA_ANO, and the average-range
                // filter added later reads MEDIA_ANO.VALOR. That filter sits under the same
                // ConsiderarMedia != null guard, so it is only added when this join is present.
                if (filtro.ConsiderarMedia == 1)
                    query += " inner join " + ObterSQLVendasAnual(primeiroDiaMesRetroativo, ultimoDiaMesRetroativo, 2) + " MEDIA_ANO ON (MEDIA_ANO.CLIENTE = FC.CLIENTE )";
                else
                    query += " inner join " + ObterSQLVendasAnual(primeiroDiaAnoAtual, ultimoDiaMesAnterior, 2) + " MEDIA_ANO ON (MEDIA_ANO.CLIENTE = FC.CLIENTE )";
            }

            //Na query acima precisamos desta no final
            query += $@" inner join FAT_CATEGORIA_CLIENTE FCC1 on (FCC1.CATEGORIA = FC.CATEGORIA) left join FAT_SEGMENTO FS on (FS.SEGMENTO = FC.SEGMENTO_PADRAO)
                       left outer join (select FCC.CLIENTE, FCC.NOME_CONTATO, FCC.DDD_TELEFONE, FCC.TELEFONE from FAT_CLIENTE_CONTATO FCC
                       where FCC.NIVEL_DECISAO = 'C') FCC on (FCC.CLIENTE = FC.CLIENTE) left outer join (select CC.CLIENTE,
                       Max(FMC5.DTA_ENTRADA_SAIDA) DataUltimaVenda,
                       CC.CONTATO UltimoContato,
                       GU.NOME UltimoVendedor
                       from  CAC_CONTATO CC
                       inner join GER_USUARIO GU on
                       (GU.USUARIO = CC.USUARIO_ENCAMINHADO)
                       inner join FAT_MOVIMENTO_CAPA FMC5 on (FMC5.EMPRESA = CC.EMPRESA
                       AND FMC5.REVENDA = CC.REVENDA
                       AND FMC5.CONTATO = CC.CONTATO)
                       where CC.EMPRESA = :Empresa
                       and CC.REVENDA = :Revenda and CC.CONTATO = (select max(CC1.CONTATO) from CAC_CONTATO CC1 
                       inner join FAT_MOVIMENTO_CAPA FMC1 on
			           (FMC1.EMPRESA = CC1.EMPRESA
			           AND FMC1.REVENDA = CC1.REVENDA
			           AND FMC1.CONTATO = CC1.CONTATO) where CC1.EMPRESA = :Empresa and CC1.REVENDA = :Revenda and CC1.SITUACAO = 'F'
                       and CC1.CLIENTE = CC.CLIENTE and CC1.ORIGEM = 'P') group by CC.CLIENTE, GU.NOME, CC.CONTATO) CC on (FC.CLIENTE = CC.CLIENTE)
                       left outer join (Select Count(FMC.TOT_NOTA_FISCAL) QTD_NOTA, FMC.CLIENTE from FAT_MOVIMENTO_CAPA FMC inner join CAC_CONTATO CC on 
                       (CC.EMPRESA = FMC.EMPRESA and CC.REVENDA = FMC.REVENDA and CC.CONTATO = FMC.CONTATO) inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA
                       and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO) where FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda
                       and FMC.STATUS = 'F' and CC.ORIGEM = 'P' and FMC.DTA_ENTRADA_SAIDA BETWEEN {primeiroDiaMesRetroativo.DataHoraPSql(BancoDeDados)} and {ultimoDiaMesRetroativo.DataHoraPSql(BancoDeDados)}
                       and GD.IDENTIFICACAO IN ('B', 'T') group by FMC.CLIENTE ) FREQ_ANO on (FREQ_ANO.CLIENTE = CC.CLIENTE)
                       left outer join (Select Count(FMC.TOT_NOTA_FISCAL) QTD_NOTA, FMC.CLIENTE from FAT_MOVIMENTO_CAPA FMC
                       inner join CAC_CONTATO CC on (CC.EMPRESA = FMC.EMPRESA and CC.REVENDA = FMC.REVENDA and CC.CONTATO = FMC.CONTATO)
                       inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO )
                       where FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda
                       and FMC.STATUS = 'F' and CC.ORIGEM = 'P' and FMC.DTA_ENTRADA_SAIDA BETWEEN {primeiroDiaMesAnterior.PrimeiraHora().DataHoraPSql(BancoDeDados)} 
                       and {ultimoDiaMesAnterior.UltimaHoraAjustada().DataHoraPSql(BancoDeDados)} and GD.IDENTIFICACAO IN ('B', 'T') group by FMC.CLIENTE)
                       FREQ_ULTIMO_MES on (FREQ_ULTIMO_MES.CLIENTE = CC.CLIENTE)";

            // The WHERE is always opened here, so every condition appended afterwards starts with
            // " and". The frequency joins above match FREQ_ANO and FREQ_ULTIMO_MES on CC.CLIENTE.
            // A customer with no row in the CC derived table, meaning no finished 'P' contact tied
            // to an invoice, therefore gets null frequencies.
            if (filtro.AceitaSerContatado)
                query += " where FC.ACEITA_CONTATADO = 'S'";
            else
                query += " where FC.ACEITA_CONTATADO = 'N'";

            // Colon parameters such as :Cliente, :Cep, :Uf and :Bairro bind from the filtro
            // properties of the same name, because the whole filter object is passed to
            // ObterLista.
            if (filtro.Cliente != null)
                query += " and FC.CLIENTE = :Cliente";

            // Free-text values are inlined rather than bound, with each single quote doubled so
            // the literal stays closed. Name and contact person use a contains match, while city
            // uses a prefix match.
            if (!string.IsNullOrEmpty(filtro.NomeCliente))
                query += " and FC.NOME like '%" + filtro.NomeCliente.Replace("'", "''") + "%'";

            if (!string.IsNullOrEmpty(filtro.PessoaDeContato))
                query += " and FCC.NOME_CONTATO like '%" + filtro.PessoaDeContato.Replace("'", "''") + "%'";

            // Only the billing value switches to the _COBRANCA columns; any other TipoEndereco
            // value filters on the _ENTREGA columns.
            if (filtro.TipoEndereco == (int)TipoEndereco.Cobranca)
            {
                if (!string.IsNullOrEmpty(filtro.Cidade))
                    query += " and MUNICIPIO_COBRANCA LIKE '" + filtro.Cidade.Replace("'", "''") + "%'";

                if (!string.IsNullOrEmpty(filtro.Cep))
                    query += " and CEP_COBRANCA = :Cep";

                if (!string.IsNullOrEmpty(filtro.Uf))
                    query += " and UF_COBRANCA = :Uf";

                if (!string.IsNullOrEmpty(filtro.Bairro))
                    query += " and BAIRRO_COBRANCA = :Bairro";
            }
            else
            {
                if (!string.IsNullOrEmpty(filtro.Cidade))
                    query += " and MUNICIPIO_ENTREGA LIKE '" + filtro.Cidade.Replace("'", "''") + "%'";

                if (!string.IsNullOrEmpty(filtro.Cep))
                    query += " and CEP_ENTREGA = :Cep";

                if (!string.IsNullOrEmpty(filtro.Uf))
                    query += " and UF_ENTREGA = :Uf";

                if (!string.IsNullOrEmpty(filtro.Bairro))
                    query += " and BAIRRO_ENTREGA = :Bairro";
            }

            // With OrigemVendedor 0 the customer must be on a portfolio row flagged CARTEIRA_VEP
            // 'S' for a matching salesperson. The subquery is added only when a salesperson list
            // or at least one portfolio-type flag is set.
            if (filtro.OrigemVendedor == 0)
            {
                if (!string.IsNullOrEmpty(filtro.Vendedor) || filtro.ClienteCarteiraTipoBalcao || filtro.ClienteCarteiraTipoExterno || filtro.ClienteCarteiraTipoTelePecas)
                {
                    query += @" and FC.CLIENTE in ( select FCV.CLIENTE from FAT_CLIENTE_VENDEDOR FCV inner join FAT_VENDEDOR FV on (FV.EMPRESA = FCV.EMPRESA and FV.REVENDA = FCV.REVENDA
                           and FV.VENDEDOR = FCV.VENDEDOR) inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FV.EMPRESA and GD.REVENDA = FV.REVENDA and GD.DEPARTAMENTO = FV.DEPARTAMENTO)
                           where FCV.EMPRESA = :Empresa and FCV.REVENDA = :Revenda and FCV.CARTEIRA_VEP = 'S' ";

                    // ListaCodigosSegura keeps only the numeric entries of the comma list before
                    // it is inlined into the IN clause.
                    if (!string.IsNullOrEmpty(filtro.Vendedor))
                        query += " and FCV.VENDEDOR IN (" + ListaCodigosSegura(filtro.Vendedor) + ") ";

                    // The type condition reads the aliases GD and FV, both defined inside this
                    // subquery; the appended parenthesis closes the IN subquery.
                    query += ObterCondicaoTipoVendedor(filtro) + " )";
                }


            }

            // This call also runs ValidaFiltros, so an inverted sale-date range is rejected at
            // this point.
            query = MontaSQLStatusCliente(filtro, query);

            // When neither credit flag is set, no credit condition is added.
            if (filtro.SituacaoCreditoNaoAprovado && filtro.SituacaoCreditoAprovado)
                query += " and FC.SITUACAO_CREDITO in (0, 1) ";
            else if (filtro.SituacaoCreditoNaoAprovado)
                query += " and FC.SITUACAO_CREDITO = 0 ";
            else if (filtro.SituacaoCreditoAprovado)
                query += " and FC.SITUACAO_CREDITO = 1 ";

            // Both Recencia and DiasRecencia must be set. Each case passes its own mode (1, 2 or
            // 3) as the last argument of ObterSQLReciencia. Cases 1 and 2 also require that the
            // mode-3 subquery return no row. Any other Recencia value adds nothing.
            if (filtro.DiasRecencia != null && filtro.Recencia != null)
            {
                switch (filtro.Recencia)
                {
                    case 1:
                        query += $@" and exists ( {new VendaExternaPecasModulo().ObterSQLReciencia(-1, " and FC.CLIENTE = FMC.CLIENTE ", " FMC.NUMERO_NOTA_FISCAL ", filtro.DiasRecencia.Value, 1)} )
                                   and not exists ( {new VendaExternaPecasModulo().ObterSQLReciencia(-1, " and FC.CLIENTE = FMC.CLIENTE ", " FMC.NUMERO_NOTA_FISCAL ", filtro.DiasRecencia.Value, 3)} )";
                        break;
                    case 2:
                        query += $@" and exists ( {new VendaExternaPecasModulo().ObterSQLReciencia(-1, " and FC.CLIENTE = FMC.CLIENTE ", " FMC.NUMERO_NOTA_FISCAL ", filtro.DiasRecencia.Value, 2)} )
                                   and not exists ( {new VendaExternaPecasModulo().ObterSQLReciencia(-1, " and FC.CLIENTE = FMC.CLIENTE ", " FMC.NUMERO_NOTA_FISCAL ", filtro.DiasRecencia.Value, 3)} )";
                        break;
                    case 3:
                        query += " and exists ( " + new VendaExternaPecasModulo().ObterSQLReciencia(-1, " and FC.CLIENTE = FMC.CLIENTE ", " FMC.NUMERO_NOTA_FISCAL ", filtro.DiasRecencia.Value, 3) + " ) ";
                        break;
                }
            }

            // Segment codes get the same numeric filtering as salesperson codes before being
            // inlined.
            if (!string.IsNullOrEmpty(filtro.Segmentos))
            {
                query += " and FC.SEGMENTO_PADRAO IN (" + ListaCodigosSegura(filtro.Segmentos) + ") ";
            }

            if (filtro.DataCadastroClienteInicial != null)
                query += " and FC.DTA_CADASTRO >= :DataCadastroClienteInicial";

            if (filtro.DataCadastroClienteFinal != null)
                query += " and FC.DTA_CADASTRO <= :DataCadastroClienteFinal";

            // Setting either registration bound also limits the search to customers whose origin
            // company and branch are the ones being searched.
            if (filtro.DataCadastroClienteInicial != null || filtro.DataCadastroClienteFinal != null)
                query += " and FC.EMPRESA_ORIGEM = :Empresa and FC.REVENDA_ORIGEM = :Revenda ";

            // The range applies only when MediaComprasInicial is set; a MediaComprasFinal on its
            // own is ignored. The parenthesis opened with the lower bound is closed after the
            // optional upper bound.
            if (filtro.ConsiderarMedia != null)
            {
                if (filtro.MediaComprasInicial != null)
                {
                    if (filtro.ConsiderarMedia == 1) //Media do ultimo ano
                    {
                        query += $" AND (MEDIA_ANO.VALOR /12 >= :MediaComprasInicial";
                        if (filtro.MediaComprasFinal != null)
                            query += " AND MEDIA_ANO.VALOR / 12 <= :MediaComprasFinal";
                    }
                    else    // Esse ano
                    {
                        // The divisor is DifMeses between last month's end and
                        // primeiroDiaAnoAtual, plus one, written into the SQL as a number. For
                        // example, a difference of 3 gives VALOR / 4, so a total of 4000 averages
                        // 1000.
                        query += $" AND (MEDIA_ANO.VALOR / {ultimoDiaMesAnterior.DifMeses(primeiroDiaAnoAtual) + 1} >= :MediaComprasInicial";
                        if (filtro.MediaComprasFinal != null)
                            query += $" AND MEDIA_ANO.VALOR / {ultimoDiaMesAnterior.DifMeses(primeiroDiaAnoAtual) + 1} <= :MediaComprasFinal";
                    }

                    query += ") ";
                }
            }

            // Every non-aggregated selected column has to appear in this list, so adding a column
            // to the select means adding it here too. The grouping also folds rows that the joins
            // duplicate whenever all listed values match.
            query += @" group by FC.CLIENTE, 
			          FC.NOME, 
			          FC.MUNICIPIO_ENTREGA, 
			          FCC.NOME_CONTATO, 
			          FC.DDD_TELEFONE, 
			          FC.TELEFONE, 
			          FC.TELEFONE, 
			          FC.SITUACAO_CREDITO, 
			          FS.DES_SEGMENTO, 
			          FREQ_ANO.QTD_NOTA, 
			          FREQ_ULTIMO_MES.QTD_NOTA, 
			          FS.SEGMENTO,
                      CC.UltimoVendedor,
	                  CC.DataUltimaVenda,
                      CC.UltimoContato,
                      FC.CLASSE_PECAS_RENNOTIA";



            var retorno = DbContext.ObterLista<DistribuiContatosModel>(query, filtro);

            // Callers never receive an empty list, because no match is reported as an exception
            // instead.
            if (retorno.Count() == 0)
                throw new BeltaroException("Nenhum cliente encontrado com base nos filtros selecionados!");

            // Even and odd positions form two disjoint lazy sequences over the same list, so each
            // model object is changed by one thread only and the changes appear in retorno itself.
            // For example, five rows give positions 0, 2 and 4 to the worker thread and 1 and 3 to
            // the caller.
            var queueMetadeDaColecao1 = retorno.Select((x, i) => new { x, i }).Where(t => t.i % 2 == 0).Select(t => t.x);
            var queueMetadeDaColecao2 = retorno.Select((x, i) => new { x, i }).Where(t => t.i % 2 != 0).Select(t => t.x);

            // Read once on the calling thread and then only read by both halves.
            string encerrarPropostaRennotia = new VeiParametroModulo().ObterParametro<string>(filtro.Empresa, filtro.Revenda, "ENCERRAR_PROPOSTA_RENNOTIA");

            // Set by the worker and read only after Join returns, and Join makes the write visible
            // to this thread.
            Exception erroThread = null;
            Thread th = new Thread(() =>
            {
                try
                {
                    // Processes the even-position half on the new thread, storing any exception so
                    // it is not lost with the thread.
                    ExecutaFormulaValores(queueMetadeDaColecao1, filtro, faturamentoAnual, faturamentoMensal, encerrarPropostaRennotia);
                }
                catch (Exception ex)
                {
                    erroThread = ex;
                }
            });
            th.Start();

            // The calling thread handles the odd positions while the worker runs.
            ExecutaFormulaValores(queueMetadeDaColecao2, filtro, faturamentoAnual, faturamentoMensal, encerrarPropostaRennotia);

            th.Join();

            // Rethrows the worker's exception with its original stack trace rather than wrapping
            // it.
            if (erroThread != null)
                ExceptionDispatchInfo.Capture(erroThread).Throw();

            return retorno;
        }

        /// <summary>
        /// Splits on commas, trims each entry, keeps the entries long.TryParse accepts and rejoins
        /// them with commas; for example, "12, ab ,7" becomes "12,7". Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string ListaCodigosSegura(string lista)
        {
            if (string.IsNullOrEmpty(lista))
                return lista;

            return string.Join(",", lista.Split(',').Select(v => v.Trim()).Where(v => long.TryParse(v, out _)));
        }

        /// <summary>
        /// Loads the VolumeClienteVEP thresholds once per call, which is once per half during a
        /// search, then fills each row in turn.
        /// </summary>
        private void ExecutaFormulaValores(IEnumerable<DistribuiContatosModel> dadosRetorno, FiltroDistribuiContatosModel filtro, decimal faturamentoAnual, decimal faturamentoMensal, string encerrarPropostaRennotia)
        {
            var volumeClienteVEP = PecParametroModulo.ObterVolumeClienteVEP(filtro.Empresa, filtro.Revenda);

            foreach (var item in dadosRetorno)
            {
                ProcessaFormulaValores(item, volumeClienteVEP, faturamentoAnual, faturamentoMensal, encerrarPropostaRennotia);
            }
        }

        /// <summary>
        /// Step order matters. TicketMedioAno and ParticipacaoClienteFatAnual read
        /// MediaCompraMensal while it still holds the 12-month total; it is divided by 12 only
        /// afterwards, so later steps compare against the monthly average. Example: a total of
        /// 12000 with FrequenciaAno 10 gives a ticket of 1200, and against a branch year of 240000
        /// the share is 5. MediaCompraMensal then becomes 1000, so ComprasMes 1500 yields
        /// DiferencaPercentualMesEInst 50. Any field whose guard fails keeps its previous value.
        /// </summary>
        private void ProcessaFormulaValores(DistribuiContatosModel item, VolumeClienteVEP volumeClienteVEP, decimal faturamentoAnual, decimal faturamentoMensal, string encerrarPropostaRennotia)
        {
            decimal faturamento;
            if (item.FrequenciaAno > 0)
            {
                item.TicketMedioAno = ((double)(item.MediaCompraMensal / item.FrequenciaAno).Value).Arredonda(2);
            }

            if (faturamentoAnual > 0)
            {
                item.ParticipacaoClienteFatAnual = ((double)(item.MediaCompraMensal / faturamentoAnual) * 100).RoundToCNP(-2).Arredonda(2);
            }

            item.MediaCompraMensal = (item.MediaCompraMensal / 12).Arredonda(2);
            // Mean of the three month columns: 300, 0 and 600 give 300. A sum of zero or less
            // leaves 0 without dividing.
            faturamento = item.Mes1 + item.Mes2 + item.Mes3;
            item.MediaFaturamento = faturamento > 0 ? (faturamento / 3).Arredonda(2) : 0;
            // The classification depends on MediaFaturamento, so it has to run after the line
            // above.
            item.ClassificacaoCliente = new VendaExternaPecasModulo().ObterClassificacaoCliente(volumeClienteVEP, item.MediaFaturamento, encerrarPropostaRennotia, item.ClassePecasRennotia);

            // Example: ComprasMes of 1500 against 1000 last month gives 50. With no purchases last
            // month, the field is left as it was.
            if (item.ComprasMesAnterior > 0)
            {
                item.DiferencaPercentual = ((double)((item.ComprasMes - item.ComprasMesAnterior) / item.ComprasMesAnterior) * 100).RoundToCNP(-2);
            }

            if (item.MediaCompraMensal > 0)
            {
                item.DiferencaPercentualMesEInst = ((double)((item.ComprasMes - item.MediaCompraMensal) / item.MediaCompraMensal) * 100).RoundToCNP(-2).Arredonda(2);
            }

            if (faturamentoMensal > 0)
            {
                item.ParticipacaoClienteFatMensal = ((double)(item.ComprasMes / faturamentoMensal) * 100).RoundToCNP(-2).Arredonda(2);
            }

            // FrequenciaMes is null when the customer had no row in FREQ_ULTIMO_MES, which leaves
            // the ticket at its prior value. Example: 2000 over 4 invoices gives 500.
            if (item.FrequenciaMes != null)
            {
                item.TicketMedioUltimoMes = ((double)(item.ComprasMesAnterior / item.FrequenciaMes.Value)).RoundToCNP(-2).Arredonda(2);
            }

            // With a positive monthly ticket, the variation is relative to the year ticket (150
            // against 120 gives 25), or 0 when the year ticket is 0. Otherwise, a monthly ticket
            // that differs from the year ticket (0 against 120) sets -100, and two equal tickets
            // leave the field unchanged.
            if (item.TicketMedioUltimoMes > 0)
            {
                item.VariacaoTicketMedioAnoMes = item.TicketMedioAno.IsEqual(0) ? 0 : (((item.TicketMedioUltimoMes - item.TicketMedioAno) / item.TicketMedioAno) * 100).RoundToCNP(-2).Arredonda(2);
            }
            else
            {
                if (!item.TicketMedioUltimoMes.IsEqual(item.TicketMedioAno))
                    item.VariacaoTicketMedioAnoMes = -100;
            }
        }

        /// <summary>
        /// tipo 1 yields a scalar subquery correlated to the outer FC.CLIENTE, used in the select
        /// list. tipo 2 yields a derived table with one Valor and Cliente row per customer, used by
        /// the MEDIA_ANO join. Both sum item values net of discount for STATUS 'F' invoices with
        /// transaction TIPO 'S' and SUBTIPO 'N' in departments B or T. The window is padded with
        /// PrimeiraHora and UltimaHoraAjustada, and the whole fragment is wrapped in parentheses.
        /// </summary>
        private string ObterSQLVendasAnual(DateTime dataInicio, DateTime dataFim, int tipo)
        {
            string sql;
            if (tipo == 1)
            {
                sql = @" (Select sum (FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) Valor";
            }
            else
            {
                sql = @" (Select sum (FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) Valor , FMC.CLIENTE Cliente ";
            }

            sql += $@" from FAT_MOVIMENTO_CAPA FMC inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA and FMI.REVENDA = FMC.REVENDA
                       and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                       and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and FMI.CONTADOR = FMC.CONTADOR)
                       inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                       inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA
                       and GD.DEPARTAMENTO = FMC.DEPARTAMENTO ) where FMI.EMPRESA = :Empresa and FMI.REVENDA = :Revenda and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N' ";
            if (tipo == 1)
            {
                sql += " and FMC.CLIENTE = FC.CLIENTE ";
            }
            sql += $@" and FMC.STATUS = 'F' and FMC.DTA_ENTRADA_SAIDA BETWEEN {dataInicio.PrimeiraHora().DataHoraPSql(BancoDeDados)}
                           and {dataFim.UltimaHoraAjustada().DataHoraPSql(BancoDeDados)} and GD.IDENTIFICACAO IN ('B', 'T')";

            if (tipo == 2)
            {
                sql += " group by FMC.CLIENTE";
            }
            sql += ")";
            return sql;
        }

        /// <summary>
        /// For numeroMes zero or above, the offset stays 0 and dataReferencia is returned
        /// unchanged. For a negative numeroMes, the offset is the negated DifMeses between a base
        /// date and dataReferencia shifted by numeroMes. The base is the current time when
        /// DifMeses(now, dataReferencia) is 0, and dataReferencia otherwise. ObterSQLPerfilCliente
        /// uses only the month of the result, widening it to its first and last day.
        /// </summary>
        public DateTime ObterMesesRetroativos(int numeroMes, DateTime dataReferencia)
        {
            int diferencaDeMeses = 0;
            DateTime agora = DateTime.Now;
            if (agora.DifMeses(dataReferencia) == 0)
            {
                if (numeroMes < 0)
                    diferencaDeMeses = agora.DifMeses(dataReferencia.AddMonths(numeroMes)) * -1;
            }
            else if (numeroMes < 0)
                diferencaDeMeses = dataReferencia.DifMeses(dataReferencia.AddMonths(numeroMes)) * -1;

            return dataReferencia.AddMonths(diferencaDeMeses);
        }

        /// <summary>
        /// With detalhado set, the query returns one row per invoice with columns named for
        /// DetalhesNotaModel; otherwise it returns one SUM scalar for a select list. A cliente
        /// above -1 binds :Cliente, while -1 correlates to the outer alias FC, so that form only
        /// runs inside a query that defines FC.
        /// </summary>
        private string ObterSQLNotasClientePeriodo(DateTime dataInicio, DateTime dataFim, int cliente, bool detalhado)
        {
            string sql;
            if (detalhado)
            {
                sql = @"SELECT FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMC.TIPO_TRANSACAO TipoTransacao,
                            FMC.DTA_ENTRADA_SAIDA DataUltimaVenda,
                            FMC.CONTADOR Contador,
                            SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) ValorItens ";
            }
            else
            {
                sql = " Select SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0))";
            }

            sql += @$"  FROM FAT_MOVIMENTO_CAPA FMC INNER JOIN FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
		                and FMI.REVENDA = FMC.REVENDA
		                and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
		                and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
		                and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
		                and FMI.CONTADOR = FMC.CONTADOR)
                        inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
                        inner join FAT_TIPO_TRANSACAO FTT on
                        (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                        where FMI.EMPRESA = :Empresa and FMI.REVENDA = :Revenda
                        and FMC.STATUS = 'F' and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N'
                        and FMC.DTA_ENTRADA_SAIDA BETWEEN {dataInicio.PrimeiraHora().DataHoraPSql(BancoDeDados)} AND 
                        {dataFim.UltimaHora().DataHoraPSql(BancoDeDados)} and GD.IDENTIFICACAO IN ('B', 'T') ";

            if (cliente > -1)
                sql += " and FMC.CLIENTE = :Cliente";
            else sql += " and FMC.CLIENTE = FC.CLIENTE ";

            if (detalhado)
            {
                sql += @" group by FMC.NUMERO_NOTA_FISCAL,
                          FMC.SERIE_NOTA_FISCAL,
                          FMC.TIPO_TRANSACAO,
                          FMC.CONTADOR,
                          FMC.DTA_ENTRADA_SAIDA";
            }
            return sql;
        }

        /// <summary>
        /// Also runs ValidaFiltros. The selected statuses go into one parenthesised group joined
        /// with OR, each an Exists test on ObterSQLPerfilCliente. Inativo uses not Exists, so it
        /// keeps customers with no invoice from the 91-day cutoff onward. For example, Ativo plus
        /// Inativo gives " and (  Exists((…)) OR  not Exists((…)) ) ". With no flag set, the SQL is
        /// returned unchanged.
        /// </summary>
        public string MontaSQLStatusCliente(FiltroDistribuiContatosModel filtro, string sql)
        {
            ValidaFiltros(filtro);

            if (filtro.StatusClienteAtivo || filtro.StatusClienteEmRisco || filtro.StatusClienteInativando || filtro.StatusClienteInativo)
            {
                bool primeiraCondicao = false;
                bool primeiroStatus = true;

                sql += " and ( ";
                //Primeiro status
                if (filtro.StatusClienteAtivo)
                {
                    primeiraCondicao = true;
                    primeiroStatus = false;
                    sql += " Exists(( " + ObterSQLPerfilCliente((int)PerfilCliente.Ativo, -1, " and FC1.CLIENTE = FC.CLIENTE ", " FC1.CLIENTE ", false) + " )) ";
                }

                if (filtro.StatusClienteEmRisco)
                {
                    if (!primeiroStatus)
                        sql += primeiraCondicao ? " OR " : " AND ";

                    primeiraCondicao = true;
                    primeiroStatus = false;

                    sql += " Exists(( " + ObterSQLPerfilCliente((int)PerfilCliente.EmRisco, -1, " and FC1.CLIENTE = FC.CLIENTE ", " FC1.CLIENTE ", false) + " )) ";
                }

                if (filtro.StatusClienteInativando)
                {
                    if (!primeiroStatus)
                        sql += primeiraCondicao ? " OR " : " AND ";

                    primeiraCondicao = true;
                    primeiroStatus = false;
                    sql += " Exists(( " + ObterSQLPerfilCliente((int)PerfilCliente.Inativando, -1, " and FC1.CLIENTE = FC.CLIENTE ", " FC1.CLIENTE ", false) + " )) ";
                }

                if (filtro.StatusClienteInativo)
                {
                    if (!primeiroStatus)
                        sql += primeiraCondicao ? " OR " : " AND ";

                    sql += " not Exists(( " + ObterSQLPerfilCliente((int)PerfilCliente.Inativo, -1, " and FC1.CLIENTE = FC.CLIENTE ", " FC1.CLIENTE ", false) + " )) ";
                }


                sql += " ) ";
            }
            return sql;
        }

        /// <summary>
        /// Returns "SELECT " + resultado + the FROM/WHERE below + the date condition + sqlAnd, in
        /// that order, so sqlAnd must start with " and" and any alias it names must exist in the
        /// enclosing query. Without dataReferencia, the status selects a day window counted back
        /// from now: Ativo is the last 30 days, EmRisco 31 to 60, Inativando 61 to 90, and Inativo
        /// anything from 91 days ago on. With dataReferencia, the window is that whole calendar
        /// month. An empty resultado counts distinct customers.
        /// </summary>
        public string ObterSQLPerfilCliente(int statusCliente, int codigoVendedor, string sqlAnd, string resultado, bool clientesCarteira = true, DateTime? dataReferencia = null)
        {
            string sql, sqlCountCliente, sqlWhere;

            string sqlDtaEntradaSaida = "";
            DateTime? dataInicio;
            DateTime? dataFim;

            if (dataReferencia != null)
            {
                dataInicio = dataReferencia.Value.PrimeiroDia().PrimeiraHora();
                dataFim = dataReferencia.Value.UltimoDia().UltimaHora();
            }
            else
                switch (statusCliente)
                {
                    case (int)PerfilCliente.Ativo:
                        dataInicio = DateTime.Now.AddDays(-30);
                        dataFim = DateTime.Now;
                        break;
                    case (int)PerfilCliente.EmRisco:
                        dataInicio = DateTime.Now.AddDays(-60);
                        dataFim = DateTime.Now.AddDays(-31);
                        break;
                    case (int)PerfilCliente.Inativando:
                        dataInicio = DateTime.Now.AddDays(-90);
                        dataFim = DateTime.Now.AddDays(-61);
                        break;
                    case (int)PerfilCliente.Inativo:
                        dataInicio = null;
                        dataFim = DateTime.Now.AddDays(-91);
                        break;
                    default:
                        throw new BeltaroException("Status do cliente inválido");
                }

            if (string.IsNullOrEmpty(resultado))
            {
                resultado = " COUNT(DISTINCT(FC1.CLIENTE)) ";
            }
            sqlCountCliente = "SELECT " + resultado;

            // Invoices count only through FAT_NOTAS_VENDEDOR rows whose TIPO_VENDEDOR is 'N' or
            // null, and only in departments B or T. The same text is reused inside the not-in
            // subquery below, so a change here alters both.
            sqlWhere = @" from FAT_CLIENTE FC1 left join FAT_CLIENTE_VENDEDOR FCV on (FC1.CLIENTE = FCV.CLIENTE) inner join FAT_MOVIMENTO_CAPA FMC
                        on (FMC.CLIENTE = FC1.CLIENTE) inner join FAT_NOTAS_VENDEDOR FNV on (FMC.EMPRESA = FNV.EMPRESA and FMC.REVENDA = FNV.REVENDA
                        and FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL and FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL 
                        and FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO and FMC.CONTADOR = FNV.CONTADOR and (FNV.TIPO_VENDEDOR = 'N' OR FNV.TIPO_VENDEDOR IS NULL))
                        inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA
                        and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO) where FCV.EMPRESA = :Empresa and FCV.REVENDA = :Revenda
                        and FMC.CLIENTE = FC1.CLIENTE and GD.IDENTIFICACAO IN ('B', 'T') and FCV.EMPRESA = FNV.EMPRESA and FCV.REVENDA = FNV.REVENDA ";

            // -1 means all salespeople, with one portfolio row a customer so its invoices count
            // once; any other code is written into the SQL as a number.
            if (codigoVendedor > -1)
                sqlWhere += $" and FCV.VENDEDOR = {codigoVendedor} ";
            else
                sqlWhere += " and FCV.VENDEDOR = (select MIN(FCV2.VENDEDOR) from FAT_CLIENTE_VENDEDOR FCV2 where FCV2.EMPRESA = FCV.EMPRESA and FCV2.REVENDA = FCV.REVENDA and FCV2.CLIENTE = FCV.CLIENTE" + (clientesCarteira ? " and FCV2.CARTEIRA_VEP = 'S'" : "") + ") ";

            sqlWhere += $" and FMC.STATUS = 'F' and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N' ";

            // With clientesCarteira set, the portfolio flag is required on the joined row as well
            // as inside the MIN subquery above.
            if (clientesCarteira)
                sqlWhere += " and FCV.CARTEIRA_VEP = 'S' ";

            // For Inativo, dataInicio can be null, so only dataFim is used and the test is
            // open-ended.
            if (statusCliente != (int)PerfilCliente.Inativo)
            {
                sqlDtaEntradaSaida += $" and FMC.DTA_ENTRADA_SAIDA BETWEEN {dataInicio.Value.PrimeiraHora().DataHoraPSql(BancoDeDados)}" +
                                      $"\n                                     and {dataFim.Value.UltimaHora().DataHoraPSql(BancoDeDados)}";
            }
            else
            {
                sqlDtaEntradaSaida += $" and FMC.DTA_ENTRADA_SAIDA >= {dataFim.Value.UltimaHora().DataHoraPSql(BancoDeDados)}";
            }



            // EmRisco and Inativando also drop customers who bought after the window end. A
            // customer whose last purchase was 45 days ago is EmRisco, but one who also bought 10
            // days ago is not.
            if (statusCliente == (int)PerfilCliente.EmRisco || statusCliente == (int)PerfilCliente.Inativando)
            {
                sqlDtaEntradaSaida += $" and FMC.CLIENTE not in (select FC1.CLIENTE {sqlWhere} and FMC.DTA_ENTRADA_SAIDA > {dataFim.Value.UltimaHora().DataHoraPSql(BancoDeDados)} )";
            }


            return sqlCountCliente + sqlWhere + sqlDtaEntradaSaida + sqlAnd;
        }

        /// <summary>
        /// Sums net item values for the whole branch rather than one customer, using the given
        /// bounds as passed with no hour padding. :empresa and :revenda bind from the anonymous
        /// object, while the dates are inlined.
        /// </summary>
        private decimal BuscaFaturamentoRevenda(int empresa, int revenda, DateTime dataInicial, DateTime dataFinal)
        {
            var query = $@"Select SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0))
                        from FAT_MOVIMENTO_CAPA FMC
                        inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                        and FMI.REVENDA = FMC.REVENDA
                        and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                        and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                        and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                        and FMI.CONTADOR = FMC.CONTADOR)
                        inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                        inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA 
                        and GD.REVENDA = FMC.REVENDA
                        and GD.DEPARTAMENTO = FMC.DEPARTAMENTO )
                        where FMI.EMPRESA = :empresa
                        and FMI.REVENDA = :revenda
                        and FMC.STATUS = 'F'
                        and FMC.DTA_ENTRADA_SAIDA BETWEEN {dataInicial.DataHoraPSql(BancoDeDados)} 
                        and {dataFinal.DataHoraPSql(BancoDeDados)}
                        and FTT.TIPO = 'S'
                        and FTT.SUBTIPO_TRANSACAO = 'N'
                        and GD.IDENTIFICACAO in ('B','T')";

            return DbContext.ObterScalar<decimal>(query, new { empresa, revenda, dataInicial, dataFinal });
        }

        /// <summary>
        /// Returns an empty string when none of the four date fields is set, so the part-group,
        /// category, item and total-sales filters take effect only alongside a date. Otherwise it
        /// builds an inner join to MOVIMENTO, one row per customer with qualifying parts invoices,
        /// which drops customers that have none.
        /// </summary>
        private string MontaSQLMovimentoPecas(FiltroDistribuiContatosModel filtro)
        {
            string sql = "";
            if (filtro.DataVendaInicial != null || filtro.DataVendaFinal != null || filtro.DataSemVendaInicial != null || filtro.DataSemVendaFinal != null)
            {
                sql += @" inner join (Select FMC.CLIENTE from FAT_MOVIMENTO_CAPA FMC inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                           and FMI.REVENDA = FMC.REVENDA and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                           and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and FMI.CONTADOR = FMC.CONTADOR) inner join FAT_TIPO_TRANSACAO FTT
                           on (FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO) inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA
                           and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO) inner join PEC_ITEM_REVENDA PIR
                           on (FMI.EMPRESA = PIR.EMPRESA and FMI.REVENDA = PIR.REVENDA and FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                           inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                           where FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N' 
                           and GD.IDENTIFICACAO in ('B','T') and FMC.STATUS =  'F' ";
                // A DataVendaInicial on its own limits sales to that single day. A DataVendaFinal
                // without an initial date adds no range but still switches the join on; the same
                // holds for the no-sale pair below.
                if (filtro.DataVendaInicial != null)
                {
                    if (filtro.DataVendaFinal != null)
                        sql += " AND FMC.DTA_ENTRADA_SAIDA between " + filtro.DataVendaInicial.Value.PrimeiraHora().DataHoraPSql(BancoDeDados) + " and " + (filtro.DataVendaFinal.Value.UltimaHoraAjustada().DataHoraPSql(BancoDeDados));
                    else
                        sql += " AND FMC.DTA_ENTRADA_SAIDA between " + filtro.DataVendaInicial.Value.PrimeiraHora().DataHoraPSql(BancoDeDados) + " and " + (filtro.DataVendaInicial.Value.UltimaHoraAjustada().DataHoraPSql(BancoDeDados));
                }

                // This drops customers with any qualifying invoice dated in the range.
                if (filtro.DataSemVendaInicial != null)
                {
                    // The NOT EXISTS runs inside MOVIMENTO, so a customer still needs at least one
                    // qualifying invoice outside the range to survive the inner join.
                    var sqlSemVenda = @" AND NOT EXISTS (select 1 from FAT_MOVIMENTO_CAPA FMC2 inner join FAT_TIPO_TRANSACAO FTT2 on (FTT2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO)
                           inner join GER_DEPARTAMENTO GD2 on (GD2.EMPRESA = FMC2.EMPRESA and GD2.REVENDA = FMC2.REVENDA and GD2.DEPARTAMENTO = FMC2.DEPARTAMENTO)
                           where FMC2.EMPRESA = FMC.EMPRESA and FMC2.REVENDA = FMC.REVENDA and FMC2.CLIENTE = FMC.CLIENTE and FMC2.STATUS = 'F'
                           and FTT2.TIPO = 'S' and FTT2.SUBTIPO_TRANSACAO = 'N' and GD2.IDENTIFICACAO in ('B','T') and FMC2.DTA_ENTRADA_SAIDA between ";
                    if (filtro.DataSemVendaFinal != null)
                        sql += sqlSemVenda + filtro.DataSemVendaInicial.Value.PrimeiraHora().DataHoraPSql(BancoDeDados) + " and " + (filtro.DataSemVendaFinal.Value.UltimaHoraAjustada(0,0).DataHoraPSql(BancoDeDados)) + ") ";
                    else
                        sql += sqlSemVenda + filtro.DataSemVendaInicial.Value.PrimeiraHora().DataHoraPSql(BancoDeDados) + " and " + (filtro.DataSemVendaInicial.Value.UltimaHoraAjustada(0,0).DataHoraPSql(BancoDeDados)) + ") ";
                }

                // SQLChaveCompostaCNPUtilsV2 turns each composite-key list into a condition on PIE
                // columns. The same call serves groups, categories and items, with different
                // column and flag arguments.
                if (!string.IsNullOrEmpty(filtro.GrupoDePecas))
                {
                    sql += " AND " + new MelveLin.Geral.FuncoesGerais().SQLChaveCompostaCNPUtilsV2(filtro.GrupoDePecas, "PIE.EMPRESA;PIE.CATEGORIA", ".", ",", "S") + " ";
                }

                if (!string.IsNullOrEmpty(filtro.CategoriasDePecas))
                {
                    sql += " AND " + new MelveLin.Geral.FuncoesGerais().SQLChaveCompostaCNPUtilsV2(filtro.CategoriasDePecas, "PIE.EMPRESA;PIE.CATEGORIA", ".", ",", "") + " ";
                }

                if (!string.IsNullOrEmpty(filtro.Itens))
                {
                    sql += " AND " + new MelveLin.Geral.FuncoesGerais().SQLChaveCompostaCNPUtilsV2(filtro.Itens, "PIE.EMPRESA;PIE.ITEM_ESTOQUE_PUB", ".", ",", "N;S") + " ";
                }

                // Totals cover only the item rows left after the filters above, so with item
                // filters the range measures sales of those items only. An upper bound on its own
                // uses HAVING without the extra parenthesis.
                sql += " GROUP BY FMC.CLIENTE ";
                if (filtro.TotalVendasInicial != null)
                {
                    sql += " HAVING (SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) >= :TotalVendasInicial ";
                    if (filtro.TotalVendasFinal != null)
                        sql += " AND SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) <=  :TotalVendasFinal ";

                    sql += ")";
                }
                else if (filtro.TotalVendasFinal != null)
                    sql += " HAVING SUM(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) <= :TotalVendasFinal ";

                sql += " ) MOVIMENTO ON MOVIMENTO.CLIENTE = FC.CLIENTE ";
            }

            return sql;
        }

        /// <summary>
        /// Joins a derived table holding, per customer, the highest FATOPERACAO among parts
        /// invoices whose OFI_ATENDIMENTO salesperson is in the list and of the chosen types. The
        /// customer is kept only when that value equals the one returned by
        /// ObterSQLUltimaNotaCliente for the same salespeople. The filtered list is inlined twice,
        /// once in the derived table and once in that subquery.
        /// </summary>
        private string ObterSqlVendedorUltimaVenda(FiltroDistribuiContatosModel filtro)
        {
            var vendedores = ListaCodigosSegura(filtro.Vendedor);

            return $@" inner join (Select MAX(FMC.FATOPERACAO) FATOPERACAO, FMC.CLIENTE from FAT_MOVIMENTO_CAPA FMC inner join FAT_MOVIMENTO_ITEM FMI
                          on (FMI.EMPRESA = FMC.EMPRESA and FMI.REVENDA = FMC.REVENDA and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                          and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                          and FMI.CONTADOR = FMC.CONTADOR) inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO)   
                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
                          inner join PEC_ITEM_REVENDA PIR on (FMI.EMPRESA = PIR.EMPRESA and FMI.REVENDA = PIR.REVENDA and FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) inner join OFI_ATENDIMENTO OAT
                          on (OAT.EMPRESA = FMC.EMPRESA and OAT.REVENDA = FMC.REVENDA and OAT.CONTATO = FMC.CONTATO) inner join FAT_VENDEDOR FV
                          on (FV.EMPRESA = OAT.EMPRESA and FV.REVENDA = OAT.REVENDA and FV.VENDEDOR = OAT.VENDEDOR) where FMC.EMPRESA = :Empresa
                          and FMC.REVENDA = :Revenda and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N' and GD.IDENTIFICACAO in ('B','T')and FV.VENDEDOR IN ({vendedores})
                          {ObterCondicaoTipoVendedor(filtro)} group by FMC.CLIENTE) ULTIMA_VENDA ON (ULTIMA_VENDA.CLIENTE = FC.CLIENTE and ULTIMA_VENDA.FATOPERACAO = ( {new VendaExternaPecasModulo().ObterSQLUltimaNotaCliente(-1, $"AND FMC.CLIENTE = FC.CLIENTE AND  FV.VENDEDOR IN ({vendedores})", "", "MAX(FMC.FATOPERACAO) FATOPERACAO", statusCliente: 5)} ))";
        }

        /// <summary>
        /// This relies on aliases GD and FV in the enclosing query and returns an empty string when
        /// no flag is set. For example, TelePecas alone gives " AND ( ( GD.IDENTIFICACAO = 'T' and
        /// FV.EXTERNO &lt;&gt; 'S'))".
        /// </summary>
        private string ObterCondicaoTipoVendedor(FiltroDistribuiContatosModel filtro)
        {
            // primeiroTipo records whether the group's parenthesis is already open: the first flag
            // set opens it, and each later one adds " OR ". With all three flags the result is "
            // and (( GD.IDENTIFICACAO = 'B' ...) OR ( GD.IDENTIFICACAO = 'T' ...) OR (FV.EXTERNO =
            // 'S'))".
            bool primeiroTipo = false;
            string sql = "";

            if (filtro.ClienteCarteiraTipoBalcao)
            {
                primeiroTipo = true;
                sql += " and (( GD.IDENTIFICACAO = 'B' and FV.EXTERNO <> 'S')";
            }

            if (filtro.ClienteCarteiraTipoTelePecas)
            {
                sql += primeiroTipo ? " OR " : " AND (";

                sql += " ( GD.IDENTIFICACAO = 'T' and FV.EXTERNO <> 'S')";
                primeiroTipo = true;
            }

            if (filtro.ClienteCarteiraTipoExterno)
            {
                sql += primeiroTipo ? " OR " : " AND (";

                sql += " (FV.EXTERNO = 'S')";
            }

            if (!string.IsNullOrEmpty(sql))
                sql += ")";

            return sql;
        }

        /// <summary>
        /// Validates the request and resolves the destination salesperson's user once. Then, for
        /// each comma-separated customer code, it inserts a contact and opens an attendance for it.
        /// Codes are converted with ToInt and are not de-duplicated, so a repeated code gets two
        /// contacts.
        /// </summary>
        public void DistribuiContatoParaAgenda(DistribuicaoParaAgendaModel dados)
        {
            ValidaCampos(dados);

            if (string.IsNullOrEmpty(dados.ClientesSelecionados))
                throw new BeltaroException("Necessário enviar o contato selecionado!");

            // The returned model supplies the Usuario that is written as the forwarded user of
            // every contact.
            var dadosVendedor = new FatVendedorModulo().ObterUsuarioENroContatosPorVendedor(dados.Empresa, dados.Revenda, dados.Vendedor);

            if (dadosVendedor == null)
                throw new BeltaroException("Nenhum vendedor para destino dos contatos foi encontrado. Operação não realizada");

            var arrayCodigoContato = dados.ClientesSelecionados.Split(",");

            foreach (var codigoContatoTemp in arrayCodigoContato)
            {
                var proximoContato = IncluiContato(dados, dadosVendedor, codigoContatoTemp.ToInt());
                // Uses the contact number returned by IncluiContato, which ties the attendance to
                // the row just inserted.
                AtendimentoBalcaoModulo.CriaAtendimento(dados.Empresa, dados.Revenda, proximoContato, dados.Usuario, codigoContatoTemp.ToInt(), 0);
            }
        }

        /// <summary>
        /// Takes the next CONTATO number from BuscaProximoNumero and inserts a contact with
        /// SITUACAO 'A'. The number, salesperson user, customer, ativoPassivo and origem are
        /// inlined, while the other values bind from dados. PesquisaContatos reads only contacts
        /// with SITUACAO 'F' as last contacts, so a new contact is not counted there while it stays
        /// 'A'.
        /// </summary>
        public long IncluiContato(DistribuicaoParaAgendaModel dados, FatClienteModel dadosVendedor, int cliente, char ativoPassivo = 'A', char origem = 'P')
        {
            var contatoAtivo = new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(dados.Empresa, dados.Revenda, "CAC_CONTATO", "CONTATO");

            var query = $@"insert into CAC_CONTATO (EMPRESA, REVENDA, CONTATO, CAMPANHA, DTA_CONTATO, SITUACAO, DES_CONTATO, ATIVO_PASSIVO, DEPARTAMENTO, TIPO_CONTATO, SUB_TIPO_CONTATO,
                         USUARIO_ABRIU, USUARIO_ENCAMINHADO, USUARIO_ENCAMINHADO_ORIGINAL, FORMA_CONTATO, ORIGEM, ORIGEM_TRAFEGO, CLIENTE, FORMA_CADASTRO,  LEMBRAR) values
                         (:Empresa, :Revenda, {contatoAtivo}, :Campanha, :DataPrimeiroContato, 'A', :Descricao, '{ativoPassivo}', :Departamento, :TipoContato, :SubTipoContato,
                          :Usuario, {dadosVendedor.Usuario}, {dadosVendedor.Usuario}, :FormaContato, '{origem}', :OrigemTrafego, {cliente}, 'A', 0)";
            // The remaining colon parameters bind from dados by name; for example,
            // :DataPrimeiroContato fills DTA_CONTATO.
            DbContext.Execute(query, dados);
            return contatoAtivo;
        }

        /// <summary>
        /// Collects every missing field before throwing once, so the message lists all of them.
        /// Zero counts as missing, and either a campaign or a description satisfies that item.
        /// </summary>
        public void ValidaCampos(DistribuicaoParaAgendaModel dados)
        {
            string campos = "";
            if (dados.Departamento == 0) campos += " - Departamento";
            if (dados.FormaContato == 0) campos += " - Forma de Contato";
            if (dados.TipoContato == 0) campos += " - Tipo de Contato";
            if (dados.SubTipoContato == 0) campos += " - Sub-Tipo de Contato";
            if (dados.OrigemTrafego == 0) campos += " - Origem de Tráfego";
            if (dados.Campanha == null && string.IsNullOrEmpty(dados.Descricao)) campos += " - Descrição do contato ou campanha válida";
            if (dados.Vendedor == 0) campos += " - Vendedores de destino.";

            if (!string.IsNullOrEmpty(campos))
            {
                throw new BeltaroException("Para o encaminhamento dos contatos, é necessário informar: \n " + campos);
            }
        }

        /// <summary>
        /// For each selected customer, clears CARTEIRA_VEP on the customer's row for this
        /// salesperson and creates or updates the CacCarteiraVendedor record. It then updates the
        /// FAT_CLIENTE_VENDEDOR link if one exists, or inserts one flagged 'S'. The clearing runs
        /// first, so the existence check and the update see that row with the flag already null.
        /// </summary>
        public string AtribuiCarteiraVendedor(DistribuicaoParaVendedorModel dados)
        {
            if (string.IsNullOrEmpty(dados.ClientesSelecionados))
                throw new BeltaroException("Necessário selecionar o(s) cliente(s) desejado(s)!");

            var fatClienteVendedorModulo = new FatClienteVendedorModulo();
            var cacCarteiraVendedorModulo = new CacCarteiraVendedorModulo();
            // One model is reused across the loop with only Cliente changing, so every customer in
            // a call gets the same DtaAtualizacao on creation.
            var modelCac = new CacCarteiraVendedorModel()
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Vendedor = dados.Vendedor,
                DtaAtualizacao = DateTime.Now
            };

            foreach (var clienteTemp in dados.ClientesSelecionados.Split(","))
            {
                AtualizaFatClienteVendedor(dados.Empresa, dados.Revenda, clienteTemp.ToInt(), dados.Vendedor);

                modelCac.Cliente = clienteTemp.ToInt();
                // An existing record gets a fresh DtaAtualizacao and is passed together with
                // modelCac to AlteraRegistroCacCarteiraVendedor.
                var cacExistente = cacCarteiraVendedorModulo.ObterRegistroCacCarteiraVendedor(modelCac);
                
                if (cacExistente == null)
                    cacCarteiraVendedorModulo.CriaRegistroCacCarteiraVendedor(modelCac);
                else
                {
                    cacExistente.DtaAtualizacao = DateTime.Now;
                    cacCarteiraVendedorModulo.AlteraRegistroCacCarteiraVendedor(cacExistente, modelCac);
                }

                if (fatClienteVendedorModulo.ExisteVendedorParaOCliente(dados.Empresa, dados.Revenda, clienteTemp.ToInt(), dados.Vendedor))
                {
                    fatClienteVendedorModulo.AtualizaClienteVendedor(dados.Empresa, dados.Revenda, clienteTemp.ToInt(), dados.Vendedor);
                }
                else
                {
                    // The new link's department comes from the requesting Usuario, not from the
                    // destination salesperson.
                    var modelFatClienteVendedor = new FatClienteVendedorModel()
                    {
                        Cliente = clienteTemp.ToInt(),
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda,
                        Vendedor = dados.Vendedor,
                        Departamento = new FatVendedorModulo().ObterDepartamento(dados.Empresa, dados.Revenda, dados.Usuario),
                        DtaInclusao = DateTime.Now,
                        CarteiraVep = 'S'
                    };
                    fatClienteVendedorModulo.PostClienteVendedor(modelFatClienteVendedor);
                }
            }

            return "Cliente encaminhado para a carteira do vendedor!";
        }

        /// <summary>
        /// Only the row for this exact customer and salesperson pair is touched; rows for other
        /// salespeople keep their flag.
        /// </summary>
        public void AtualizaFatClienteVendedor(int empresa, int revenda, int cliente, int vendedor)
        {
            DbContext.Execute("UPDATE FAT_CLIENTE_VENDEDOR SET CARTEIRA_VEP = NULL WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CLIENTE = :cliente and VENDEDOR = :vendedor",
                new { empresa, revenda, cliente, vendedor });
        }

        /// <summary>
        /// Throws unless all four new-contact parameters are configured. A given tipoDeContato
        /// overrides the configured type for both the default and the subtype list, and
        /// Departamento is null when no salesperson is chosen.
        /// </summary>
        public DadosModalDistribuiParaAgendaModel DadosDaTelaAtribuirAgendaVendedor(int empresa, int revenda, 
            int? vendedorSelecionado, long? tipoDeContato)
        {
            var parametrosNovoContato = new PecParametroModulo().GetParametrosNovoContato(empresa, revenda);

            if (parametrosNovoContato.FormaContato == null || parametrosNovoContato.TipoContato == null || parametrosNovoContato.SubtipoContato == null || parametrosNovoContato.OrigemTrafego == null)
            {
                throw new BeltaroException("Verifique parâmetros ausentes para identificação do contato na aba CAC - Manutenção de Parâmetros de Peças.");
            }

            var dadosDistribuiAgenda = new DadosModalDistribuiParaAgendaModel()
            {
                Departamento = ObterDepartamento(empresa, revenda, vendedorSelecionado),
                FormaDeContato = parametrosNovoContato.FormaContato ?? 0,
                TipoDeContato = tipoDeContato ?? (parametrosNovoContato.TipoContato ?? 0),

                SubTipoContato = parametrosNovoContato.SubtipoContato ?? 0,
                OrigemDeTrafego = parametrosNovoContato.OrigemTrafego ?? 0,
                ListaSubTipoDeContato = ObterListaSubTipoContato(empresa, tipoDeContato ?? (parametrosNovoContato.TipoContato ?? 0)),
                ListaTipoDeContato = new CacTipoContatoModulo().GetTiposContatoBase(empresa, "DES_TIPO_CONTATO"),
            };

            // Proposes the next whole hour: a request at 14:37 proposes 15:00. After 23:00 it
            // rolls to midnight of the next day through AddHours.
            dadosDistribuiAgenda.PrimeiroContato = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0).AddHours(1);

            return dadosDistribuiAgenda;
        }


        /// <summary>
        /// Returns null without querying when no salesperson is given.
        /// </summary>
        private int? ObterDepartamento(int empresa, int revenda, int? vendedor)
        {
            if (vendedor != null)
            {
                var query = @"SELECT DEPARTAMENTO 
                    FROM FAT_VENDEDOR WHERE EMPRESA = :empresa AND REVENDA = :revenda AND VENDEDOR = :vendedor";

                return DbContext.ObterScalar<int>(query, new { empresa, revenda, vendedor });
            }

            return null;
        }


        /// <summary>
        /// orderBy is inlined into ORDER BY, so it must be column text; an empty value leaves the
        /// database's order.
        /// </summary>
        public List<CacSubTipoContatoBaseModel> ObterListaSubTipoContato(int empresa, long tipoDeContato, string orderBy = "")
        {
            string query = @"SELECT SUB_TIPO_CONTATO SubTipoContato, DES_SUB_TIPO_CONTATO DesSubTipoContato FROM CAC_SUB_TIPO_CONTATO 
                         WHERE EMPRESA = :empresa AND TIPO_CONTATO = :tipoDeContato";

            if (!string.IsNullOrEmpty(orderBy))
                query += $" ORDER BY {orderBy}";

            return DbContext.ObterLista<CacSubTipoContatoBaseModel>(query, new { empresa, tipoDeContato });
        }

        /// <summary>
        /// Returns a window that ends now and starts dias days earlier; 30 gives the last 30 days,
        /// to the minute.
        /// </summary>
        public DataVendaModel CalculaDias(int dias)
        {
            var dataFinal = DateTime.Now;
            var dataInicial = dataFinal.AddDays(-(dias));

            return new DataVendaModel()
            {
                DataInicial = dataInicial,
                DataFinal = dataFinal
            };
        }

        /// <summary>
        /// coluna 1 and 2 list the invoices behind ComprasMes and ComprasMesAnterior. Any other
        /// value lists the 12 months behind MediaCompraMensal and divides the total by 12, as the
        /// search does. Rows come from the detailed form of ObterSQLNotasClientePeriodo bound to
        /// :Cliente.
        /// </summary>
        public DistribuicaoContatosDetalhesNotaModel DetalhesNota(int empresa, int revenda, int cliente, int coluna)
        {
            string query;
            bool mediaCompras = false;
            var model = new DistribuicaoContatosDetalhesNotaModel();

            if (coluna == 1)
            {
                query = ObterSQLNotasClientePeriodo(DateTime.Now.PrimeiroDia(), DateTime.Now.UltimoDia(), cliente, true);
                model.TextoReferenteAoValorTotal = "Compras Mês Atual";
            }
            else if (coluna == 2)
            {
                query = ObterSQLNotasClientePeriodo(DateTime.Now.AddMonths(-1).PrimeiroDia(), DateTime.Now.AddMonths(-1).UltimoDia(), cliente, true);
                model.TextoReferenteAoValorTotal = "Compras Mês Anterior";
            }
            else
            {
                query = ObterSQLNotasClientePeriodo(DateTime.Now.AddMonths(-12).PrimeiroDia(), DateTime.Now.AddMonths(-1).UltimoDia(), cliente, true);
                mediaCompras = true;
                model.TextoReferenteAoValorTotal = "Média de compras anual";
            }

            // empresa, revenda and cliente bind to :Empresa, :Revenda and :Cliente in the detailed
            // invoice query.
            model.ListaNotasFiscais = DbContext.ObterLista<DetalhesNotaModel>(query, new { empresa, revenda, cliente });

            // The total is the sum of ValorItens across the listed invoices, rounded to two places
            // before any division by 12.
            model.ValorTotal = model.ListaNotasFiscais.Sum(x => x.ValorItens).Arredonda(2);

            if (mediaCompras)
                model.ValorTotal = (model.ValorTotal / 12).Arredonda(2);

            return model;
        }
    }
}
