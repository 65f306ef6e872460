/*
 * Updates the next number stored for a numerator in GER_NUMERADOR, refusing a value that does not
 * exceed what the target table already holds. Put calls ValidaCampos, which probes the database
 * for the named column and for EMPRESA and REVENDA columns. ValidaCampos stores the answers in
 * instance fields that Put then reads, so the two calls share state on one instance. Put then
 * finds the current maximum, compares it, updates the row and logs the change.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Modulos.Geral.Cadastro
{
    /// <summary>
    /// Metodos usados na tela de Manutenção de Numeradores.
    /// </summary>
    public class ManutencaoNumeradoresModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Results of the last ValidaCampos call; Put reads them right after calling it.
        /// </summary>
        private bool existeCampo;
        private bool existeEmpresa;
        private bool existeRevenda;

        /// <summary>
        /// Highest value found by the last Put, or 0 when no row matched.
        /// </summary>
        public int resultadoMax;
        private DataSet dataSet = new DataSet();

        /// <summary>
        /// Retorna um select padrão utilizado nos métodos do <see cref="ManutencaoNumeradoresModulo" />.
        /// </summary>
        private static string GetSelectString()
        {
            // The aliases match the ManutencaoNumeradoresModels property names, so DbContext.Obter
            // can fill the model that is read before an update.
            return $@"select EMPRESA as empresa,
                            REVENDA as revenda,
                            NUMERADOR as numerador,
                            TABELA as tabela,
                            PROXIMO_NUMERO as proximoNumero
                       from GER_NUMERADOR ";
        }

        /// <summary>
        /// Verifica se o nome informado pode ser usado como nome de tabela ou campo.
        /// </summary>
        /// <param name="nome">Nome da tabela ou do campo.</param>
        private static bool NomeValido(string nome)
        {
            // Accepts only letters, digits, underscore, dollar sign, hash and dot, with at least
            // one character. "FAT_MOVIMENTO_CAPA" passes, while a name with a space or parenthesis
            // fails. These names are joined into SQL text in ValidaCampos and Put.
            return !string.IsNullOrEmpty(nome) && Regex.IsMatch(nome, @"^[A-Za-z0-9_$#.]+$");
        }

        /// <summary>
        /// <para>Metodo responsável por retornar um <see cref="DataSet"/> com a lista de Numeradores de determinada empresa e revenda.</para>
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <returns>Retorna um <see cref="DataSet"/> com a lista de Numeradores.</returns>
        public DataSet Get(int empresa, int revenda)
        {
            return _funcoesGerais.BuscaParametros(new string[] { "EMPRESA", "REVENDA", "NUMERADOR", "TABELA", "PROXIMO_NUMERO" }, "GER_NUMERADOR",
                                                                              new string[] { " EMPRESA =" + empresa.ToString() + " and REVENDA =" + revenda.ToString() });

        }

        /// <summary>
        /// <para>Metodo responsável por consultar se o campo existe na tabela informada.</para>
        /// </summary>
        /// <param name="tabela">Tabela</param>
        /// <param name="numerador">Numerador</param>
        public void ValidaCampos(string tabela, string numerador)
        {
            // GER_USUARIO is treated as having the field without any query. On this path
            // existeEmpresa and existeRevenda are not touched and keep their previous values.
            if (tabela == "GER_USUARIO")
            {
                existeCampo = true;
                return;
            }
            // Invalid names stop here, before any SQL is built from them.
            if (!NomeValido(tabela) || !NomeValido(numerador))
            {
                existeCampo = false;
                return;
            }
            // Each probe succeeds only if the referenced column exists in the table. The where
            // clauses make the two later queries fail when the table has no EMPRESA or no REVENDA
            // column.
            string strVerificaCampo = " select " + numerador + " from " + tabela;
            string strVerificaEmpresa = "select * from " + tabela + " where empresa = -1";
            string strVerificaRevenda = "select * from " + tabela + " where revenda = -1";

            try
            {
                // If this first query throws, the outer catch sets existeCampo to false. If
                // GetData returns null, all three flags are left unchanged.
                if (MelveLin.Utils.Conexao.GetInstance().GetData(strVerificaCampo) != null)
                {
                    existeCampo = true;
                    try
                    {
                        // Only whether the query throws matters; its result is discarded.
                        MelveLin.Utils.Conexao.GetInstance().GetData(strVerificaEmpresa);
                        existeEmpresa = true;
                    }
                    catch
                    {
                        existeEmpresa = false;
                    }
                    try
                    {
                        MelveLin.Utils.Conexao.GetInstance().GetData(strVerificaRevenda);
                        existeRevenda = true;
                    }
                    catch
                    {
                        existeRevenda = false;
                    }
                }
            }
            catch
            {
                existeCampo = false;
            }
        }

        public bool Put(ManutencaoNumeradoresModels model)
        {
            // Fills existeCampo, existeEmpresa and existeRevenda, which the branches below depend
            // on.
            ValidaCampos(model.tabela, model.numerador);
            // When the field is not found, the maximum check is skipped and the update still runs.
            if (existeCampo)
            {
                if (model.numerador.ToUpper() == "NUMERO_CUPOM")
                {
                    // For NUMERO_CUPOM, the maximum comes from FAT_MOVIMENTO_CAPA note numbers of
                    // series 'ECF' whose transaction type has TIPO 'S', limited to the model's
                    // empresa and revenda.
                    string strSelect = @"select max(FMC.NUMERO_NOTA_FISCAL) NUMERO
                                    from FAT_MOVIMENTO_CAPA FMC,
                                    FAT_TIPO_TRANSACAO FTT
                                    WHERE FMC.SERIE_NOTA_FISCAL = 'ECF'
                                    and FMC.EMPRESA = " + model.empresa + @"
                                    and FMC.REVENDA = " + model.revenda + @"
                                    and FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                                    and FTT.TIPO = 'S' ";
                    dataSet = MelveLin.Utils.Conexao.GetInstance().GetData(strSelect);
                    // A null MAX, which happens when no row matches, counts as 0.
                    resultadoMax = Convert.IsDBNull(dataSet.Tables[0].Rows[0][0]) ? 0 : Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                }
                else
                {
                    // The names are checked again because the GER_USUARIO shortcut in ValidaCampos
                    // sets existeCampo without validating them.
                    if (!NomeValido(model.numerador) || !NomeValido(model.tabela))
                    {
                        return false;
                    }
                    string strSelect = "select max(" + model.numerador + ") NUMERO from " + model.tabela;
                    // The filter follows the columns found. With both columns, it filters by
                    // empresa and revenda; with only EMPRESA, by empresa; otherwise the maximum
                    // covers the whole table.
                    if (existeEmpresa && existeRevenda)
                    {
                        strSelect = strSelect + " where EMPRESA =" + model.empresa + " and REVENDA =" + model.revenda;
                    }
                    else if (existeEmpresa)
                    {
                        strSelect = strSelect + " where EMPRESA =" + model.empresa;
                    }
                    dataSet = MelveLin.Utils.Conexao.GetInstance().GetData(strSelect);
                    resultadoMax = Convert.IsDBNull(dataSet.Tables[0].Rows[0][0]) ? 0 : Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                }

                // The new number must be greater than the current maximum. With a maximum of 150,
                // a proximoNumero of 150 returns false and 151 proceeds.
                if (resultadoMax.ToString().ToInt() >= model.proximoNumero)
                {
                    return false;
                }
            }

            // Read before the update so the log holds the old PROXIMO_NUMERO.
            ManutencaoNumeradoresModels source = DbContext.Obter<ManutencaoNumeradoresModels>($"{GetSelectString()} where EMPRESA = {model.empresa} and REVENDA = {model.revenda} and NUMERADOR = :numerador and TABELA = :tabela", new { model.numerador, model.tabela });

            string sql = @"update GER_NUMERADOR
                                   set PROXIMO_NUMERO = :proximoNumero
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NUMERADOR = :numerador
                                   and TABELA = :tabela";
            DbContext.Execute(sql, model);

            // "A" marks an alteration, keyed by empresa-revenda-numerador-tabela.
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "A", "GER_NUMERADOR", $"{model.empresa}-{model.revenda}-{model.numerador}-{model.tabela}", source, model);

            return true;
        }
    }
}
