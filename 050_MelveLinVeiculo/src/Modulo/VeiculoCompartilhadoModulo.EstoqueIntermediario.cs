/*
 * Builds one large SQL text over vehicle, order and invoice tables from the filters in pFiltros,
 * runs it once, and then adjusts the returned rows in memory. The text is a chain of SELECTs
 * joined by UNION ALL: three branches gathered in _vendas when ListarVenda is set, one in _pedidos
 * when ListarPedido is set, and the _estoques branch, which is always present, always last and
 * carries the ORDER BY. Optional filter fragments are built first as strings and spliced into
 * several branches, while the values they bind gather in one dynamic parameter object passed along
 * with the text. After the query, the list goes through optional calculation steps and a final day
 * count for rows flagged Contabil or Transito.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using System.Dynamic;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        /// <summary>
        /// Each returned row shows which branch produced it through its flag columns: Vendido,
        /// VendaDir, Devolucoes or Pedido is 1 for the matching branch and 0 in the others.
        /// Contabil, Transito, Reservado, Negociado and TemProposta are computed from data in the
        /// _estoques branch, and Reservado and TemProposta also in the Pedido branch; everywhere
        /// else they are constants. Every failure inside, including those raised by the calculation
        /// helpers called after the query, reaches the caller as BeltaroException.
        /// </summary>
        public List<ResultadoBuscaEstoqueIntermediario> BuscaEstoqueIntermediario(BuscaEstoqueIntermediario pFiltros)
        {
            // _parmsBuscaPend starts as an expandable object built from pFiltros and is the only
            // parameter object given to the query. Every :name placeholder spliced below must
            // therefore exist on it when ObterLista runs. A placeholder gets its value either from
            // a CNPUtils helper, whose returned Parameter replaces this variable, or from the
            // explicit assignments near the end.
            dynamic _parmsBuscaPend = CNPUtils.GetExpandibleObject(pFiltros);
            // Building the text, running it and every later calculation all sit inside this try,
            // so an exception from any of them is rewrapped by the catch at the bottom.
            try
            {
                // Every optional fragment starts empty, so a filter that is not used interpolates
                // to nothing in the templates. A fragment that is filled always begins with a
                // space and AND. That lets it follow any WHERE condition, in any order relative to
                // the other fragments.
                var _sqlEmpresaRevenda = string.Empty;
                var _novoUsado = string.Empty;
                // _departamento restricts V.DEPARTAMENTO; it is spliced into the three _vendas
                // branches and the _estoques branch but never into the Pedido branch.
                var _departamento = string.Empty;
                // _icarros holds the EXISTS test on ICA_ANUNCIO; like most shared fragments it
                // reaches every branch except Pedido.
                var _icarros = string.Empty;
                // _situacao is used only by the _estoques branch, so the _vendas and Pedido
                // branches ignore pFiltros.Situacao entirely.
                var _situacao = string.Empty;
                // _modelo is built from pFiltros.Familia and is the only shared fragment that also
                // reaches the Pedido branch, where M and FA are joined just as in the other
                // branches.
                var _modelo = string.Empty;
                // _transDevolucaoVenda is never left empty once the filters are read, because both
                // arms of its if assign it. It is spliced only into the Devolucoes branch.
                var _transDevolucaoVenda = string.Empty;
                // _pacotes tests F.PACOTE, so it can only go into branches that join
                // OFI_FICHA_SEGUIMENTO as F; the Pedido branch has no such join and never receives
                // it.
                var _pacotes = string.Empty;
                // _modelos is built from pFiltros.Modelo and, unlike _modelo, is left out of the
                // Pedido branch.
                var _modelos = string.Empty;
                // _veiculos collects up to three conditions by appending, so code, chassis pattern
                // and model year combine with AND. Its two placeholders get their values only near
                // the end, after all text is built. That order works because binding happens when
                // the query runs.
                var _veiculos = string.Empty;
                // _semProposta is used only by the _estoques branch, so it never removes rows from
                // the _vendas or Pedido branches.
                var _semProposta = string.Empty;
                // _banco is passed to every DataPSql and DataHoraPSql call, so each date from
                // pFiltros is written into the text as a literal shaped by that connection
                // setting.
                var _banco = Conexao.GetInstance().BancoDeDados;
                // _corExterna and _corInterna restrict V.COR and V.COR_INTERNA. Both are spliced
                // into every branch except Pedido.
                var _corExterna = "";
                var _corInterna = "";

                // When only this flag is set, the _estoques branch drops every vehicle that has a
                // VEI_PROPOSTA row for the same EMPRESA and VEICULO whose SITUACAO is outside 7, 8
                // and 9. A vehicle whose proposals all have one of those three situations, or that
                // has no proposal at all, stays in the list.
                if (pFiltros.VeiculosSemProposta)
                {
                    // The subquery is correlated on V.EMPRESA and V.VEICULO. It fits the _estoques
                    // branch, where V is VEI_VEICULO.
                    _semProposta = @" and not exists (SELECT PROPOSTA
			                                               FROM VEI_PROPOSTA
			                                              WHERE EMPRESA = V.EMPRESA
			                                                AND VEICULO = V.VEICULO
			                                                AND SITUACAO NOT IN ('7','8','9'))";
                }
                // This check comes second and assigns _semProposta instead of appending to it.
                // When both flags are true, only this version reaches the SQL.
                if (pFiltros.VeiculosComPropostaSemChassiConfirmado)
                {
                    // The vehicle is dropped when it has a proposal outside situations 7, 8 and 9
                    // whose FIRM_ORDER is 'N' or null, or whose FIRM_ORDER is 'S' with the linked
                    // VEI_PEDIDO row at CHASSI_CONFIRMADO 'S'. Traced: a vehicle whose only such
                    // proposal has FIRM_ORDER 'S' and an order with CHASSI_CONFIRMADO 'N' is kept.
                    // Because the join is LEFT, a FIRM_ORDER 'S' proposal with no matching order
                    // reads CHASSI_CONFIRMADO as 'N' through COALESCE, so that vehicle is kept
                    // too.
                    _semProposta = @" and not exists (SELECT VP.PROPOSTA
                                                            FROM VEI_PROPOSTA VP
                                                            LEFT JOIN VEI_PEDIDO VPO ON(VP.EMPRESA = VPO.EMPRESA and VP.PEDIDO = VPO.PEDIDO)
                                                            WHERE VP.EMPRESA = V.EMPRESA
                                                            AND VP.VEICULO = V.VEICULO
                                                            AND VP.SITUACAO NOT IN('7', '8', '9')
                                                            AND (COALESCE(VP.FIRM_ORDER, 'N') = 'N' or (COALESCE(VP.FIRM_ORDER, 'N') = 'S' AND COALESCE(VPO.CHASSI_CONFIRMADO, 'N') = 'S')))";
                }

                // An empty EmpresaRevenda leaves _sqlEmpresaRevenda empty, so no
                // V.EMPRESA/V.REVENDA_ORIGEM test is spliced anywhere. The _estoques and Pedido
                // branches then fall back to FA.EMPRESA > 0 further down.
                if (!string.IsNullOrEmpty(pFiltros.EmpresaRevenda))
                {
                    // The helper returns a SQL condition over the two column names it is given in
                    // Command, and a parameter object in Parameter. The condition is written
                    // against alias V. It can also be spliced into the Pedido branch because that
                    // branch aliases VEI_PEDIDO as V and reads EMPRESA and REVENDA_ORIGEM from it.
                    var retorno = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltros.EmpresaRevenda, "V.EMPRESA", "V.REVENDA_ORIGEM", _parmsBuscaPend);
                    // The condition is kept in _sqlEmpresaRevenda and spliced unchanged into the
                    // VendaDir, Pedido and _estoques branches. It also goes into the Vendido and
                    // Devolucoes branches when RevendaVendas is empty. All these copies therefore
                    // refer to the same parameter names in the one bag.
                    _sqlEmpresaRevenda = $" AND ({retorno.Command}) ";
                    // The returned Parameter replaces the bag, so the values this condition refers
                    // to travel with the query. Later helper calls receive this updated object
                    // rather than the original.
                    _parmsBuscaPend = retorno.Parameter;
                }

                // NovoUsadoTodos picks the V.NOVO_USADO value: 0 keeps 'N', 1 keeps 'U', and any
                // other number adds no condition, so rows come back whatever their NOVO_USADO.
                if (pFiltros.NovoUsadoTodos == 0)
                {
                    _novoUsado = " AND V.NOVO_USADO = 'N' ";
                }
                else if (pFiltros.NovoUsadoTodos == 1)
                {
                    // With 1, the Pedido branch is also restricted further down, through V.PEDIDO
                    // = -1. That branch does not receive _novoUsado and reports NovoUsado as a
                    // blank constant.
                    _novoUsado = " AND V.NOVO_USADO = 'U' ";
                }

                // Departamento is a comma-separated list, and RetornaFiltroStringParaIn produces
                // the contents of the IN list from it.
                if (!string.IsNullOrEmpty(pFiltros.Departamento))
                {
                    _departamento = $" AND V.DEPARTAMENTO IN (" + CNPUtils.RetornaFiltroStringParaIn(pFiltros.Departamento, ',') + ") ";
                }
                // When set, only vehicles with at least one ICA_ANUNCIO row for the same EMPRESA
                // and VEICULO are listed. The subquery is correlated through alias V, so the
                // fragment fits any branch that aliases VEI_VEICULO as V.
                if (pFiltros.ICarros)
                {
                    // The subquery only tests for existence, so a vehicle with several ICA_ANUNCIO
                    // rows still yields a single result row per branch.
                    _icarros = $@" and exists (select VEICULO
                                                  from ICA_ANUNCIO
                                                 where EMPRESA = V.EMPRESA
                                                   and VEICULO = V.VEICULO) ";
                }
                // An explicit Situacao list replaces the default condition instead of adding to
                // it. Even so, the _estoques template always keeps its own V.SITUACAO IN test
                // against VEI_SITUACAO with LOCALIZACAO 'E'. A listed situation outside that set
                // therefore still yields no stock rows.
                if (!string.IsNullOrEmpty(pFiltros.Situacao))
                {
                    _situacao = $" AND V.SITUACAO IN (" + CNPUtils.RetornaFiltroStringParaIn(pFiltros.Situacao, ',') + ") ";
                }
                else
                {
                    // This default applies when no list is given: the vehicle's situation must
                    // exist in VEI_SITUACAO for the same EMPRESA with LOCALIZACAO 'E'. It repeats
                    // the template's own test but correlates on V.EMPRESA, while the template
                    // correlates on M.EMPRESA. The join V.EMPRESA = M.EMPRESA makes the two
                    // equivalent.
                    _situacao = $@" AND EXISTS (SELECT S1.SITUACAO
                                                   FROM VEI_SITUACAO S1
                                                  WHERE S1.EMPRESA  = V.EMPRESA
                                                    AND S1.SITUACAO = V.SITUACAO
                                                    AND S1.LOCALIZACAO = 'E') ";
                }
                // Familia is read as composite keys over M.EMPRESA and M.FAMILIA, with '.' and ','
                // passed to the helper as separators. _modelo reaches every branch. In _estoques
                // it is appended after the template, just before ORDER BY, rather than inside it.
                if (!string.IsNullOrEmpty(pFiltros.Familia))
                {
                    _modelo = $" AND (" + CNPUtils.SQLChaveCompostaCNPUtils(pFiltros.Familia, "M.EMPRESA;M.FAMILIA", ".", ",", "") + " )";
                }
                // With an explicit list, the Devolucoes branch matches only those C.TIPO_TRANSACAO
                // values. With none, it takes every transaction type whose FAT_TIPO_TRANSACAO row
                // has TIPO 'E' and SUBTIPO_TRANSACAO 'D', and then also requires
                // C.FATOPERACAO_ORIGINAL > 0.
                if (!string.IsNullOrEmpty(pFiltros.TransDevolucaoVenda))
                {
                    _transDevolucaoVenda = $" AND C.TIPO_TRANSACAO IN (" + CNPUtils.RetornaFiltroStringParaIn(pFiltros.TransDevolucaoVenda, ',') + ") ";
                }
                else
                {
                    _transDevolucaoVenda = $@"  AND C.TIPO_TRANSACAO IN (SELECT TIPO_TRANSACAO
                                                                            FROM FAT_TIPO_TRANSACAO
                                                                           WHERE TIPO = 'E'
                                                                             AND SUBTIPO_TRANSACAO = 'D') ";
                }
                // Pacotes filters F.PACOTE through AjustaInSelect, which receives the column, the
                // value list, the operator text "in", the number 995 and true.
                if (!string.IsNullOrEmpty(pFiltros.Pacotes))
                {
                    // AjustaInSelect returns a complete condition that already names the column,
                    // so only the leading AND is added here.
                    _pacotes = $@" AND {CNPUtils.AjustaInSelect("F.PACOTE", pFiltros.Pacotes, "in", 995, true)} ";
                }
                // Modelo is read as composite keys over M.EMPRESA and M.MODELO, with the same
                // separators as Familia plus the extra argument "N;S". The result is spliced into
                // every branch except Pedido.
                if (!string.IsNullOrEmpty(pFiltros.Modelo))
                {
                    _modelos = $@" AND {CNPUtils.SQLChaveCompostaCNPUtils(pFiltros.Modelo, "M.EMPRESA;M.MODELO", ".", ",", "N;S")} ";
                }
                // Only the placeholder is written here; the value for :filtroCodigoVeiculo is
                // stored in the bag near the end. Both steps test the same condition, so the
                // placeholder never appears without a value.
                if (!string.IsNullOrEmpty(pFiltros.CodigoVeiculo))
                {
                    _veiculos = " AND V.VEICULO = :filtroCodigoVeiculo ";
                }

                // += keeps any code condition already present, so code and chassis filters combine
                // with AND. The LIKE pattern gets its surrounding % when the value is stored near
                // the end, which makes this a contains-match on V.CHASSI.
                if (!string.IsNullOrEmpty(pFiltros.Chassi))
                {
                    _veiculos += " AND V.CHASSI LIKE :filtroChassi ";
                }

                // AnoModelo is numeric and written straight into the text, and 0 or a negative
                // value means no filter. With 2021 the fragment becomes AND F.ANO_MODELO = 2021,
                // which works in every branch that joins F.
                if (pFiltros.AnoModelo > 0)
                {
                    _veiculos += $" AND F.ANO_MODELO = {pFiltros.AnoModelo} ";
                }

                // CorExterna is a comma-separated list matched against V.COR through the IN
                // contents produced by the helper.
                if (!string.IsNullOrEmpty(pFiltros.CorExterna))
                {
                    _corExterna = $" AND V.COR IN ({CNPUtils.RetornaFiltroStringParaIn(pFiltros.CorExterna, ',')}) ";
                }

                // CorInterna works the same way against V.COR_INTERNA. The CorInterna result
                // column holds DES_COR looked up in VEI_COR_INTERNA, not the code this filter
                // compares.
                if (!string.IsNullOrEmpty(pFiltros.CorInterna))
                {
                    _corInterna = $" AND V.COR_INTERNA IN ({CNPUtils.RetornaFiltroStringParaIn(pFiltros.CorInterna, ',')}) ";
                }

                // When filled, _vendas holds three SELECTs and ends with UNION ALL, so the Pedido
                // or _estoques text can follow it directly.
                var _vendas = string.Empty;
                // When ListarVenda is false, RevendaVendas, ConsiderarRevenda and
                // TransDevolucaoVenda have no effect, because only the branches built here use
                // them.
                if (pFiltros.ListarVenda)
                {
                    // Vendido branch: vehicle items on invoice headers C whose type T has TIPO 'S'
                    // and SUBTIPO_TRANSACAO 'N', STATUS other than 'C', and DTA_ENTRADA_SAIDA
                    // between DataInicioVenda and DataFimVenda inclusive. ValVenda is
                    // TOT_NOTA_FISCAL of the note named in the V.*_NFSAIDA columns, and Vendido is
                    // the only flag at 1. As the first SELECT, its aliases name the result
                    // columns. SitVeic, shared by all branches, takes the highest FIN_TITULO
                    // status among the entry note's 'CP' titles that have that note's largest
                    // val_titulo: titles of 10000 and 40000 leave only the 40000 ones. ValLiquido
                    // is TOT_MERCADORIA minus VALDESCONTO, with null counted as 0.
                    _vendas = $@"SELECT V.EMPRESA Empresa,
                                       V.REVENDA_ORIGEM Revenda,
                                       (SELECT NOME_FANTASIA
                                          FROM GER_REVENDA
                                         WHERE EMPRESA = V.EMPRESA
                                           AND REVENDA = V.REVENDA_ORIGEM) NomeFantasia,
                                       V.DTA_FAT_FABRICA DtaFatFabrica,
                                       V.DTA_VENDA DtaVenda,
                                       C.EMPRESA EmpresaNota,
                                       C.REVENDA RevendaNota,
                                       C.EMPRESA_ORIGEM EmpresaOrigemNota,
                                       C.REVENDA_ORIGEM RevendaOrigemNota,
                                       coalesce(C.REVENDA_COMPROMISSO, C.REVENDA) RevendaCompromisso,
                                       CAST(0 AS INTEGER) EstMedio,
                                       V.VEICULO Veiculo,
                                       V.QUILOMETRAGEM Quilometragem,
                                       V.LOCALIZACAO Localizacao,
                                       (SELECT DES_LOCALIZACAO
                                          FROM VEI_LOCALIZACAO
                                         WHERE LOCALIZACAO = V.LOCALIZACAO) DesLocalizacao,
                                       V.CHASSI Chassi,
                                       M.MODELO Modelo,
                                       M.DES_MODELO DesModelo,
                                       F.EDICAO Edicao,
                                       COALESCE(F.RENAVAM, M.RENAVAM) Renavam,
                                       FA.TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                                       FA.QTD_DIAS_INI_PRETO QtdDiasIniPreto,
                                       FA.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
                                       FA.QTD_DIAS_INI_CINZA QtdDiasIniCinza,
                                       FA.QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
                                       FA.QTD_DIAS_INI_VERDE QtdDiasIniVerde,
                                       FA.QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
                                       FA.QTD_DIAS_INI_AZUL QtdDiasIniAzul,
                                       FA.QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
                                       FA.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
                                       FA.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
                                        (select
		                                    MAX(FVD.NOME) NOME
	                                    from
		                                    VEI_PROPOSTA VP1
	                                    inner join FAT_VENDEDOR FVD on
		                                    (VP1.EMPRESA = FVD.EMPRESA
			                                    and VP1.REVENDA = FVD.REVENDA
			                                    and VP1.VENDEDOR = FVD.VENDEDOR)
	                                    where
		                                    VP1.EMPRESA = V.EMPRESA
		                                    and VP1.VEICULO = V.VEICULO
		                                    and VP1.DTA_EMISSAO in (
		                                    select
			                                    MAX(VPP.DTA_EMISSAO)
		                                    from
			                                    VEI_PROPOSTA VPP
		                                    where
			                                    VPP.EMPRESA = VP1.EMPRESA
			                                    and VPP.VEICULO = VP1.VEICULO
			                                    and VPP.SITUACAO in ('2', '5'))) VendedorProposta,
                                        (select
		                                    FMC.TOT_MERCADORIA - coalesce(FMC.VALDESCONTO,
		                                    0)
	                                    from
		                                    FAT_MOVIMENTO_CAPA FMC
	                                    where
		                                    V.EMPRESA_NFENTRADA = FMC.EMPRESA
		                                    and V.REVENDA_NFENTRADA = FMC.REVENDA
		                                    and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
		                                    and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
		                                    and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
		                                    and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) ValLiquido,
                                       FA.FAMILIA Familia,
                                       (select OS.DES_SEGUIMENTO
                                          from OFI_SEGUIMENTO OS
                                         where OS.SEGUIMENTO = F.SEGUIMENTO) Seguimento,
                                       F.VERSAO Versao,
                                       F.PNEUS Pneus,
                                       FA.DES_FAMILIA DesFamilia,
                                       F.COMBUSTIVEL combustivel,
                                       V.SITUACAO Situacao,
                                       V.NOVO_USADO NovoUsado,
                                       V.DEPARTAMENTO Departamento,
                                       F.PLACA Placa,
                                       F.ACABAMENTO Acabamento,
                                       F.ANO_FABRICACAO AnoFabricacao,
                                       F.ANO_MODELO AnoModelo,
                                       F.PACOTE Pacote,
                                       F.COR_CARRETA CorCarreta,
                                       CAST(0 AS NUMERIC(1)) Contabil,
                                       CAST(0 AS NUMERIC(1)) Transito,
                                       CAST(0 AS NUMERIC(1)) Reservado,
                                       CAST(0 AS NUMERIC(1)) Negociado,
                                       CAST(0 AS NUMERIC(1)) TemProposta,
                                       CAST(0 AS NUMERIC(1)) Disponivel,
                                       CAST(1 AS NUMERIC(1)) Vendido,
                                       CAST(0 AS NUMERIC(1)) VendaDir,
                                       CAST(0 AS NUMERIC(1)) Devolucoes,
                                       CAST(0 AS NUMERIC(1)) Pedido,
                                       CAST(0 AS NUMERIC(1)) PlanoMensal,
                                       coalesce((SELECT MAX(PROPOSTA*1000+NEGOCIACAO_FINAL)
                                        FROM VEI_PROPOSTA
                                       WHERE EMPRESA = V.EMPRESA
                                         AND VEICULO = V.VEICULO
                                         AND SITUACAO IN ('2','5')),
                                     (SELECT MAX(VP.PROPOSTA * 1000 + coalesce(VP.NEGOCIACAO_FINAL,1))
                                        FROM VEI_PROPOSTA VP
                                       inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                       WHERE VP.EMPRESA = V.EMPRESA
                                         AND VPED.CHASSI = V.CHASSI
                                         AND VP.FIRM_ORDER = 'S'
                                         AND VP.SITUACAO IN ('0','1','2','5'))) Proposta,
                                       (SELECT DES_COR
                                          FROM VEI_COR
                                         WHERE EMPRESA = V.EMPRESA
                                           AND COR     = V.COR) DesCor,
                                       V.COR Cor,
                                       V.OPCIONAIS Opcionais,
                                       CAST('4' AS CHAR(1)) Vcr,
                                       (SELECT TOT_NOTA_FISCAL
                                          FROM FAT_MOVIMENTO_CAPA
                                         WHERE EMPRESA = V.EMPRESA_NFSAIDA
                                           AND REVENDA = V.REVENDA_NFSAIDA
                                           AND NUMERO_NOTA_FISCAL = V.NUMERO_NOTA_NFSAIDA
                                           AND SERIE_NOTA_FISCAL = V.SERIE_NOTA_FISCAL_NFSAIDA
                                           AND TIPO_TRANSACAO = V.TIPO_TRANSACAO_NFSAIDA
                                           AND CONTADOR = V.CONTADOR_NFSAIDA) ValVenda,
                                       CAST(0 AS NUMERIC(17,2)) Frete,
                                       CAST(0 AS NUMERIC(17,2)) Seguro,
                                       COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                   FROM VEI_VEICULO_CUSTEIO C,
                                                        VEI_FORMULA_LINHA   L
                                                  WHERE C.EMPRESA = V.EMPRESA
                                                    AND C.VEICULO = V.VEICULO
                                                    AND C.EMPRESA = L.EMPRESA
                                                    AND C.FORMULA = L.FORMULA
                                                    AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                    AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                    AND L.STATUS  = 'A'
                                                  GROUP BY C.EMPRESA, C.VEICULO),0)-
                                       COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                   FROM VEI_VEICULO_CUSTEIO C,
                                                        VEI_FORMULA_LINHA   L
                                                  WHERE C.EMPRESA = V.EMPRESA
                                                    AND C.VEICULO = V.VEICULO
                                                    AND C.EMPRESA = L.EMPRESA
                                                    AND C.FORMULA = L.FORMULA
                                                    AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                    AND L.CUSTO_TOTAL = '-'
                                                    AND L.STATUS  = 'A'
                                                  GROUP BY C.EMPRESA, C.VEICULO),0) Custo,
                                       COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                   FROM VEI_VEICULO_CUSTEIO C,
                                                        VEI_FORMULA_LINHA   L
                                                  WHERE C.EMPRESA = V.EMPRESA
                                                    AND C.VEICULO = V.VEICULO
                                                    AND C.EMPRESA = L.EMPRESA
                                                    AND C.FORMULA = L.FORMULA
                                                    AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                    AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                    AND L.STATUS  = 'A'
                                                  GROUP BY C.EMPRESA, C.VEICULO),0)-
                                       COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                   FROM VEI_VEICULO_CUSTEIO C,
                                                        VEI_FORMULA_LINHA   L
                                                  WHERE C.EMPRESA = V.EMPRESA
                                                    AND C.VEICULO = V.VEICULO
                                                    AND C.EMPRESA = L.EMPRESA
                                                    AND C.FORMULA = L.FORMULA
                                                    AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                    AND L.CUSTO_TOTAL = '-'
                                                    AND L.STATUS  = 'A'
                                                  GROUP BY C.EMPRESA, C.VEICULO),0) CustoPres,
                                       (select (P.PEDIDO_FABRICA)
                                          from VEI_PEDIDO P
                                         where P.EMPRESA = V.EMPRESA
                                           and P.PEDIDO  = V.PEDIDO) PedidoFabrica,
                                       CAST(NULL AS DATE) DtaProgramada,
                                       CAST(NULL AS DATE) DtaProvavel,
                                       CAST(NULL AS DATE) DtaFatura,
                                       CAST(NULL AS NUMERIC(1)) OrdemPedido,
                                       CAST(NULL AS CHAR(1)) TipoPedido,
                                      (SELECT VCI.DES_COR
                                         FROM VEI_COR_INTERNA VCI
                                        WHERE VCI.EMPRESA = V.EMPRESA
                                          AND VCI.COR = V.COR_INTERNA) CorInterna,
                                       V.VAL_COMPRA ValCompra,
                                       V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                       V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                                       V.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                       V.VERSAO_RENAULT VersaoRenault,
                                       V.RESERVADO VeiculoReservado,
                                       V.VENDEDOR_RESERVA VendedorReserva,
                                       {string.Format(SQL_DATA_FIM_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                       F.DTA_GARANTIA_USADO DtaGarantiaUsado,
                                       V.VAL_BONUS ValBonus,
                                       F.PORTAS NumeroPortas,
                                       F.TIPO_PINTURA TipoPintura,
                                       (select DES_COMERCIALIZACAO
                                          from VEI_TIPO_COMERCIALIZACAO
                                         where EMPRESA = V.EMPRESA
                                           and TIPO_COMERCIALIZACAO = V.TIPO_COMERCIALIZACAO) TipoComercializacao,
                                       (select DES_CATEGORIA_VEICULO
                                          from VEI_CATEGORIA_VEICULO
                                         where EMPRESA = V.EMPRESA
                                           and CATEGORIA_VEICULO = V.CATEGORIA_VEICULO) DesCategoriaVeiculo,
                                       V.CATEGORIA_VEICULO CategoriaVeiculo,
                                       V.TIPO_VENDA TipoVenda,
                                       F.IDENTIFICACAO,
                                       CAST(V.DTA_ENTRADA AS DATE) DtaEntrada,
                                       V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
                                       {SQL_VENDA}
                                       {SQL_VENDEDOR_ENT}
                                       {string.Format(SQL_VENDEDOR_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                       {string.Format(SQL_USUARIO_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                       {string.Format(SQL_CLIENTE_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))},
                                       (select max(FTP.status)
                                          from FAT_MOVIMENTO_CAPA FME, FIN_TITULO FTP
                                         where V.EMPRESA_NFENTRADA = FME.EMPRESA
                                           and V.REVENDA_NFENTRADA = FME.REVENDA
                                           and V.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
                                           and V.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
                                           and V.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
                                           and V.CONTADOR_NFENTRADA = FME.CONTADOR
                                           and FME.EMPRESA = FTP.EMPRESA
                                           and FME.REVENDA = FTP.REVENDA
                                           and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
                                           and FME.CLIENTE = FTP.CLIENTE
                                           and 'CP' = FTP.TIPO
                                           and ftp.val_titulo >= ( select max(x.val_titulo)
                                                                    from fin_titulo x
                                                                   where FME.EMPRESA = x.EMPRESA
                                                                     and FME.REVENDA = x.REVENDA
                                                                     and FME.NUMERO_NOTA_FISCAL = x.TITULO
                                                                     and FME.CLIENTE = x.CLIENTE
                                                                     and 'CP' = x.TIPO )) SitVeic,
                                       V.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                       (select FMC.DTA_DOCUMENTO
                                          from FAT_MOVIMENTO_CAPA FMC
                                         where V.EMPRESA_NFENTRADA = FMC.EMPRESA
                                           and V.REVENDA_NFENTRADA = FMC.REVENDA
                                           and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
                                           and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
                                           and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
                                           and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) DtaDocumentoFabrica,
                                       FA.MARCA Marca,
                                       (select GEM.NOME_MARCA
                                          from GER_MARCA GEM
                                         where GEM.MARCA = FA.MARCA) NomeMarca,
                                       V.VEI_OBS VeiObs
                                  FROM FAT_MOVIMENTO_CAPA C,
                                       FAT_MOVIMENTO_VEICULO I,
                                       FAT_TIPO_TRANSACAO T,
                                       VEI_VEICULO V,
                                       OFI_FICHA_SEGUIMENTO F,
                                       VEI_MODELO M,
                                       VEI_FAMILIA FA
                                 WHERE C.EMPRESA            = I.EMPRESA
                                   AND C.REVENDA            = I.REVENDA
                                   AND C.NUMERO_NOTA_FISCAL = I.NUMERO_NOTA_FISCAL
                                   AND C.SERIE_NOTA_FISCAL  = I.SERIE_NOTA_FISCAL
                                   AND C.TIPO_TRANSACAO     = I.TIPO_TRANSACAO
                                   AND C.CONTADOR           = I.CONTADOR
                                   AND C.TIPO_TRANSACAO = T.TIPO_TRANSACAO
                                   AND I.EMPRESA  = V.EMPRESA
                                   AND I.VEICULO  = V.VEICULO
                                   AND V.CHASSI   = F.CHASSI
                                   AND V.EMPRESA  = M.EMPRESA
                                   AND V.MODELO   = M.MODELO
                                   AND FA.EMPRESA  = M.EMPRESA
                                   AND FA.FAMILIA  = M.FAMILIA
                                   AND C.DTA_ENTRADA_SAIDA >= {CNPUtils.DataPSql(pFiltros.DataInicioVenda, _banco)}
                                   AND C.DTA_ENTRADA_SAIDA <=  {CNPUtils.DataPSql(pFiltros.DataFimVenda, _banco)}
                                   AND C.STATUS <> 'C'
                                   AND T.TIPO = 'S'
                                   AND T.SUBTIPO_TRANSACAO = 'N'
                                   ";

                    // retornoVendas is declared here so the Devolucoes branch below can reuse the
                    // variable. Its initial value is never read, because it is used only after one
                    // of the helper calls assigns it.
                    var retornoVendas = new SqlEmpresaRevendaResult();

                    // RevendaVendas, when given, takes the place of EmpresaRevenda for the
                    // invoice-based branches. It is matched against the invoice header C rather
                    // than the vehicle.
                    if (!string.IsNullOrEmpty(pFiltros.RevendaVendas))
                    {
                        // This decides which invoice-header columns RevendaVendas is compared
                        // with. The VendaDir branch has no header and never sees this filter.
                        if (pFiltros.ConsiderarRevenda != 0)
                        {
                            // With a non-zero ConsiderarRevenda, RevendaVendas is compared with
                            // C.EMPRESA_ORIGEM and C.REVENDA_ORIGEM of the invoice header.
                            retornoVendas = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltros.RevendaVendas, "C.EMPRESA_ORIGEM", "C.REVENDA_ORIGEM", _parmsBuscaPend);
                        }
                        else
                        {
                            // With zero, RevendaVendas is compared with the header's own C.EMPRESA
                            // and C.REVENDA.
                            retornoVendas = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltros.RevendaVendas, "C.EMPRESA", "C.REVENDA", _parmsBuscaPend);
                        }

                        // Appended right after the template's last fixed condition, before the
                        // shared fragments.
                        _vendas += $" and ({retornoVendas.Command}) ";
                        // Replacing the bag keeps the values for this condition bound. The
                        // Devolucoes branch later calls the helper again with this same bag.
                        _parmsBuscaPend = retornoVendas.Parameter;
                    }
                    else
                    {
                        // Without RevendaVendas, the Vendido branch falls back to the
                        // V.EMPRESA/V.REVENDA_ORIGEM condition from EmpresaRevenda, which may
                        // itself be empty.
                        _vendas += _sqlEmpresaRevenda;
                    }
                    // The Vendido branch gets the shared fragments but not _situacao, _semProposta
                    // or _transDevolucaoVenda, so the invoice type, not the vehicle situation,
                    // decides which sales are listed.
                    _vendas += _departamento + _icarros + _novoUsado + _pacotes
                             + _modelo + _modelos + _veiculos + _corExterna + _corInterna;

                    // VendaDir branch: vehicles with DTA_NOTIFICACAO_CREDITO and VENDEDOR_VD set
                    // and DTA_VENDA in the sale period, with no invoice join. ValVenda is
                    // V.VAL_PRESENTE_VENDA and VendaDir is the only flag at 1. Its filters sit
                    // inside the template and always use _sqlEmpresaRevenda, never RevendaVendas.
                    // Proposta, computed alike in the vehicle branches, packs proposal and
                    // negotiation: proposal 57 with NEGOCIACAO_FINAL 2 gives 57002, the largest
                    // over proposals in situation 2 or 5. When none qualifies, firm-order
                    // proposals linked through VEI_PEDIDO.CHASSI are used, with a null negotiation
                    // counted as 1, so proposal 80 gives 80001.
                    _vendas += $@" 
                                 UNION ALL
                                 SELECT V.EMPRESA Empresa,
                                        V.REVENDA_ORIGEM Revenda,
                                        (SELECT NOME_FANTASIA
                                           FROM GER_REVENDA
                                          WHERE EMPRESA = V.EMPRESA
                                            AND REVENDA = V.REVENDA_ORIGEM) NomeFantasia,
                                        V.DTA_FAT_FABRICA DtaFatFabrica,
                                        V.DTA_VENDA DtaVenda,
                                        V.EMPRESA EmpresaNota,
                                        V.REVENDA_ORIGEM RevendaNota,
                                        V.EMPRESA EmpresaOrigemNota,
                                        V.REVENDA_ORIGEM RevendaOrigemNota,
                                        coalesce((select C.REVENDA_COMPROMISSO
                                                    from FAT_MOVIMENTO_CAPA C
                                                   where V.EMPRESA_NFENTRADA = C.EMPRESA
                                                     and V.REVENDA_NFENTRADA = C.REVENDA
                                                     and V.NUMERO_NOTA_NFENTRADA = C.NUMERO_NOTA_FISCAL
                                                     and V.SERIE_NOTA_NFENTRADA = C.SERIE_NOTA_FISCAL
                                                     and V.TIPO_TRANSACAO_NFENTRADA = C.TIPO_TRANSACAO
                                                     and V.CONTADOR_NFENTRADA = C.CONTADOR),V.REVENDA_ORIGEM) RevendaCompromisso,
                                        CAST(0 AS INTEGER) EstMedio,
                                        V.VEICULO Veiculo,
                                        V.QUILOMETRAGEM Quilometragem,
                                        V.LOCALIZACAO Localizacao,
                                        (SELECT DES_LOCALIZACAO
                                           FROM VEI_LOCALIZACAO
                                          WHERE LOCALIZACAO = V.LOCALIZACAO) DesLocalizacao,
                                        V.CHASSI Chassi,
                                        M.MODELO Modelo,
                                        M.DES_MODELO DesModelo,
                                        F.EDICAO Edicao,
                                        M.RENAVAM as Renavam,
                                        FA.TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                                        FA.QTD_DIAS_INI_PRETO QtdDiasIniPreto,
                                        FA.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
                                        FA.QTD_DIAS_INI_CINZA QtdDiasIniCinza,
                                        FA.QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
                                        FA.QTD_DIAS_INI_VERDE QtdDiasIniVerde,
                                        FA.QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
                                        FA.QTD_DIAS_INI_AZUL QtdDiasIniAzul,
                                        FA.QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
                                        FA.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
                                        FA.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
                                        (select
		                                    MAX(FVD.NOME) NOME
	                                    from
		                                    VEI_PROPOSTA VP1
	                                    inner join FAT_VENDEDOR FVD on
		                                    (VP1.EMPRESA = FVD.EMPRESA
			                                    and VP1.REVENDA = FVD.REVENDA
			                                    and VP1.VENDEDOR = FVD.VENDEDOR)
	                                    where
		                                    VP1.EMPRESA = V.EMPRESA
		                                    and VP1.VEICULO = V.VEICULO
		                                    and VP1.DTA_EMISSAO in (
		                                    select
			                                    MAX(VPP.DTA_EMISSAO)
		                                    from
			                                    VEI_PROPOSTA VPP
		                                    where
			                                    VPP.EMPRESA = VP1.EMPRESA
			                                    and VPP.VEICULO = VP1.VEICULO
			                                    and VPP.SITUACAO in ('2', '5'))) VendedorProposta,
                                        (select
		                                    FMC.TOT_MERCADORIA - coalesce(FMC.VALDESCONTO,
		                                    0)
	                                    from
		                                    FAT_MOVIMENTO_CAPA FMC
	                                    where
		                                    V.EMPRESA_NFENTRADA = FMC.EMPRESA
		                                    and V.REVENDA_NFENTRADA = FMC.REVENDA
		                                    and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
		                                    and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
		                                    and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
		                                    and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) ValLiquido,
                                        FA.FAMILIA Familia,
                                        (select OS.DES_SEGUIMENTO
                                           from OFI_SEGUIMENTO OS
                                          where OS.SEGUIMENTO = F.SEGUIMENTO) Seguimento,
                                        F.VERSAO Versao,
                                        F.PNEUS Pneus, 
                                        FA.DES_FAMILIA DesFamilia,
                                        F.COMBUSTIVEL combustivel,
                                        V.SITUACAO Situacao,
                                        V.NOVO_USADO NovoUsado,
                                        V.DEPARTAMENTO Departamento,
                                        F.PLACA Placa,
                                        F.ACABAMENTO Acabamento,
                                        F.ANO_FABRICACAO AnoFabricacao,
                                        F.ANO_MODELO AnoModelo,
                                        F.PACOTE Pacote,
                                        F.COR_CARRETA CorCarreta,
                                        CAST(0 AS NUMERIC(1)) Contabil,
                                        CAST(0 AS NUMERIC(1)) Transito,
                                        CAST(0 AS NUMERIC(1)) Reservado,
                                        CAST(0 AS NUMERIC(1)) Negociado,
                                        CAST(0 AS NUMERIC(1)) TemProposta,
                                        CAST(0 AS NUMERIC(1)) Disponivel,
                                        CAST(0 AS NUMERIC(1)) Vendido,
                                        CAST(1 AS NUMERIC(1)) VendaDir,
                                        CAST(0 AS NUMERIC(1)) Devolucoes,
                                        CAST(0 AS NUMERIC(1)) Pedido,
                                        CAST(0 AS NUMERIC(1)) PlanoMensal,
                                        coalesce((SELECT MAX(PROPOSTA*1000+NEGOCIACAO_FINAL)
                                        FROM VEI_PROPOSTA
                                       WHERE EMPRESA = V.EMPRESA
                                         AND VEICULO = V.VEICULO
                                         AND SITUACAO IN ('2','5')),
                                     (SELECT MAX(VP.PROPOSTA * 1000 + coalesce(VP.NEGOCIACAO_FINAL,1))
                                        FROM VEI_PROPOSTA VP
                                       inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                       WHERE VP.EMPRESA = V.EMPRESA
                                         AND VPED.CHASSI = V.CHASSI
                                         AND VP.FIRM_ORDER = 'S'
                                         AND VP.SITUACAO IN ('0','1','2','5'))) Proposta,
                                        (SELECT DES_COR
                                           FROM VEI_COR
                                          WHERE EMPRESA = V.EMPRESA
                                            AND COR     = V.COR) DesCor,
                                        V.COR Cor,
                                        V.OPCIONAIS Opcionais,
                                        CAST('4' AS CHAR(1)) VCR,
                                        V.VAL_PRESENTE_VENDA ValVenda,
                                        cast(0 as numeric(17,2)) Frete,
                                        cast(0 as numeric(17,2)) Seguro,
                                        COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                    FROM VEI_VEICULO_CUSTEIO C,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE C.EMPRESA = V.EMPRESA
                                                     AND C.VEICULO = V.VEICULO
                                                     AND C.EMPRESA = L.EMPRESA
                                                     AND C.FORMULA = L.FORMULA
                                                     AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                     AND L.STATUS = 'A'
                                                   GROUP BY C.EMPRESA,C.VEICULO),0)-
                                        COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                    FROM VEI_VEICULO_CUSTEIO C,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE C.EMPRESA = V.EMPRESA
                                                     AND C.VEICULO = V.VEICULO
                                                     AND C.EMPRESA = L.EMPRESA
                                                     AND C.FORMULA = L.FORMULA
                                                     AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND L.CUSTO_TOTAL = '-'
                                                     AND L.STATUS = 'A'
                                                   GROUP BY C.EMPRESA, C.VEICULO),0) Custo,
                                        COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                    FROM VEI_VEICULO_CUSTEIO C,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE C.EMPRESA = V.EMPRESA
                                                     AND C.VEICULO = V.VEICULO
                                                     AND C.EMPRESA = L.EMPRESA
                                                     AND C.FORMULA = L.FORMULA
                                                     AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND(L.CUSTO_TOTAL = '+' or(L.TIPO = 'B' AND(L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                     AND L.STATUS = 'A'
                                                   GROUP BY C.EMPRESA, C.VEICULO),0)-
                                        COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                    FROM VEI_VEICULO_CUSTEIO C,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE C.EMPRESA = V.EMPRESA
                                                     AND C.VEICULO = V.VEICULO
                                                     AND C.EMPRESA = L.EMPRESA
                                                     AND C.FORMULA = L.FORMULA
                                                     AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND L.CUSTO_TOTAL = '-'
                                                     AND L.STATUS = 'A'
                                                   GROUP BY C.EMPRESA, C.VEICULO),0) CustoPres,
                                        (select (P.PEDIDO_FABRICA)
                                           from VEI_PEDIDO P
                                          where P.EMPRESA = V.EMPRESA
                                            and P.PEDIDO = V.PEDIDO) PedidoFabrica,
                                        CAST(NULL AS DATE) DtaProgramada,
                                        CAST(NULL AS DATE) DtaProvavel,
                                        CAST(NULL AS DATE) DtaFatura,
                                        CAST(NULL AS NUMERIC(1)) OrdemPedido,
                                        CAST(NULL AS CHAR(1)) TipoPedido,
                                       (SELECT VCI.DES_COR
                                          FROM VEI_COR_INTERNA VCI
                                         WHERE VCI.EMPRESA = V.EMPRESA
                                           AND VCI.COR = V.COR_INTERNA) CorInterna,
                                        V.VAL_COMPRA ValCompra,
                                        V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                        V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                                        V.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                        V.VERSAO_RENAULT VersaoRenault,
                                        V.RESERVADO VeiculoReservado,
                                        V.VENDEDOR_RESERVA VendedorReserva,
                                        {string.Format(SQL_DATA_FIM_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        F.DTA_GARANTIA_USADO DtaGarantiaUsado,
                                        V.VAL_BONUS ValBonus,
                                        F.PORTAS NumeroPortas,
                                        F.TIPO_PINTURA TipoPintura,
                                        (select DES_COMERCIALIZACAO
                                           from VEI_TIPO_COMERCIALIZACAO
                                          where EMPRESA = V.EMPRESA
                                            and TIPO_COMERCIALIZACAO = V.TIPO_COMERCIALIZACAO) TipoComercializacao,
                                        (select DES_CATEGORIA_VEICULO
                                           from VEI_CATEGORIA_VEICULO
                                          where EMPRESA = V.EMPRESA
                                            and CATEGORIA_VEICULO = V.CATEGORIA_VEICULO) DesCategoriaVeiculo,
                                        V.CATEGORIA_VEICULO CategoriaVeiculo,
                                        V.TIPO_VENDA TipoVenda,
                                        F.IDENTIFICACAO Identificacao,
                                        CAST(V.DTA_ENTRADA AS DATE) DtaEntrada,
                                        V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
                                        {SQL_VENDA}
                                        {SQL_VENDEDOR_ENT}
                                        {string.Format(SQL_VENDEDOR_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        {string.Format(SQL_USUARIO_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        {string.Format(SQL_CLIENTE_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))},
                                        (select max(FTP.status)
                                           from FAT_MOVIMENTO_CAPA FME,FIN_TITULO FTP
                                          where V.EMPRESA_NFENTRADA = FME.EMPRESA
                                            and V.REVENDA_NFENTRADA = FME.REVENDA
                                            and V.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
                                            and V.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
                                            and V.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
                                            and V.CONTADOR_NFENTRADA = FME.CONTADOR
                                            and FME.EMPRESA = FTP.EMPRESA
                                            and FME.REVENDA = FTP.REVENDA
                                            and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
                                            and FME.CLIENTE = FTP.CLIENTE
                                            and 'CP' = FTP.TIPO
                                            and ftp.val_titulo >= (select max(x.val_titulo)
                                                                     from fin_titulo x
                                                                    where FME.EMPRESA = x.EMPRESA
                                                                      and FME.REVENDA = x.REVENDA
                                                                      and FME.NUMERO_NOTA_FISCAL = x.TITULO
                                                                      and FME.CLIENTE = x.CLIENTE
                                                                      and 'CP' = x.TIPO )) SitVeic,
                                        V.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                        (select FMC.DTA_DOCUMENTO
                                           from FAT_MOVIMENTO_CAPA FMC
                                          where V.EMPRESA_NFENTRADA = FMC.EMPRESA
                                            and V.REVENDA_NFENTRADA = FMC.REVENDA
                                            and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
                                            and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
                                            and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
                                            and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) DtaDocumentoFabrica,
                                        FA.MARCA Marca,
                                        (select GEM.NOME_MARCA
                                           from GER_MARCA GEM
                                          where GEM.MARCA = FA.MARCA) NomeMarca,
                                        V.VEI_OBS VeiObs
                                   FROM VEI_VEICULO V,
                                        OFI_FICHA_SEGUIMENTO F,
                                        VEI_MODELO M,
                                        VEI_FAMILIA FA
                                  WHERE V.CHASSI = F.CHASSI
                                    AND V.EMPRESA = M.EMPRESA
                                    AND V.MODELO = M.MODELO
                                    AND FA.EMPRESA = M.EMPRESA
                                    AND FA.FAMILIA = M.FAMILIA
                                    AND V.DTA_NOTIFICACAO_CREDITO IS NOT NULL
                                    AND V.VENDEDOR_VD IS NOT NULL
                                    AND V.DTA_VENDA >= {CNPUtils.DataPSql(pFiltros.DataInicioVenda, _banco)}
                                    AND V.DTA_VENDA <= {CNPUtils.DataPSql(pFiltros.DataFimVenda, _banco)}
                                    {_sqlEmpresaRevenda}
                                    {_departamento}
                                    {_icarros}
                                    {_novoUsado}
                                    {_pacotes}
                                    {_modelo}
                                    {_modelos}
                                    {_veiculos}
                                    {_corExterna}
                                    {_corInterna}
                                    ";

                    // Devolucoes branch: vehicle items on any invoice header not in STATUS 'C'
                    // with DTA_ENTRADA_SAIDA in the sale period. With no FAT_TIPO_TRANSACAO join,
                    // the type is limited only by the fragments appended below. ValVenda is the
                    // note's TOT_NOTA_FISCAL and Proposta is 0. Custo, as in the other vehicle
                    // branches, sums VAL_HISTORICO of STATUS 'A' formula lines with CUSTO_TOTAL
                    // '+', or with TIPO 'B' and INCIDENCIA '(' or ')', then subtracts the
                    // CUSTO_TOTAL '-' lines. Lines of 30000 and 1500 against one of 2000 give
                    // 29500; no lines give 0. CustoPres does the same with VAL_PRESENTE. The
                    // costing table is aliased U here because C is the header.
                    _vendas += $@" UNION ALL 
                                 SELECT V.EMPRESA,
                                        V.REVENDA_ORIGEM Revenda,
                                        (SELECT NOME_FANTASIA
                                           FROM GER_REVENDA
                                          WHERE EMPRESA = V.EMPRESA
                                            AND REVENDA = V.REVENDA_ORIGEM) NomeFantasia,
                                        V.DTA_FAT_FABRICA DtaFatFabrica,
                                        V.DTA_VENDA DtaVenda,
                                        C.EMPRESA EmpresaNota,
                                        C.REVENDA RevendaNota,
                                        C.EMPRESA_ORIGEM EmpresaOrigemNota,
                                        C.REVENDA_ORIGEM RevendaOrigemNota,
                                        coalesce(C.REVENDA_COMPROMISSO,C.REVENDA) RevendaCompromisso,
                                        CAST(0 AS INTEGER) EstMedio,
                                        V.VEICULO,
                                        V.QUILOMETRAGEM,
                                        V.LOCALIZACAO,
                                        (SELECT DES_LOCALIZACAO
                                           FROM VEI_LOCALIZACAO
                                          WHERE LOCALIZACAO = V.LOCALIZACAO) DesLocalizacao,
                                        V.CHASSI,
                                        M.MODELO,
                                        M.DES_MODELO DesModelo,
                                        F.EDICAO,
                                       COALESCE(F.RENAVAM, M.RENAVAM) Renavam,
                                        FA.TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                                        FA.QTD_DIAS_INI_PRETO QtdDiasIniPreto,
                                        FA.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
                                        FA.QTD_DIAS_INI_CINZA QtdDiasIniCinza,
                                        FA.QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
                                        FA.QTD_DIAS_INI_VERDE QtdDiasIniVerde,
                                        FA.QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
                                        FA.QTD_DIAS_INI_AZUL QtdDiasIniAzul,
                                        FA.QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
                                        FA.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
                                        FA.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
                                        (select
		                                    MAX(FVD.NOME) NOME
	                                    from
		                                    VEI_PROPOSTA VP1
	                                    inner join FAT_VENDEDOR FVD on
		                                    (VP1.EMPRESA = FVD.EMPRESA
			                                    and VP1.REVENDA = FVD.REVENDA
			                                    and VP1.VENDEDOR = FVD.VENDEDOR)
	                                    where
		                                    VP1.EMPRESA = V.EMPRESA
		                                    and VP1.VEICULO = V.VEICULO
		                                    and VP1.DTA_EMISSAO in (
		                                    select
			                                    MAX(VPP.DTA_EMISSAO)
		                                    from
			                                    VEI_PROPOSTA VPP
		                                    where
			                                    VPP.EMPRESA = VP1.EMPRESA
			                                    and VPP.VEICULO = VP1.VEICULO
			                                    and VPP.SITUACAO in ('2', '5'))) VendedorProposta,
                                        (select
		                                    FMC.TOT_MERCADORIA - coalesce(FMC.VALDESCONTO,
		                                    0)
	                                    from
		                                    FAT_MOVIMENTO_CAPA FMC
	                                    where
		                                    V.EMPRESA_NFENTRADA = FMC.EMPRESA
		                                    and V.REVENDA_NFENTRADA = FMC.REVENDA
		                                    and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
		                                    and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
		                                    and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
		                                    and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) ValLiquido,
                                        FA.FAMILIA,
                                        (select OS. DES_SEGUIMENTO
                                           from OFI_SEGUIMENTO OS
                                          where OS.SEGUIMENTO = F.SEGUIMENTO) SEGUIMENTO,
                                        F.VERSAO,
                                        F.PNEUS,
                                        FA.DES_FAMILIA DesFamilia,
                                        F.COMBUSTIVEL combustivel,
                                        V.SITUACAO,
                                        V.NOVO_USADO NovoUsado,
                                        V.DEPARTAMENTO,
                                        F.PLACA,
                                        F.ACABAMENTO,
                                        F.ANO_FABRICACAO AnoFabricacao,
                                        F.ANO_MODELO AnoModelo,
                                        F.PACOTE,
                                        F.COR_CARRETA CorCarreta,
                                        CAST(0 AS NUMERIC(1)) CONTABIL,
                                        CAST(0 AS NUMERIC(1)) TRANSITO,
                                        CAST(0 AS NUMERIC(1)) RESERVADO,
                                        CAST(0 AS NUMERIC(1)) NEGOCIADO,
                                        CAST(0 AS NUMERIC(1)) TemProposta,
                                        CAST(0 AS NUMERIC(1)) DISPONIVEL,
                                        CAST(0 AS NUMERIC(1)) VENDIDO,
                                        CAST(0 AS NUMERIC(1)) VENDADIR,
                                        CAST(1 AS NUMERIC(1)) DEVOLUCOES,
                                        CAST(0 AS NUMERIC(1)) PEDIDO,
                                        CAST(0 AS NUMERIC(1)) PlanoMensal,
                                        0 PROPOSTA,
                                        (SELECT DES_COR
                                           FROM VEI_COR
                                          WHERE EMPRESA = V.EMPRESA
                                            AND COR     = V.COR) DesCor,
                                        V.COR Cor,
                                        V.OPCIONAIS,
                                        CAST('4' AS CHAR(1)) VCR,
                                        C.TOT_NOTA_FISCAL ValVenda,
                                        CAST(0 AS NUMERIC(17,2)) FRETE,
                                        CAST(0 AS NUMERIC(17,2)) SEGURO,
                                        COALESCE((SELECT SUM(U.VAL_HISTORICO)
                                                    FROM VEI_VEICULO_CUSTEIO U,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE U.EMPRESA = V.EMPRESA
                                                     AND U.VEICULO = V.VEICULO
                                                     AND U.EMPRESA = L.EMPRESA
                                                     AND U.FORMULA = L.FORMULA
                                                     AND U.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                     AND L.STATUS  = 'A'
                                                   GROUP BY U.EMPRESA,U.VEICULO),0)-
                                        COALESCE((SELECT SUM(U.VAL_HISTORICO)
                                                    FROM VEI_VEICULO_CUSTEIO U,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE U.EMPRESA = V.EMPRESA
                                                     AND U.VEICULO = V.VEICULO
                                                     AND U.EMPRESA = L.EMPRESA
                                                     AND U.FORMULA = L.FORMULA
                                                     AND U.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND L.CUSTO_TOTAL = '-'
                                                     AND L.STATUS  = 'A'
                                                   GROUP BY U.EMPRESA,U.VEICULO),0) Custo,
                                        COALESCE((SELECT SUM(U.VAL_PRESENTE)
                                                    FROM VEI_VEICULO_CUSTEIO U,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE U.EMPRESA = V.EMPRESA
                                                     AND U.VEICULO = V.VEICULO
                                                     AND U.EMPRESA = L.EMPRESA
                                                     AND U.FORMULA = L.FORMULA
                                                     AND U.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                     AND L.STATUS  = 'A'
                                                   GROUP BY U.EMPRESA,U.VEICULO),0)-
                                        COALESCE((SELECT SUM(U.VAL_PRESENTE)
                                                    FROM VEI_VEICULO_CUSTEIO U,
                                                         VEI_FORMULA_LINHA   L
                                                   WHERE U.EMPRESA = V.EMPRESA
                                                     AND U.VEICULO = V.VEICULO
                                                     AND U.EMPRESA = L.EMPRESA
                                                     AND U.FORMULA = L.FORMULA
                                                     AND U.LINHA_FORMULA = L.LINHA_FORMULA
                                                     AND L.CUSTO_TOTAL = '-'
                                                     AND L.STATUS  = 'A'
                                                   GROUP BY U.EMPRESA,U.VEICULO),0) CustoPres,
                                        (select (P.PEDIDO_FABRICA)
                                           from VEI_PEDIDO P
                                           where P.EMPRESA = V.EMPRESA
                                             and P.PEDIDO  = V.PEDIDO) PedidoFabrica,
                                        CAST(NULL AS DATE) DtaProgramada,
                                        CAST(NULL AS DATE) DtaProvavel,
                                        CAST(NULL AS DATE) DtaFatura,
                                        CAST(NULL AS NUMERIC(1)) OrdemPedido,
                                        CAST(NULL AS CHAR(1)) TipoPedido,
                                       (SELECT VCI.DES_COR
                                          FROM VEI_COR_INTERNA VCI
                                         WHERE VCI.EMPRESA = V.EMPRESA
                                           AND VCI.COR = V.COR_INTERNA) CorInterna,
                                        V.VAL_COMPRA ValCompra,
                                        V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                        V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                                        V.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                        V.VERSAO_RENAULT VersaoRenault,
                                        V.RESERVADO VeiculoReservado,
                                        V.VENDEDOR_RESERVA VendedorReserva,
                                        {string.Format(SQL_DATA_FIM_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        F.DTA_GARANTIA_USADO DtaGarantiaUsado,
                                        V.VAL_BONUS ValBonus,
                                        F.PORTAS NumeroPortas,
                                        F.TIPO_PINTURA TipoPintura,
                                        (select DES_COMERCIALIZACAO
                                           from VEI_TIPO_COMERCIALIZACAO
                                          where EMPRESA = V.EMPRESA
                                            and TIPO_COMERCIALIZACAO = V.TIPO_COMERCIALIZACAO) TipoComercializacao,
                                        (select DES_CATEGORIA_VEICULO
                                           from VEI_CATEGORIA_VEICULO
                                          where EMPRESA = V.EMPRESA
                                            and CATEGORIA_VEICULO = V.CATEGORIA_VEICULO) DesCategoriaVeiculo,
                                        V.CATEGORIA_VEICULO CategoriaVeiculo,
                                        V.TIPO_VENDA TipoVenda,
                                        F.IDENTIFICACAO,
                                        CAST(V.DTA_ENTRADA AS DATE) DtaEntrada,
                                        V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
                                        {SQL_VENDA}
                                        {SQL_VENDEDOR_ENT}
                                        {string.Format(SQL_VENDEDOR_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        {string.Format(SQL_USUARIO_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                        {string.Format(SQL_CLIENTE_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))},
                                        (select max(FTP.status)
                                           from FAT_MOVIMENTO_CAPA FME,FIN_TITULO FTP
                                          where V.EMPRESA_NFENTRADA = FME.EMPRESA
                                            and V.REVENDA_NFENTRADA = FME.REVENDA
                                            and V.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
                                            and V.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
                                            and V.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
                                            and V.CONTADOR_NFENTRADA = FME.CONTADOR
                                            and FME.EMPRESA = FTP.EMPRESA
                                            and FME.REVENDA = FTP.REVENDA
                                            and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
                                            and FME.CLIENTE = FTP.CLIENTE
                                            and 'CP' = FTP.TIPO
                                            and ftp.val_titulo >= ( select max(x.val_titulo)
                                                                      from fin_titulo x
                                                                     where FME.EMPRESA = x.EMPRESA
                                                                       and FME.REVENDA = x.REVENDA
                                                                       and FME.NUMERO_NOTA_FISCAL = x.TITULO
                                                                       and FME.CLIENTE = x.CLIENTE
                                                                       and 'CP' = x.TIPO )) SitVeic,
                                        V.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                        (select FMC.DTA_DOCUMENTO
                                           from FAT_MOVIMENTO_CAPA FMC
                                          where V.EMPRESA_NFENTRADA = FMC.EMPRESA
                                            and V.REVENDA_NFENTRADA = FMC.REVENDA
                                            and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
                                            and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
                                            and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
                                            and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) DtaDocumentoFabrica,
                                        FA.MARCA Marca,
                                        (select GEM.NOME_MARCA
                                           from GER_MARCA GEM
                                          where GEM.MARCA = FA.MARCA) NomeMarca,
                                        V.VEI_OBS VeiObs
                                   FROM FAT_MOVIMENTO_CAPA C,
                                        FAT_MOVIMENTO_VEICULO I,
                                        VEI_VEICULO V,
                                        OFI_FICHA_SEGUIMENTO F,
                                        VEI_MODELO M,
                                        VEI_FAMILIA FA
                                  WHERE C.EMPRESA            = I.EMPRESA
                                    AND C.REVENDA            = I.REVENDA
                                    AND C.NUMERO_NOTA_FISCAL = I.NUMERO_NOTA_FISCAL
                                    AND C.SERIE_NOTA_FISCAL  = I.SERIE_NOTA_FISCAL
                                    AND C.TIPO_TRANSACAO     = I.TIPO_TRANSACAO
                                    AND C.CONTADOR           = I.CONTADOR
                                    AND I.EMPRESA  = V.EMPRESA
                                    AND I.VEICULO  = V.VEICULO
                                    AND V.CHASSI   = F.CHASSI
                                    AND V.EMPRESA  = M.EMPRESA
                                    AND V.MODELO   = M.MODELO
                                    AND FA.EMPRESA  = M.EMPRESA
                                    AND FA.FAMILIA  = M.FAMILIA
                                    AND C.DTA_ENTRADA_SAIDA >=  {CNPUtils.DataPSql(pFiltros.DataInicioVenda, _banco)}
                                    AND C.DTA_ENTRADA_SAIDA <=  {CNPUtils.DataPSql(pFiltros.DataFimVenda, _banco)}
                                    AND C.STATUS <> 'C'
                                    ";

                    /// inclusão da and (...) na consulta pois anteriormente so pegava o primeiro OR da query
                    if (!string.IsNullOrEmpty(pFiltros.RevendaVendas))
                    {
                        // This makes the same choice of header columns as for the Vendido branch:
                        // a non-zero ConsiderarRevenda means the origin columns, and zero means
                        // the header's own EMPRESA and REVENDA.
                        if (pFiltros.ConsiderarRevenda != 0)
                        {
                            // This second call receives the bag already returned by the first call
                            // for the Vendido branch, built from the same RevendaVendas text.
                            retornoVendas = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltros.RevendaVendas, "C.EMPRESA_ORIGEM", "C.REVENDA_ORIGEM", _parmsBuscaPend);
                        }
                        else
                        {
                            retornoVendas = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltros.RevendaVendas, "C.EMPRESA", "C.REVENDA", _parmsBuscaPend);
                        }

                        // The condition lands right after the template's open WHERE, ahead of the
                        // transaction-type and shared fragments.
                        _vendas += $" and ({retornoVendas.Command})";
                        // The bag from this second call is the one finally bound. Both Command
                        // texts are in the SQL, so it must still carry whatever the first call's
                        // condition refers to.
                        _parmsBuscaPend = retornoVendas.Parameter;
                    }
                    else
                    {
                        // Without RevendaVendas, returns are filtered by the vehicle's V.EMPRESA
                        // and V.REVENDA_ORIGEM through the shared EmpresaRevenda condition.
                        _vendas += _sqlEmpresaRevenda;
                    }
                    // The C.FATOPERACAO_ORIGINAL > 0 test is added only when no explicit
                    // transaction list is given, that is, only together with the default
                    // FAT_TIPO_TRANSACAO subquery. An explicit list is used without it.
                    if (string.IsNullOrEmpty(pFiltros.TransDevolucaoVenda))
                    {
                        _vendas += " AND C.FATOPERACAO_ORIGINAL > 0";
                    }
                    // Only the Devolucoes branch also gets _transDevolucaoVenda. The trailing
                    // UNION ALL means _vendas is never a complete statement on its own; the
                    // _estoques text, which is always built, completes it.
                    _vendas += _transDevolucaoVenda + _departamento + _icarros + _novoUsado + _pacotes
                             + _modelo + _modelos + _veiculos + _corExterna + _corInterna +
                                 @" 
                                UNION ALL ";
                }

                // _pedidos stays empty unless ListarPedido is set, and ends with UNION ALL when
                // filled.
                var _pedidos = string.Empty;
                if (pFiltros.ListarPedido)
                {
                    // Pedido branch: one row per VEI_PEDIDO with SITUACAO 0, 1 or 5. The vehicle
                    // VEI, price row P, reserve client and reserve seller are all left-joined, so
                    // an order with no vehicle still appears, with null VEI-based columns.
                    // ValVenda adds price, freight, insurance and optionals: P.PRECO_PUBLICO
                    // 100000, M.FRETE_VENDA 2000, M.VAL_SEGURO 500 and optionals of 3000 give
                    // 105500. P is matched through VEI, so without a vehicle M.PRECO_PUBLICO is
                    // used, else 0. Veiculo carries V.MODELO, Reservado is 1 while DTA_FIM_RESERVA
                    // is after DataRef, Pedido is 1, and PlanoMensal is 1 only for SITUACAO 5.
                    _pedidos = $@" SELECT V.EMPRESA Empresa,
                                         V.REVENDA_ORIGEM Revenda,
                                         (SELECT NOME_FANTASIA
                                            FROM GER_REVENDA
                                           WHERE EMPRESA = V.EMPRESA
                                             AND REVENDA = V.REVENDA_ORIGEM) NomeFantasia,
                                         null DtaFatFabrica,
                                         null DtaVenda,
                                         V.EMPRESA EmpresaNota,
                                         V.REVENDA_ORIGEM RevendaNota,
                                         V.EMPRESA EmpresaOrigemNota,
                                         V.REVENDA_ORIGEM RevendaOrigemNota,
                                         coalesce((select F.REVENDA_COMPROMISSO
                                                     from FAT_MOVIMENTO_CAPA F
                                                    where VEI.EMPRESA_NFENTRADA = F.EMPRESA
                                                      and VEI.REVENDA_NFENTRADA = F.REVENDA
                                                      and VEI.NUMERO_NOTA_NFENTRADA = F.NUMERO_NOTA_FISCAL
                                                      and VEI.SERIE_NOTA_NFENTRADA = F.SERIE_NOTA_FISCAL
                                                      and VEI.TIPO_TRANSACAO_NFENTRADA = F.TIPO_TRANSACAO
                                                      and VEI.CONTADOR_NFENTRADA = F.CONTADOR ), V.REVENDA_ORIGEM) RevendaCompromisso,
                                         CAST(0 AS INTEGER) EstMedio,
                                         CAST(V.MODELO AS VARCHAR(20)) Veiculo,
                                         CAST(0 AS INTEGER) Quilometragem,
                                         CAST(' ' AS VARCHAR(20)) Localizacao,
                                         CAST(' ' AS VARCHAR(50)) DesLocalizacao,
                                         CAST(V.CHASSI AS VARCHAR(17)) Chassi,
                                         M.MODELO Modelo,
                                         M.DES_MODELO DesModelo,
                                         CAST(' ' AS VARCHAR(1)) Edicao,
                                        M.RENAVAM as Renavam,
                                         FA.TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                                         FA.QTD_DIAS_INI_PRETO QtdDiasIniPreto,
                                         FA.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
                                         FA.QTD_DIAS_INI_CINZA QtdDiasIniCinza,
                                         FA.QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
                                         FA.QTD_DIAS_INI_VERDE QtdDiasIniVerde,
                                         FA.QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
                                         FA.QTD_DIAS_INI_AZUL QtdDiasIniAzul,
                                         FA.QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
                                         FA.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
                                         FA.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
                                        (select
		                                    MAX(FVD.NOME) NOME
	                                    from
		                                    VEI_PROPOSTA VP1
	                                    inner join FAT_VENDEDOR FVD on
		                                    (VP1.EMPRESA = FVD.EMPRESA
			                                    and VP1.REVENDA = FVD.REVENDA
			                                    and VP1.VENDEDOR = FVD.VENDEDOR)
	                                    where
		                                    VP1.EMPRESA = VEI.EMPRESA
		                                    and VP1.VEICULO = VEI.VEICULO
		                                    and VP1.DTA_EMISSAO in (
		                                    select
			                                    MAX(VPP.DTA_EMISSAO)
		                                    from
			                                    VEI_PROPOSTA VPP
		                                    where
			                                    VPP.EMPRESA = VP1.EMPRESA
			                                    and VPP.VEICULO = VP1.VEICULO
			                                    and VPP.SITUACAO in ('2', '5'))) VendedorProposta,
                                        (select
		                                    FMC.TOT_MERCADORIA - coalesce(FMC.VALDESCONTO,
		                                    0)
	                                    from
		                                    FAT_MOVIMENTO_CAPA FMC
	                                    where
		                                    VEI.EMPRESA_NFENTRADA = FMC.EMPRESA
		                                    and VEI.REVENDA_NFENTRADA = FMC.REVENDA
		                                    and VEI.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
		                                    and VEI.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
		                                    and VEI.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
		                                    and VEI.CONTADOR_NFENTRADA = FMC.CONTADOR ) ValLiquido,
                                         FA.FAMILIA,
                                         (select OS.DES_SEGUIMENTO
                                            from OFI_FICHA_SEGUIMENTO OFS,
                                                 OFI_SEGUIMENTO OS
                                           where OFS.CHASSI = V.CHASSI
                                            and OS.SEGUIMENTO = OFS.SEGUIMENTO) Seguimento,
                                         (select OFS.VERSAO
                                            from OFI_FICHA_SEGUIMENTO OFS
                                           where OFS.CHASSI = V.CHASSI) Versao,
                                         (select OFS.PNEUS
                                            from OFI_FICHA_SEGUIMENTO OFS
                                           where OFS.CHASSI = V.CHASSI) Pneus,
                                         FA.DES_FAMILIA DesFamilia,
                                         CAST(' ' AS CHAR(1)) Combustivel,
                                         CAST(V.SITUACAO AS VARCHAR(2)) Situacao,
                                         CAST(' ' AS CHAR(1)) NovoUsado,
                                         cast(0 AS INTEGER) Departamento,
                                         CAST(' ' AS VARCHAR(7)) Placa,
                                         CAST(' ' AS VARCHAR(4)) Acabamento,
                                         V.ANO_FABRICACAO AnoFabricacao,
                                         V.ANO_MODELO AnoModelo,
                                         CAST(' ' AS VARCHAR(10)) Pacote,
                                         CAST(' ' AS VARCHAR(10)) CorCarreta,
                                         CAST(0 AS NUMERIC(1)) Contabil,
                                         CAST(0 AS NUMERIC(1)) Transito,
                                         CASE WHEN V.DTA_FIM_RESERVA > {CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco)}
                                            THEN 1
                                            ELSE 0
                                         END Reservado,
                                         CAST(0 AS NUMERIC(1)) Negociado,
                                        CASE WHEN ((SELECT COUNT(*)
                                                  FROM VEI_PROPOSTA
                                                 WHERE EMPRESA = VEI.EMPRESA
                                                   AND VEICULO = VEI.VEICULO
                                                   AND SITUACAO IN ('0','1','2','5')) > 0)
                                                   or 
                                                   (
                                                    (SELECT COUNT(*)
                                                  FROM VEI_PROPOSTA VP
                                                 inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                                 WHERE VP.EMPRESA = V.EMPRESA
                                                   AND VPED.CHASSI = V.CHASSI
                                                   AND VP.FIRM_ORDER = 'S'
                                                   AND VP.SITUACAO IN ('0','1','2','5')) > 0
                                                   )
                                        THEN 1
                                        ELSE 0
                                     END TemProposta,
                                         CAST(0 AS NUMERIC(1)) Disponivel,
                                         CAST(0 AS NUMERIC(1)) Vendido,
                                         CAST(0 AS NUMERIC(1)) VendaDir,
                                         CAST(0 AS NUMERIC(1)) Devolucoes,
                                         CAST(1 AS NUMERIC(1)) Pedido,
                                         CAST(CASE V.SITUACAO WHEN 5
                                            THEN 1
				                            ELSE 0
				                         END AS NUMERIC(1)) PlanoMensal,
                                         coalesce((SELECT MAX(PROPOSTA*1000+NEGOCIACAO_FINAL)
                                        FROM VEI_PROPOSTA
                                       WHERE EMPRESA = VEI.EMPRESA
                                         AND VEICULO = VEI.VEICULO
                                         AND SITUACAO IN ('2','5')),
                                     (SELECT MAX(VP.PROPOSTA * 1000 + coalesce(VP.NEGOCIACAO_FINAL,1))
                                        FROM VEI_PROPOSTA VP
                                       inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                       WHERE VP.EMPRESA = V.EMPRESA
                                         AND VPED.CHASSI = V.CHASSI
                                         AND VP.FIRM_ORDER = 'S'
                                         AND VP.SITUACAO IN ('0','1','2','5'))) Proposta,
                                         (SELECT DES_COR
                                            FROM VEI_COR
                                           WHERE EMPRESA = V.EMPRESA
                                            AND COR      = V.COR) DesCor,
                                         V.COR Cor,
                                         CAST(V.OPCIONAIS AS VARCHAR(144)) Opcionais,
                                         CAST('4' AS CHAR(1)) Vcr,
                                         COALESCE(P.PRECO_PUBLICO,M.PRECO_PUBLICO,0)+
                                         COALESCE(M.FRETE_VENDA,0)+
                                         COALESCE(M.VAL_SEGURO,0)+
                                         (SELECT SUM(OM.VAL_OPCIONAL)
                                            FROM VEI_PEDIDO_OPCIONAL PO,
                                                 VEI_OPCIONAL_MODELO OM
                                           WHERE PO.EMPRESA  = V.EMPRESA
                                             AND PO.PEDIDO   = V.PEDIDO
                                             AND PO.MODELO   = V.MODELO
                                             AND PO.EMPRESA  = OM.EMPRESA
                                             AND PO.MODELO   = OM.MODELO
                                             AND PO.OPCIONAL = OM.OPCIONAL) ValVenda,
                                         M.FRETE_VENDA Frete,
                                         M.VAL_SEGURO Seguro,
                                         M.CUSTO Custo,
                                         M.CUSTO CustoPres,
                                         V.PEDIDO_FABRICA PedidoFabrica,
                                         CAST(V.DTA_PROGRAMADA AS DATE) DtaProgramada,
                                         CAST(V.DTA_PROVAVEL AS DATE) DtaProvavel,
                                         CAST(V.DTA_FATURA AS DATE) DtaFatura,
                                         CAST(V.ORDEM_PEDIDO AS NUMERIC(8)) OrdemPedido,
                                         CAST(CASE V.TIPO_PEDIDO
                                            WHEN 'E' THEN 'Extra'
			                                WHEN 'I' THEN 'Internet'
				                            WHEN 'N' THEN 'Normal'
				                            WHEN 'R' THEN 'Reserva'
				                            WHEN 'F' THEN 'FirmOrder'
				                            ELSE ''
				                         END AS VARCHAR(10)) TipoPedido,
                                         (SELECT VCI.DES_COR
                                            FROM VEI_COR_INTERNA VCI
                                           WHERE VCI.EMPRESA = V.EMPRESA
                                             AND VCI.COR = V.COR_INTERNA) CorInterna,
                                         CAST(0 AS NUMERIC(1)) ValCompra,
                                         CAST(0 AS NUMERIC(1)) ValCustoContabil,
                                         CAST(0 AS NUMERIC(1)) PrecoMinimoComercializacao,
                                         CAST(0 AS NUMERIC(1)) PrecoConcessionaria,
                                         CAST(' ' AS VARCHAR(12)) VersaoRenault,
                                         CAST(' ' AS VARCHAR(1)) VeiculoReservado,
                                         CAST(0 AS NUMERIC(1)) VendedorReserva,
                                         CAST(NULL AS DATE) DtaFimReserva,
                                         CAST(NULL AS DATE) DtaGarantiaUsado,
                                         CAST(0 AS NUMERIC(1)) ValBonus,
                                         CAST(0 AS NUMERIC(1)) NumeroPortas,
                                         '' TipoPintura,
                                         '' TipoComercializacao,
                                         '' DesCategoriaVeiculo,
                                         null CategoriaVeiculo,
                                         null TipoVenda,
                                         CAST(' ' AS VARCHAR(35)) Identificacao,
                                         CAST(V.DTA_PROGRAMADA AS DATE) DtaEntrada,
                                         NULL DtaEntradaEstoque,
                                         {SQL_VENDA}
                                         CAST(' ' AS VARCHAR(40)) NomeVendedor,
                                         FVE.NOME NomeVendedorReserva,
                                         CAST(0 AS NUMERIC(1)) UsuarioReserva,
                                         CLI.NOME NomeClienteReserva,
                                         (select max(FTP.status)
                                            from FAT_MOVIMENTO_CAPA FME, FIN_TITULO FTP
                                           where VEI.EMPRESA_NFENTRADA = FME.EMPRESA
                                             and VEI.REVENDA_NFENTRADA = FME.REVENDA
                                             and VEI.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
                                             and VEI.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
                                             and VEI.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
                                             and VEI.CONTADOR_NFENTRADA = FME.CONTADOR
                                             and FME.EMPRESA = FTP.EMPRESA
                                             and FME.REVENDA = FTP.REVENDA
                                             and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
                                             and FME.CLIENTE = FTP.CLIENTE
                                             and 'CP' = FTP.TIPO
                                             and ftp.val_titulo >= ( select max(x.val_titulo)
                                                                       from fin_titulo x
                                                                      where FME.EMPRESA = x.EMPRESA
                                                                        and FME.REVENDA = x.REVENDA
                                                                        and FME.NUMERO_NOTA_FISCAL = x.TITULO
                                                                        and FME.CLIENTE = x.CLIENTE
                                                                        and 'CP' = x.TIPO )) SitVeic,
                                         VEI.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                         (select FMC.DTA_DOCUMENTO
                                            from FAT_MOVIMENTO_CAPA FMC
                                           where VEI.EMPRESA_NFENTRADA = FMC.EMPRESA
                                             and VEI.REVENDA_NFENTRADA = FMC.REVENDA
                                             and VEI.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
                                             and VEI.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
                                             and VEI.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
                                             and VEI.CONTADOR_NFENTRADA = FMC.CONTADOR ) DtaDocumentoFabrica,
                                         FA.MARCA Marca,
                                         (select GEM.NOME_MARCA
                                            from GER_MARCA GEM
                                           where GEM.MARCA = FA.MARCA) NomeMarca,
                                         VEI.VEI_OBS VeiObs
                                    FROM VEI_MODELO M,
                                         VEI_FAMILIA FA,
                                         VEI_PEDIDO V
                                    left outer join VEI_VEICULO VEI on (VEI.EMPRESA = V.EMPRESA and VEI.CHASSI = V.CHASSI)
                                    left outer join VEI_MODELO_PRECO P on (VEI.EMPRESA = P.EMPRESA and VEI.MODELO = P.MODELO and VEI.REVENDA_ORIGEM = P.REVENDA)
                                    left outer join FAT_CLIENTE CLI on V.CLIENTE_RESERVA = CLI.CLIENTE
                                    left outer join FAT_VENDEDOR FVE on V.EMPRESA = FVE.EMPRESA and V.REVENDA_RESERVA = FVE.REVENDA and V.VENDEDOR_RESERVA = FVE.VENDEDOR
                                   WHERE V.EMPRESA   = M.EMPRESA
                                     AND V.MODELO    = M.MODELO
                                     AND FA.EMPRESA  = M.EMPRESA
                                     AND FA.FAMILIA  = M.FAMILIA
                                     AND V.SITUACAO IN (0,1,5)
                                     {_sqlEmpresaRevenda}
                                     ";

                    // The Pedido branch gets its own FA.EMPRESA restriction. The companies from
                    // EmpresaRevenda are written into IN (...) as literal text here, while
                    // _estoques binds the same list as :empresaRevenda.
                    if (!string.IsNullOrEmpty(pFiltros.EmpresaRevenda))
                    {
                        _pedidos += $" and FA.EMPRESA IN ({CNPUtils.SQLEmpresaDeEmpresaRevenda(pFiltros.EmpresaRevenda)}) ";
                    }
                    else
                    {
                        // Without EmpresaRevenda, only families with FA.EMPRESA greater than 0 are
                        // kept, the same rule the _estoques branch applies.
                        _pedidos += " and FA.EMPRESA > 0 ";
                    }

                    // _modelo is the only shared fragment this branch receives; it reads M.EMPRESA
                    // and M.FAMILIA, which this branch joins.
                    _pedidos += _modelo;
                    // NovoUsadoTodos 1 restricts the orders to V.PEDIDO = -1. With 0 or any other
                    // number, orders are not filtered on this point.
                    if (pFiltros.NovoUsadoTodos == 1)
                    {
                        // V is VEI_PEDIDO here, so this tests the order number itself.
                        _pedidos += " AND V.PEDIDO = -1 ";
                    }

                    // UNION ALL pairs columns by position. This SELECT writes DtaFimReserva,
                    // NomeVendedor, NomeVendedorReserva, UsuarioReserva and NomeClienteReserva
                    // explicitly where the other branches splice SQL_DATA_FIM_RES,
                    // SQL_VENDEDOR_ENT, SQL_VENDEDOR_RES, SQL_USUARIO_RES and SQL_CLIENTE_RES. A
                    // change to any of those constants must keep the Pedido columns in step.
                    _pedidos += @"
                                 UNION ALL ";
                }

                // _estoques branch, always present and last: vehicles whose SITUACAO is listed in
                // VEI_SITUACAO with LOCALIZACAO 'E'. Contabil is 1 when that holds and the
                // situation differs from VEI_PARAMETRO.SITUACAO for the vehicle's EMPRESA and
                // REVENDA_ORIGEM. Transito is 1 when it equals that value, read by a scalar
                // subquery that needs at most one VEI_PARAMETRO row. Reservado needs RESERVADO
                // 'S', DTA_FIM_RESERVA after DataRef and no proposal in situation 2 or 5.
                // Negociado needs such a proposal. Vcr comes from VEI_PARAMETRO.VAL_VEICULO_C_R
                // instead of the constant used elsewhere.
                var _estoques = $@" SELECT V.EMPRESA Empresa,
                                     V.REVENDA_ORIGEM Revenda,
                                     (SELECT NOME_FANTASIA
                                        FROM GER_REVENDA
                                       WHERE EMPRESA = V.EMPRESA
                                         AND REVENDA = V.REVENDA_ORIGEM) NomeFantasia,
                                     V.DTA_FAT_FABRICA DtaFatFabrica,
                                     V.DTA_VENDA DtaVenda,
                                     V.EMPRESA EmpresaNota,
                                     V.REVENDA_ORIGEM RevendaNota,
                                     V.EMPRESA EmpresaOrigemNota,
                                     V.REVENDA_ORIGEM RevendaOrigemNota,
                                     coalesce((select C.REVENDA_COMPROMISSO
                                                 from FAT_MOVIMENTO_CAPA C
                                                where V.EMPRESA_NFENTRADA = C.EMPRESA
                                                  and V.REVENDA_NFENTRADA = C.REVENDA
                                                  and V.NUMERO_NOTA_NFENTRADA = C.NUMERO_NOTA_FISCAL
                                                  and V.SERIE_NOTA_NFENTRADA = C.SERIE_NOTA_FISCAL
                                                  and V.TIPO_TRANSACAO_NFENTRADA = C.TIPO_TRANSACAO
                                                  and V.CONTADOR_NFENTRADA = C.CONTADOR ), V.REVENDA_ORIGEM) RevendaCompromisso,
                                     CAST(0 AS INTEGER) EstMedio,
                                     V.VEICULO Veiculo,
                                     V.QUILOMETRAGEM Quilometragem,
                                     V.LOCALIZACAO Localizacao,
                                     (SELECT DES_LOCALIZACAO
                                        FROM VEI_LOCALIZACAO
                                       WHERE LOCALIZACAO = V.LOCALIZACAO) DesLocalizacao,
                                     V.CHASSI Chassi,
                                     M.MODELO Modelo, 
                                     M.DES_MODELO DesModelo,
                                     F.EDICAO Edicao,
                                     COALESCE(F.RENAVAM, M.RENAVAM) Renavam,
                                     FA.TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                                     FA.QTD_DIAS_INI_PRETO QtdDiasIniPreto,
                                     FA.QTD_DIAS_FIM_PRETO QtdDiasFimPreto,
                                     FA.QTD_DIAS_INI_CINZA QtdDiasIniCinza,
                                     FA.QTD_DIAS_FIM_CINZA QtdDiasFimCinza,
                                     FA.QTD_DIAS_INI_VERDE QtdDiasIniVerde,
                                     FA.QTD_DIAS_FIM_VERDE QtdDiasFimVerde,
                                     FA.QTD_DIAS_INI_AZUL QtdDiasIniAzul,
                                     FA.QTD_DIAS_FIM_AZUL QtdDiasFimAzul,
                                     FA.QTD_DIAS_INI_VERMELHO QtdDiasIniVermelho,
                                     FA.QTD_DIAS_FIM_VERMELHO QtdDiasFimVermelho,
                                        (select
		                                    MAX(FVD.NOME) NOME
	                                    from
		                                    VEI_PROPOSTA VP1
	                                    inner join FAT_VENDEDOR FVD on
		                                    (VP1.EMPRESA = FVD.EMPRESA
			                                    and VP1.REVENDA = FVD.REVENDA
			                                    and VP1.VENDEDOR = FVD.VENDEDOR)
	                                    where
		                                    VP1.EMPRESA = V.EMPRESA
		                                    and VP1.VEICULO = V.VEICULO
		                                    and VP1.DTA_EMISSAO in (
		                                    select
			                                    MAX(VPP.DTA_EMISSAO)
		                                    from
			                                    VEI_PROPOSTA VPP
		                                    where
			                                    VPP.EMPRESA = VP1.EMPRESA
			                                    and VPP.VEICULO = VP1.VEICULO
			                                    and VPP.SITUACAO in ('2', '5'))) VendedorProposta,
                                        (select
		                                    FMC.TOT_MERCADORIA - coalesce(FMC.VALDESCONTO,
		                                    0)
	                                    from
		                                    FAT_MOVIMENTO_CAPA FMC
	                                    where
		                                    V.EMPRESA_NFENTRADA = FMC.EMPRESA
		                                    and V.REVENDA_NFENTRADA = FMC.REVENDA
		                                    and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
		                                    and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
		                                    and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
		                                    and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) ValLiquido,
                                     FA.FAMILIA Familia,
                                     (select OS.DES_SEGUIMENTO
                                        from OFI_SEGUIMENTO OS
                                       where OS.SEGUIMENTO = F.SEGUIMENTO) Seguimento,
                                     F.VERSAO Versao,
                                     F.PNEUS Pneus,
                                     FA.DES_FAMILIA DesFamilia,
                                     F.COMBUSTIVEL combustivel,
                                     V.SITUACAO Situacao,
                                     V.NOVO_USADO NovoUsado,
                                     V.DEPARTAMENTO Departamento,
                                     F.PLACA Placa,
                                     F.ACABAMENTO Acabamento,
                                     F.ANO_FABRICACAO AnoFabricacao,
                                     F.ANO_MODELO AnoModelo,
                                     F.PACOTE Pacote,
                                     F.COR_CARRETA CorCarreta,
                                     CASE WHEN (V.SITUACAO IN (SELECT SITUACAO
                                                                 FROM VEI_SITUACAO
                                                                WHERE EMPRESA = V.EMPRESA
                                                                  AND LOCALIZACAO = 'E') AND
                                                V.SITUACAO NOT IN (SELECT COALESCE(SITUACAO,' ')
                                                                     FROM VEI_PARAMETRO
                                                                    WHERE EMPRESA = V.EMPRESA
                                                                     AND REVENDA = V.REVENDA_ORIGEM))
                                        THEN 1
                                        ELSE 0
                                     END Contabil,
                                     CASE V.SITUACAO
                                        WHEN (SELECT SITUACAO
                                                FROM VEI_PARAMETRO
                                               WHERE EMPRESA = V.EMPRESA
                                                 AND REVENDA = V.REVENDA_ORIGEM)
                                        THEN 1
                                        ELSE 0
                                     END Transito,
                                     CASE WHEN (V.SITUACAO IN (SELECT SITUACAO
                                                                 FROM VEI_SITUACAO
                                                                WHERE EMPRESA = V.EMPRESA
                                                                  AND LOCALIZACAO = 'E') AND
                                                V.RESERVADO = 'S' AND
                                                V.DTA_FIM_RESERVA > {CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco)} AND
                                                V.VEICULO NOT IN (SELECT VEICULO
                                                                    FROM VEI_PROPOSTA
                                                                   WHERE EMPRESA = V.EMPRESA
                                                                     AND VEICULO = V.VEICULO
                                                                     AND SITUACAO IN ('2','5')))
                                        THEN 1
                                        ELSE 0
                                     END Reservado,
                                     CASE WHEN (SELECT COUNT(*)
                                                  FROM VEI_PROPOSTA
                                                 WHERE EMPRESA = V.EMPRESA
                                                   AND VEICULO = V.VEICULO
                                                   AND SITUACAO IN ('2','5')) > 0
                                        THEN 1
                                        ELSE 0
                                     END Negociado,
                                     CASE WHEN ((SELECT COUNT(*)
                                                  FROM VEI_PROPOSTA
                                                 WHERE EMPRESA = V.EMPRESA
                                                   AND VEICULO = V.VEICULO
                                                   AND SITUACAO IN ('0','1','2','5')) > 0)
                                                   or 
                                                   (
                                                    (SELECT COUNT(*)
                                                  FROM VEI_PROPOSTA VP
                                                 inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                                 WHERE VP.EMPRESA = V.EMPRESA
                                                   AND VPED.CHASSI = V.CHASSI
                                                   AND VP.FIRM_ORDER = 'S'
                                                   AND VP.SITUACAO IN ('0','1','2','5')) > 0
                                                   )
                                        THEN 1
                                        ELSE 0
                                     END TemProposta,
                                     CAST(0 AS NUMERIC(1)) Disponivel,
                                     CAST(0 AS NUMERIC(1)) Vendido,
                                     CAST(0 AS NUMERIC(1)) VendaDir,
                                     CAST(0 AS NUMERIC(1)) Devolucoes,
                                     CAST(0 AS NUMERIC(1)) Pedido,
                                     CAST(0 AS NUMERIC(1)) PlanoMensal,
                                     coalesce((SELECT MAX(PROPOSTA*1000+NEGOCIACAO_FINAL)
                                        FROM VEI_PROPOSTA
                                       WHERE EMPRESA = V.EMPRESA
                                         AND VEICULO = V.VEICULO
                                         AND SITUACAO IN ('2','5')),
                                     (SELECT MAX(VP.PROPOSTA * 1000 + coalesce(VP.NEGOCIACAO_FINAL,1))
                                        FROM VEI_PROPOSTA VP
                                       inner join VEI_PEDIDO VPED on (VP.EMPRESA = VPED.EMPRESA and VP.PEDIDO = VPED.PEDIDO)
                                       WHERE VP.EMPRESA = V.EMPRESA
                                         AND VPED.CHASSI = V.CHASSI
                                         AND VP.FIRM_ORDER = 'S'
                                         AND VP.SITUACAO IN ('0','1','2','5'))) Proposta,
                                     (SELECT DES_COR
                                        FROM VEI_COR
                                       WHERE EMPRESA = V.EMPRESA
                                         AND COR     = V.COR) DesCor,
                                      V.COR Cor,
                                     V.OPCIONAIS Opcionais,
                                     (SELECT VAL_VEICULO_C_R
                                        FROM VEI_PARAMETRO
                                       WHERE EMPRESA = V.EMPRESA
                                         AND REVENDA = V.REVENDA_ORIGEM) Vcr,
                                     CAST(0 AS NUMERIC(17,2)) ValVenda,
                                     M.FRETE_VENDA Frete,
                                     M.VAL_SEGURO Seguro,
                                     COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                 FROM VEI_VEICULO_CUSTEIO C,
                                                      VEI_FORMULA_LINHA   L
                                                WHERE C.EMPRESA = V.EMPRESA
                                                  AND C.VEICULO = V.VEICULO
                                                  AND C.EMPRESA = L.EMPRESA
                                                  AND C.FORMULA = L.FORMULA
                                                  AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                  AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                  AND L.STATUS  = 'A'
                                                GROUP BY C.EMPRESA, C.VEICULO),0)-
                                     COALESCE((SELECT SUM(C.VAL_HISTORICO)
                                                 FROM VEI_VEICULO_CUSTEIO C,
                                                      VEI_FORMULA_LINHA   L
                                                WHERE C.EMPRESA = V.EMPRESA
                                                  AND C.VEICULO = V.VEICULO
                                                  AND C.EMPRESA = L.EMPRESA
                                                  AND C.FORMULA = L.FORMULA
                                                  AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                  AND L.CUSTO_TOTAL = '-'
                                                  AND L.STATUS  = 'A'
                                                GROUP BY C.EMPRESA, C.VEICULO),0) Custo,
                                     COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                 FROM VEI_VEICULO_CUSTEIO C,
                                                      VEI_FORMULA_LINHA   L
                                                WHERE C.EMPRESA = V.EMPRESA
                                                  AND C.VEICULO = V.VEICULO
                                                  AND C.EMPRESA = L.EMPRESA
                                                  AND C.FORMULA = L.FORMULA
                                                  AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                  AND (L.CUSTO_TOTAL = '+' or (L.TIPO = 'B' AND (L.INCIDENCIA = '(' OR L.INCIDENCIA = ')')))
                                                  AND L.STATUS  = 'A'
                                                GROUP BY C.EMPRESA, C.VEICULO),0)-
                                     COALESCE((SELECT SUM(C.VAL_PRESENTE)
                                                 FROM VEI_VEICULO_CUSTEIO C,
                                                      VEI_FORMULA_LINHA   L
                                                WHERE C.EMPRESA = V.EMPRESA
                                                  AND C.VEICULO = V.VEICULO
                                                  AND C.EMPRESA = L.EMPRESA
                                                  AND C.FORMULA = L.FORMULA
                                                  AND C.LINHA_FORMULA = L.LINHA_FORMULA
                                                  AND L.CUSTO_TOTAL = '-'
                                                  AND L.STATUS  = 'A'
                                                GROUP BY C.EMPRESA, C.VEICULO),0) CustoPres,
                                     (select (P.PEDIDO_FABRICA)
                                        from VEI_PEDIDO P
                                       where P.EMPRESA = V.EMPRESA
                                         and P.PEDIDO  = V.PEDIDO) PedidoFabrica,
                                     CAST(NULL AS DATE) DtaProgramada,
                                     CAST(NULL AS DATE) DtaProvavel,
                                     CAST(NULL AS DATE) DtaFatura,
                                     CAST(NULL AS NUMERIC(1)) OrdemPedido,
                                     CAST(NULL AS CHAR(1)) TipoPedido,
                                    (SELECT VCI.DES_COR
                                       FROM VEI_COR_INTERNA VCI
                                      WHERE VCI.EMPRESA = V.EMPRESA
                                        AND VCI.COR = V.COR_INTERNA) CorInterna,
                                     V.VAL_COMPRA ValCompra,
                                     V.VAL_CUSTO_CONTABIL ValCustoContabil,
                                     V.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                                     V.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                     V.VERSAO_RENAULT VersaoRenault,
                                     V.RESERVADO VeiculoReservado,
                                     V.VENDEDOR_RESERVA VendedorReserva,
                                     {string.Format(SQL_DATA_FIM_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                     F.DTA_GARANTIA_USADO DtaGarantiaUsado,
                                     V.VAL_BONUS ValBonus,
                                     F.PORTAS NumeroPortas,
                                     F.TIPO_PINTURA TipoPintura,
                                     (select DES_COMERCIALIZACAO
                                        from VEI_TIPO_COMERCIALIZACAO
                                       where EMPRESA = V.EMPRESA
                                         and TIPO_COMERCIALIZACAO = V.TIPO_COMERCIALIZACAO) TipoComercializacao,
                                     (select DES_CATEGORIA_VEICULO
                                        from VEI_CATEGORIA_VEICULO
                                       where EMPRESA = V.EMPRESA
                                         and CATEGORIA_VEICULO = V.CATEGORIA_VEICULO) DesCategoriaVeiculo,
                                     V.CATEGORIA_VEICULO CategoriaVeiculo,
                                     V.TIPO_VENDA TipoVenda,
                                     F.IDENTIFICACAO,
                                     CAST(V.DTA_ENTRADA AS DATE) DtaEntrada,
                                     V.DTA_ENTRADA_ESTOQUE DtaEntradaEstoque,
                                     {SQL_VENDA}
                                     {SQL_VENDEDOR_ENT}
                                     {string.Format(SQL_VENDEDOR_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                     {string.Format(SQL_USUARIO_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))}
                                     {string.Format(SQL_CLIENTE_RES, CNPUtils.DataHoraPSql(pFiltros.DataRef, _banco))},
                                     (select max(FTP.status)
                                        from FAT_MOVIMENTO_CAPA FME, FIN_TITULO FTP
                                       where V.EMPRESA_NFENTRADA = FME.EMPRESA
                                         and V.REVENDA_NFENTRADA = FME.REVENDA
                                         and V.NUMERO_NOTA_NFENTRADA = FME.NUMERO_NOTA_FISCAL
                                         and V.SERIE_NOTA_NFENTRADA = FME.SERIE_NOTA_FISCAL
                                         and V.TIPO_TRANSACAO_NFENTRADA = FME.TIPO_TRANSACAO
                                         and V.CONTADOR_NFENTRADA = FME.CONTADOR
                                         and FME.EMPRESA = FTP.EMPRESA
                                         and FME.REVENDA = FTP.REVENDA
                                         and FME.NUMERO_NOTA_FISCAL = FTP.TITULO
                                         and FME.CLIENTE = FTP.CLIENTE
                                         and FTP.TIPO = 'CP'
                                         and ftp.val_titulo >= ( select max(x.val_titulo)
                                                                   from fin_titulo x
                                                                  where FME.EMPRESA = x.EMPRESA
                                                                    and FME.REVENDA = x.REVENDA
                                                                    and FME.NUMERO_NOTA_FISCAL = x.TITULO
                                                                    and FME.CLIENTE = x.CLIENTE
                                                                    and x.TIPO = 'CP')) SitVeic,
                                     V.NUMERO_NOTA_NFENTRADA NumeroNotaNFEntrada,
                                     (select FMC.DTA_DOCUMENTO
                                        from FAT_MOVIMENTO_CAPA FMC
                                       where V.EMPRESA_NFENTRADA = FMC.EMPRESA
                                         and V.REVENDA_NFENTRADA = FMC.REVENDA
                                         and V.NUMERO_NOTA_NFENTRADA = FMC.NUMERO_NOTA_FISCAL
                                         and V.SERIE_NOTA_NFENTRADA = FMC.SERIE_NOTA_FISCAL
                                         and V.TIPO_TRANSACAO_NFENTRADA = FMC.TIPO_TRANSACAO
                                         and V.CONTADOR_NFENTRADA = FMC.CONTADOR ) DtaDocumentoFabrica,
                                     FA.MARCA Marca,
                                     (select GEM.NOME_MARCA
                                        from GER_MARCA GEM
                                       where GEM.MARCA = FA.MARCA) NomeMarca,
                                     V.VEI_OBS VeiObs
                                FROM VEI_VEICULO V,
                                     OFI_FICHA_SEGUIMENTO F,
                                     VEI_MODELO M,
                                     VEI_FAMILIA FA
                               WHERE V.CHASSI  = F.CHASSI
                                AND V.EMPRESA = M.EMPRESA
                                AND V.MODELO  = M.MODELO
                                AND FA.EMPRESA  = M.EMPRESA
                                AND FA.FAMILIA  = M.FAMILIA
                                AND V.SITUACAO IN (SELECT SITUACAO
                                                     FROM VEI_SITUACAO
                                                    WHERE EMPRESA = M.EMPRESA
                                                      AND LOCALIZACAO = 'E')
                                {_sqlEmpresaRevenda}
                                {_departamento}
                                {_icarros}
                                {_situacao}
                                {_novoUsado}
                                {_pacotes}
                                {_modelos}
                                {_veiculos}
                                {_semProposta}
                                {_corExterna}
                                {_corInterna}";

                // The company text from SQLEmpresaDeEmpresaRevenda is split on ',' into a string
                // array bound as :empresaRevenda; a result of "1,3" becomes {"1","3"}. Add is used
                // here, while the two values below use the indexer. The indexer overwrites a
                // member of the same name, whereas Add on a dictionary fails if one is already
                // present.
                if (!string.IsNullOrEmpty(pFiltros.EmpresaRevenda))
                {
                    ((IDictionary<string, object>)_parmsBuscaPend).Add("empresaRevenda", CNPUtils.SQLEmpresaDeEmpresaRevenda(pFiltros.EmpresaRevenda).Split(','));
                    // This condition and _modelo are the only ones added to _estoques after its
                    // template, and both come before ORDER BY.
                    _estoques += " and FA.EMPRESA IN :empresaRevenda";
                }
                else
                {
                    // Without EmpresaRevenda, only families with FA.EMPRESA greater than 0 are
                    // kept in the _estoques branch.
                    _estoques += " and FA.EMPRESA > 0 ";
                }

                // The value for :filtroCodigoVeiculo is set under the same test that wrote the
                // placeholder into _veiculos. It serves every branch that received _veiculos.
                if (!string.IsNullOrEmpty(pFiltros.CodigoVeiculo))
                {
                    ((IDictionary<string, object>)_parmsBuscaPend)["filtroCodigoVeiculo"] = pFiltros.CodigoVeiculo;
                }

                // The chassis text is wrapped in % on both sides, so ABC12 becomes %ABC12% and
                // matches that text anywhere in V.CHASSI.
                if (!string.IsNullOrEmpty(pFiltros.Chassi))
                {
                    ((IDictionary<string, object>)_parmsBuscaPend)["filtroChassi"] = $"%{pFiltros.Chassi}%";
                }

                // ORDER BY must be the final clause of the whole union, so _modelo is placed
                // before it. ORDER BY 1,2 sorts the rows of all branches together by their first
                // two columns, Empresa and Revenda.
                _estoques += _modelo + @" ORDER BY 1,2 ";

                // The three parts are joined in fixed order. Since _vendas and _pedidos each end
                // with UNION ALL and _estoques is always present, the text is one statement
                // however ListarVenda and ListarPedido are set. The single bag binds the
                // placeholders of every branch.
                var rb = DbContext.ObterLista<ResultadoBuscaEstoqueIntermediario>(_vendas + _pedidos + _estoques, _parmsBuscaPend);

                // With CalcEstoque, the whole list goes to CalculaEstoqueIntermediario along with
                // DataRef cut to its date part and the UsaPrecoEdicao, UsaPrecoPacote and
                // ListarBonus flags. Its returned list replaces rb, so later steps see only what
                // it returns.
                if (pFiltros.CalcEstoque)
                {
                    rb = CalculaEstoqueIntermediario(rb, pFiltros.DataRef.Date, pFiltros.UsaPrecoEdicao, pFiltros.UsaPrecoPacote, pFiltros.ListarBonus);
                }

                // AtualizaEstMedio runs after the optional stock calculation and also replaces rb.
                // The loop further down may still overwrite EstMedio for rows flagged Contabil or
                // Transito.
                if (pFiltros.AtualizaEstMedio)
                {
                    rb = AtualizaEstMedio(rb, pFiltros.DataRef.Date);
                }

                // TotalVendas is filled only when at least one of the three filter flags is set;
                // otherwise it keeps whatever the query and the helpers left in it.
                if (pFiltros.FiltrarDevolucoes || pFiltros.FiltrarVendido || pFiltros.FiltrarVendaDir)
                {
                    // Each row's TotalVendas is overwritten in place; the list itself is not
                    // replaced here.
                    foreach (var itemTotalVendas in rb)
                    {
                        // CalculaTotalVendas receives each filter flag paired with the row's
                        // matching branch flag, so the total depends both on which of Vendido,
                        // Vendadir and Devolucoes were requested and on which branch produced the
                        // row.
                        itemTotalVendas.TotalVendas = CalculaTotalVendas(pFiltros.FiltrarVendido, itemTotalVendas.Vendido
                                                                    , pFiltros.FiltrarVendaDir, itemTotalVendas.Vendadir
                                                                    , pFiltros.FiltrarDevolucoes, itemTotalVendas.Devolucoes);
                    }
                }

                // This loop always runs and is the last change made to the rows.
                foreach (var itemDiasEstoque in rb)
                {
                    // In the query, only _estoques rows can have Contabil or Transito at 1,
                    // because every other branch writes both as 0.
                    if (itemDiasEstoque.Contabil == 1 || itemDiasEstoque.Transito == 1)
                    {
                        // The day count uses today's date from DateTime.Now, not DataRef, and
                        // calls CalculoDiasEstoque once per qualifying row.
                        int _dias = CalculoDiasEstoque(itemDiasEstoque.Empresa, itemDiasEstoque.Veiculo, DateTime.Now.Date);
                        // The result is stored as an absolute value: -12 becomes 12, 7 stays 7,
                        // and 0 goes through the negation and stays 0.
                        itemDiasEstoque.EstMedio = _dias > 0 ? _dias : (_dias * -1);
                    }
                }

                // The list is returned as the last step left it. For an empty list the loops above
                // simply do nothing.
                return rb;

            }
            catch (Exception ex)
            {
                // The message keeps only ex.Message behind a fixed prefix. The original exception
                // is not attached, so its type and stack trace do not reach the caller.
                var mensagem = "Falha aou buscar estoque intermediário de veículos. " + ex.Message;
                // Nothing is returned on failure; callers get this exception instead of a partial
                // list.
                throw new BeltaroException(mensagem);
            }
        }
    }
}
