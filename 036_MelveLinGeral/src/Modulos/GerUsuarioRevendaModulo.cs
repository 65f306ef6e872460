/*
 * Serves the user-to-company/branch table GER_USUARIO_REVENDA in two ways. It configures and runs
 * SelRegistro pickers that list a user's company/branch pairs, active users with their default
 * pair, or manager users. It also reads single rows or columns through DbContext, with empresa,
 * revenda and usuario as bound parameters. The pickers read the usuario and Selecionados
 * properties of the filter object passed in, so a caller sets those on a module instance first.
 * Where the column name comes from the caller, ValidarNomeColuna checks it before it is pasted
 * into the SQL text, since a column name cannot be bound as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerUsuarioRevendaModulo : BaseModulo
    {
        /// <summary>
        /// User code read by SelRegistroGerUsuarioRevenda and written into its SQL text as a
        /// number.
        /// </summary>
        public int usuario { get; set; }
        /// <summary>
        /// Handed unchanged to the fSelecionados of every picker in this class.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// The company/branch picker of the user (indice 0) with multiple choice, as the user
        /// register screen opens it.
        /// </summary>
        public SelRegistro SelRegistroGerUsuarioRevenda(GerUsuarioRevendaModulo pFiltro)
        {
            return SelRegistroGerUsuarioRevenda(pFiltro, true, 0);
        }

        /// <summary>
        /// indice chooses the query: 0 lists the user's EMPRESA/REVENDA pairs with key fields Emp
        /// and Rev, and 1 throws a BeltaroException before anything runs. After the switch, fIndice
        /// is set to 0 whatever indice was, and execute() runs only after every property is
        /// assigned.
        /// </summary>
        public SelRegistro SelRegistroGerUsuarioRevenda(GerUsuarioRevendaModulo pFiltro, bool MultiplaEscolha, int indice)
        {
            var xSelRegistro = new SelRegistro();

            switch (indice)
            {
                case 0:
                    xSelRegistro.fChaveTipoString = false;
                    xSelRegistro.fCampoChave = "Emp;Rev";
                    xSelRegistro.fSeparadorCampo = ".";
                    xSelRegistro.fSeparadorRegistro = ",";
                    xSelRegistro.fCommandText =
                        $"select EMPRESA, REVENDA from GER_USUARIO_REVENDA where USUARIO = {pFiltro.usuario} ";
                    xSelRegistro.Colunas = new[] { "Emp", "Rev" };

                    break;
                case 1:
                    throw new BeltaroException("SelRegistro removido.");
            }
            xSelRegistro.fIndice = 0;
            xSelRegistro.fMultiplaEscolha = MultiplaEscolha;
            xSelRegistro.fSelecionados = pFiltro.Selecionados;

            xSelRegistro.execute();

            return xSelRegistro;
        }

        /// <summary>
        /// The users whose menus will be copied, with multiple choice ("Selecione Usuários").
        /// </summary>
        public SelRegistro SelRegistroCopiaMenus(GerUsuarioRevendaModulo pFiltro)
        {
            return SelRegistroCopiaMenus(pFiltro, true);
        }

        /// <summary>
        /// Lists active users (ATIVO = 'S') with codes above zero, ordered by login, each with
        /// their default company/branch shown as a single text.
        /// </summary>
        public SelRegistro SelRegistroCopiaMenus(GerUsuarioRevendaModulo pFiltro, bool MultiplaEscolha)
        {
            var xSelRegistro = new SelRegistro();

            xSelRegistro.fCaption = "Selecione Usuários";
            xSelRegistro.fChaveTipoString = false;
            xSelRegistro.fSeparadorCampo = "§";
            xSelRegistro.fSeparadorRegistro = "<|>";
            xSelRegistro.fCampoChave = "Código;Login;Nome;Rev.Padrão";
            xSelRegistro.Colunas = new[] { "Código", "Login", "Nome", "Rev.Padrão" };

            // The subquery casts EMPRESA to char(6) and REVENDA to char(2), trims both and joins
            // them with a dot, so EMPRESA 1 and REVENDA 3 give '1.3'. min() keeps one value when a
            // user has several PADRAO = 'S' rows, and the column is NULL when the user has none.
            xSelRegistro.fCommandText = @"
                         select USUARIO,     
                          LOGIN, 
                          NOME,  
                          (select min(CONCAT(CONCAT(TRIM(cast(GUR.EMPRESA as char(6))), '.'), TRIM(cast(GUR.REVENDA as char(2)))))
                           from GER_USUARIO_REVENDA GUR 
                           where GUR.USUARIO = GUS.USUARIO 
                             and GUR.PADRAO = 'S') REVENDA_PADRAO 
                     from GER_USUARIO GUS 
                    where USUARIO > 0 
                    and ATIVO = 'S'
                    order by LOGIN";

            xSelRegistro.fIndice = 0;
            xSelRegistro.fMultiplaEscolha = MultiplaEscolha;
            xSelRegistro.fSelecionados = pFiltro.Selecionados;

            xSelRegistro.execute();

            // Columns 2 and 3 are NOME and REVENDA_PADRAO. A DBNull there gives "" through
            // ToString(), so the test catches it and the cell is rewritten as "", and the caller
            // reads text instead of DBNull from those cells.
            foreach (DataRow dr in xSelRegistro.FTClientDataSet.Rows)
            {
                if (string.IsNullOrEmpty(dr[2].ToString()))
                    dr[2] = "";

                if (string.IsNullOrEmpty(dr[3].ToString()))
                    dr[3] = "";
            }

            return xSelRegistro;
        }

        /// <summary>
        /// Single-choice picker of users whose STATUS is 'G'. Unlike the other pickers, it sets no
        /// record separator.
        /// </summary>
        public SelRegistro SelRegistroBuscaGerente(GerUsuarioRevendaModulo pFiltro)
        {
            var sqlComando = "select USUARIO, NOME from GER_USUARIO  where STATUS = 'G'";
            var xSelRegistro = new SelRegistro();
            xSelRegistro.fCaption = "Selecione Gerente";
            xSelRegistro.fChaveTipoString = false;
            xSelRegistro.fCampoChave = "Cód;Nome";
            xSelRegistro.fSeparadorCampo = ".";
            xSelRegistro.fCommandText = sqlComando ?? "";
            xSelRegistro.Colunas = new[] { "Cód", "Nome" };

            xSelRegistro.fIndice = 0;
            xSelRegistro.fMultiplaEscolha = false;
            xSelRegistro.fSelecionados = pFiltro.Selecionados;

            xSelRegistro.execute();

            return xSelRegistro;
        }

        /// <summary>
        /// tipoImpressora names the column to read, so it passes through ValidarNomeColuna before
        /// being concatenated into the SELECT; the three keys stay bound parameters.
        /// </summary>
        public int? AchaImpressoraPadraoUsuario(int empresa, int revenda, int usuario, string tipoImpressora)
        {
            string selectText = @"SELECT " + ValidarNomeColuna(tipoImpressora) + @" FROM GER_USUARIO_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND USUARIO = :usuario";

            return DbContext.ObterScalar<int?>(selectText,
                                                new
                                                {
                                                    @empresa = empresa,
                                                    @revenda = revenda,
                                                    @usuario = usuario
                                                });
        }

        /// <summary>
        /// Returns every company/branch pair linked to the user, with the columns aliased to the
        /// GerRevendaBaseModel property names.
        /// </summary>
        public List<GerRevendaBaseModel> ObterEmpresaRevenda(int pUsuario)
        {
            var selectText = $@"Select EMPRESA Empresa, REVENDA Revenda From GER_USUARIO_REVENDA Where USUARIO = :Usuario";
            return DbContext.ObterLista<GerRevendaBaseModel>(selectText, new
            {
                Usuario = pUsuario
            });
        }

        /// <summary>
        /// Reads the pair flagged PADRAO = 'S' for the user through DbContext.Obter.
        /// </summary>
        public GerRevendaBaseModel GetEmpresaRevendaUsuarioPadrao(int codigoUsuario)
        {
            const string sqlEmpRev = @"SELECT EMPRESA Empresa, REVENDA Revenda FROM GER_USUARIO_REVENDA 
                                    WHERE USUARIO = :codigoUsuario 
                                    AND PADRAO = 'S'";

            return DbContext.Obter<GerRevendaBaseModel>(sqlEmpRev, new
            {
                codigoUsuario = codigoUsuario
            });
        }

        public int? RetornaCaixaUsuario(int empresa, int revenda, int usuario)
        {
            string selectText = @"SELECT CAIXA FROM GER_USUARIO_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND USUARIO = :usuario";

            return DbContext.ObterScalar<int?>(selectText,
                                                new
                                                {
                                                    @empresa = empresa,
                                                    @revenda = revenda,
                                                    @usuario = usuario
                                                });
        }

        /// <summary>
        /// The inner join to FIN_CAIXA returns a row only when the user's CAIXA exists in FIN_CAIXA
        /// for the same company and branch. The left join to FAT_IMPRESSORA_FISCAL keeps that row
        /// even when the cash register's printer has no fiscal record, and NumeroSerie and
        /// ModeloImpressora are then NULL.
        /// </summary>
        public BuscaCaixaModel BuscaCaixa(int empresa, int revenda, int usuario)
        {
            var xSql = @"SELECT GUR.CAIXA Caixa, 
						  FCX.DES_CAIXA DesCaixa, 
						  FCX.IMPRESSORA Impressora, 
                          FIMP.NUMERO_SERIE NumeroSerie, 
						  FIMP.MODELO_IMPRESSORA ModeloImpressora
                     FROM GER_USUARIO_REVENDA GUR 
                    INNER JOIN FIN_CAIXA FCX ON (GUR.EMPRESA = FCX.EMPRESA 
                                            AND  GUR.REVENDA = FCX.REVENDA) AND (GUR.CAIXA = FCX.CAIXA) 
                    LEFT OUTER JOIN FAT_IMPRESSORA_FISCAL FIMP ON (FIMP.EMPRESA = FCX.EMPRESA 
                                                              AND FIMP.REVENDA = FCX.REVENDA 
                                                              AND FIMP.IMPRESSORA = FCX.IMPRESSORA )
                    WHERE GUR.EMPRESA = :empresa
                      AND GUR.REVENDA = :revenda
                      AND GUR.USUARIO = :usuario ";
            return DbContext.Obter<BuscaCaixaModel>(xSql, new {empresa = empresa, revenda = revenda, usuario = usuario});
        }

        /// <summary>
        /// Reads any single column: field is validated and then upper-cased before it goes into the
        /// SELECT, so 'caixa' becomes CAIXA. transaction is handed on to ObterScalar, so the read
        /// can run inside a transaction the caller already has open.
        /// </summary>
        public T ObterCampo<T>(int empresa, int revenda, int usuario, string field, IDbTransaction transaction = null)
        {
            var sql = $@"   SELECT
                                        {ValidarNomeColuna(field).ToUpper()}
                                    FROM
                                        GER_USUARIO_REVENDA
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND USUARIO = :Usuario";
            return DbContext.ObterScalar<T>(sql, new { Empresa = empresa, Revenda = revenda, Usuario = usuario },
                transaction);
        }

        /// <summary>
        /// Accepts only a letter or underscore followed by letters, digits or underscores, such as
        /// 'caixa'. Null, an empty string, or text with spaces, dots or quotes throws an
        /// ArgumentException, so only a bare identifier reaches the SQL.
        /// </summary>
        private static string ValidarNomeColuna(string nomeColuna)
        {
            if (nomeColuna == null || !Regex.IsMatch(nomeColuna, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nome de coluna inválido.", nameof(nomeColuna));

            return nomeColuna;
        }
    }
}
