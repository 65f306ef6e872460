/*
 * Builds and runs the inventory divergence report for one counting sequence of a company and
 * dealer. ObterListaDivergenciasInventario chooses the WHERE filters from the boutique-stock
 * setting and the requested divergence type, then SqlDivergenciasInventario assembles the columns,
 * the formatted location, the joins, those filters and the ORDER BY clause from SqlOrderBy. When
 * Ordem is 0 no ORDER BY is emitted and the rows are sorted in memory by location fields instead.
 * ObterConfiguracaoDivergenciasInventario separately returns the boutique flag and the user's
 * function list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.Utils.CNPComponentes;

using MelveLin.ExceptionManager;

using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecDivergenciasInventarioModulo : BaseModulo
    {
        private string SqlDivergenciasInventario(PecParametrosDivergenciasInventarioModel parametros, string sqlConsulta, string sqlOrdenacao = "")
        {
            var sql = "";

            // The dialect name is passed to CNPUtils.SQLConcatCampos so that the Locacao
            // concatenation is generated for the database actually in use, SQL Server or Oracle.
            var dataBaseName = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            //Calculos divergencias
            var divergencia = $"DIVERGENCIA_{parametros.SeqContagem}";
            // The divergence column names are derived from SeqContagem, e.g. SeqContagem 3 gives
            // DIVERGENCIA_3 and DIVERGENCIA_BOUTIQUE_3; the number is interpolated into the SQL
            // text rather than bound as a parameter.
            var divergenciaBoutique = $"DIVERGENCIA_BOUTIQUE_{parametros.SeqContagem}";

            // The column list ends with a comma because a type-specific block and the Locacao
            // expression are always appended after it.
            sql = @"SELECT
                            PII.EMPRESA Empresa,
	                        PII.REVENDA Revenda,
	                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
	                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                        PIE.ITEM_ESTOQUE ItemEstoque,
	                        PIE.GRUPO Grupo,
	                        PIE.CATEGORIA Categoria,
	                        PIE.ITEM_EDICAO ItemEdicao,";

            //Opção para todas as divergencias
            if (parametros.TipoDivergencias == 0)
            {
                // Type 0 returns both sets of four counts and both divergences;
                // GroupExpressionType is a constant literal tagging every row with the chosen
                // type, 'T', 'B' or 'E'.
                sql += $@" PII.CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
	                                PII.CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
	                                PII.CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
	                                PII.CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
	                                PII.CONTAGEM_1 Contagem1,
	                                PII.CONTAGEM_2 Contagem2,
	                                PII.CONTAGEM_3 Contagem3,
	                                PII.CONTAGEM_4 Contagem4,
                                    {divergencia} Divergencia,
                                    {divergenciaBoutique} DivergenciaBoutique,
                                    'T' GroupExpressionType,";
            }

            //Opção para estoque boutique ou semente
            if (parametros.TipoDivergencias == 1)
            {
                sql += $@" PII.CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
	                                PII.CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
	                                PII.CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
	                                PII.CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
                                    {divergenciaBoutique} DivergenciaBoutique,
                                    'B' GroupExpressionType,";
            }

            //Opção para estoque contábil
            if (parametros.TipoDivergencias == 2)
            {
                sql += $@" PII.CONTAGEM_1 Contagem1,
	                                PII.CONTAGEM_2 Contagem2,
	                                PII.CONTAGEM_3 Contagem3,
	                                PII.CONTAGEM_4 Contagem4,
                                    {divergencia} Divergencia,
                                    'E' GroupExpressionType,";
            }

            // Location text joins zone, street, shelf unit, shelf and number, left-padding street,
            // shelf unit and number below 10 with '0'; no separator is placed between shelf unit
            // and shelf, so zone A, street 5, unit 12, shelf B, number 3 gives "A 05 12B 03".
            sql += $" ({CNPUtils.SQLConcatCampos(dataBaseName, "PIR.LOCACAO_ZONA", "' '", @"(CASE
		            WHEN PIR.LOCACAO_RUA < 10 THEN CONCAT('0', CAST(PIR.LOCACAO_RUA AS VARCHAR(2)))
		            ELSE CAST(PIR.LOCACAO_RUA AS VARCHAR(2))
	            END)", "' '", @"(CASE
		            WHEN PIR.LOCACAO_ESTANTE < 10 THEN CONCAT('0', CAST(PIR.LOCACAO_ESTANTE AS VARCHAR(3)))
		            ELSE CAST(PIR.LOCACAO_ESTANTE AS VARCHAR(3))
	            END)", "PIR.LOCACAO_PRATELEIRA", "' '", @"(CASE
		            WHEN PIR.LOCACAO_NUMERO < 10 THEN CONCAT('0', CAST(PIR.LOCACAO_NUMERO AS VARCHAR(3)))
		            ELSE CAST(PIR.LOCACAO_NUMERO AS VARCHAR(3))
	            END)")}) Locacao,";

            sql += @"  PIR.LOCACAO_ZONA LocacaoZona,
						PIR.LOCACAO_RUA LocacaoRua,
						PIR.LOCACAO_ESTANTE LocacaoEstante,
						PIR.LOCACAO_PRATELEIRA LocacaoPrateleira,
						PIR.LOCACAO_NUMERO LocacaoNumero,
                        PIE.CODIGO_INVERTIDO CodigoInvertido";

            
            // Inventory items are joined to their dealer item (location, ABC/XYZ class) and stock
            // item (description, group, category); :Empresa, :Revenda and :SeqContagem are bound
            // from the parametros object.
            sql += @"  FROM
	                        PEC_ITEM_INVENTARIO PII
                        INNER JOIN PEC_ITEM_REVENDA PIR ON
	                        PIR.EMPRESA = PII.EMPRESA
	                        AND PIR.REVENDA = PII.REVENDA
	                        AND PIR.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON
	                        PIE.EMPRESA = PII.EMPRESA
	                        AND PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
                        WHERE
                            PII.EMPRESA = :Empresa
	                        AND PII.REVENDA = :Revenda
                            AND PII.SEQ_CONTAGEM = :SeqContagem";

            // sqlConsulta is appended straight after the WHERE, so each filter must begin with "
            // AND"; sqlOrdenacao must be empty or a complete ORDER BY clause.
            sql += sqlConsulta;
            sql += sqlOrdenacao;

            return sql;
        }

        private string SqlOrderBy(int ordem)
        {
            var sql = " ORDER BY";

            switch (ordem)
            {
                // Clearing the clause leaves the query unordered; ObterListaDivergenciasInventario
                // then sorts the rows in memory by location.
                case 0://Por ordem alfabetica
                    sql = "";
                    break;
                case 1://Grupo
                    sql += @"  PIE.GRUPO,
                                    PIE.CODIGO_INVERTIDO";
                    break;
                case 2://categoria
                    sql += @"  PIE.CATEGORIA,
                                    PIE.CODIGO_INVERTIDO";
                    break;
                case 3://classificação
                    // Classification ordering sorts by ABC class, then XYZ class, then inverted
                    // code.
                    sql += @"  PIR.CLASS_ABC,
                                    PIR.CLASS_XYZ,
                                    PIE.CODIGO_INVERTIDO";
                    break;
                case 4://Código
                    sql += " PIE.ITEM_ESTOQUE_PUB";
                    break;
            }
            return sql;
        }

        public List<PecDivergenciasInventarioModel> ObterListaDivergenciasInventario(PecParametrosDivergenciasInventarioModel parametros)
        {
            var sql = "";
            var filtros = "";

            //Calculos divergencias
            var divergencia = $"DIVERGENCIA_{parametros.SeqContagem}";
            var divergenciaBoutique = $"DIVERGENCIA_BOUTIQUE_{parametros.SeqContagem}";

            // The boutique-stock setting is read per company and dealer on every call.
            var controlaEstoqueBoutique = new PecParametroModulo().ControlaEstoqueBoutique(parametros.Empresa, parametros.Revenda);

            // Rows with SITUACAO 'F' are excluded only when boutique stock is controlled and
            // SomenteDivergenciasContabeis is set.
            if (controlaEstoqueBoutique && parametros.SomenteDivergenciasContabeis)
            {
                filtros += " AND PII.SITUACAO <> 'F' ";
            };

            //Se não controlar estoque boutique, força apenas para o estoque contabil.
            if (!controlaEstoqueBoutique)
            {
                // This changes the caller's parametros object, and SqlDivergenciasInventario reads
                // the same field, so the selected columns stay consistent with the filter chosen
                // below.
                parametros.TipoDivergencias = 2;
            }

            //Opção para todas as divergencias
            if (parametros.TipoDivergencias == 0)
            {
                // Type 0 keeps an item when either divergence is nonzero; items with both at zero
                // are omitted.
                filtros += $" AND (({divergencia} <> 0) OR ({divergenciaBoutique} <> 0 ))";
            }

            //Opção para estoque boutique ou semente
            if (parametros.TipoDivergencias == 1)
            {
                filtros += $" AND {divergenciaBoutique} <> 0 ";
            }

            //Opção para estoque contábil
            if (parametros.TipoDivergencias == 2)
            {
                filtros += $" AND {divergencia} <> 0 ";
            };


            //Preencher filtros
            sql = SqlDivergenciasInventario(parametros, filtros, SqlOrderBy(parametros.Ordem));

            // The same parametros object supplies the :Empresa, :Revenda and :SeqContagem bind
            // values.
            var resultSQL = DbContext.ObterLista<PecDivergenciasInventarioModel>(sql, parametros);

            // With no ORDER BY in the SQL, rows are sorted here by zone, street, shelf unit,
            // shelf, number and then inverted code.
            if (parametros.Ordem == 0)
            {
                resultSQL = resultSQL
                    .OrderBy(x => x.LocacaoZona)
                    .ThenBy(x => x.LocacaoRua)
                    .ThenBy(x => x.LocacaoEstante)
                    .ThenBy(x => x.LocacaoPrateleira)
                    .ThenBy(x => x.LocacaoNumero)
                    .ThenBy(x => x.CodigoInvertido)
                    .ToList();
            };

            return resultSQL;
        }

        /// <summary>
        /// Both values are gathered for the screen: the boutique-stock flag, and the user's
        /// functions limited to the single code in the array.
        /// </summary>
        public PecConfiguracaoDivergenciaInventarioModel ObterConfiguracaoDivergenciasInventario(int empresa, int revenda, int usuario)
        {
            var configuracao = new PecConfiguracaoDivergenciaInventarioModel();

            configuracao.ControlaEstoqueBoutique = new PecParametroModulo().ControlaEstoqueBoutique(empresa, revenda);
            configuracao.FuncoesUsuario = Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 340 });

            return configuracao;
        }
    }
}
