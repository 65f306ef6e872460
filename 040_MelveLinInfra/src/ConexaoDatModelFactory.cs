/*
 * Reads the bracketed parameters of conexao.dat, from the configured root directory, into one
 * static dictionary that is loaded lazily on the first call of either public method. Make copies
 * the known keys into a ConexaoDatModel and takes the database password from senhabd.dat when
 * present. TagConexaoDatParam returns one raw value by key.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.Infra
{
    public class ConexaoDatModelFactory
    {
        /// <summary>
        /// Shared by every instance and both public methods. Keys use the default case-sensitive
        /// comparer, so "[database]=x" is stored as "database" and "DATABASE" does not find it.
        /// </summary>
        private static Dictionary<string, string> dicionarioValores = new();

        private static string CaminhoRaiz()
        {
            return ConfiguracoesAplicacaoModulo.ObterDiretorioRaizConfiguracoes();
        }

        // One load at a time: requests and services that start together read the same dictionary.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static bool CarregouConexaoDat()
        {
            // Once anything is loaded, the file is never read again. A file with no valid lines is
            // reread on every call.
            if (dicionarioValores != null && dicionarioValores.Count > 0)
            {
                return true;
            }

            string[] linhas = null;

            string caminhoCompletoArquivo = Path.Combine(CaminhoRaiz(), "conexao.dat");

            try
            {
                string[] linhasArquivo = File.ReadAllLines(caminhoCompletoArquivo);

                if (linhasArquivo.Length > 0)
                {
                    linhas = linhasArquivo;
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file surfaces as this exception, carrying the full path.
                throw new BeltaroException("Falha ao localizar o arquivo de configuração nos caminhos de pesquisa: " + caminhoCompletoArquivo, ex.ToString(), new System.Diagnostics.StackTrace(true));
            }

            if (linhas != null)
            {
                foreach (string linha in linhas)
                {
                    if (!string.IsNullOrWhiteSpace(linha) && !linha.StartsWith("//"))
                    {
                        // The line must start with the bracket, with no leading spaces. For
                        // example, "[DATABASE]=ORCL" matches "[DATABASE]=", which is trimmed to
                        // "DATABASE", and the value "ORCL" is kept.
                        Regex regexParametro = new Regex(@"^\[\w+\]\=", RegexOptions.IgnoreCase);

                        if (regexParametro.IsMatch(linha))
                        {
                            string nomeParametro = regexParametro.Match(linha).Value;

                            Regex regexTrim = new Regex(@"(^\[)|(\]\=)");
                            nomeParametro = regexTrim.Replace(nomeParametro, "");

                            // Only the anchored prefix is removed, so a value may be empty or
                            // contain further "=" signs and trailing spaces.
                            string valorParametro = regexParametro.Replace(linha, "");

                            // A repeated name overwrites the earlier line, so the last one wins.
                            dicionarioValores[nomeParametro] = valorParametro;
                        }
                    }
                }
            }

            return dicionarioValores != null && dicionarioValores.Count > 0;
        }

        public ConexaoDatModel Make()
        {
            string usuDefault = "CNP";
            string senDefault = "DEFAULT_DB_PASSWORD";
            string pathGeradoresConexao = CaminhoRaiz();

            // Returns null when nothing was parsed. A load exception is not caught here and
            // reaches the caller.
            if (!CarregouConexaoDat())
            {
                return null;
            }

            var conexao = new ConexaoDatModel();

            if (dicionarioValores.TryGetValue("BANCODADOS", out var bancoDados))
            {
                conexao.BancoDados = bancoDados;
            }

            if (dicionarioValores.TryGetValue("DATABASE", out var database))
            {
                conexao.Database = database;
            }

            if (dicionarioValores.TryGetValue("USUARIO_ORACLE", out var usuarioOracle))
            {
                conexao.UsuarioOracle = usuarioOracle ?? usuDefault;
            }
            else
            {
                // A missing USUARIO_ORACLE key falls back to the default user.
                conexao.UsuarioOracle = usuDefault;
            }

            if (dicionarioValores.TryGetValue("LOGINPADRAO", out var loginPadrao))
            {
                conexao.LoginPadrao = loginPadrao;
            }

            if (dicionarioValores.TryGetValue("SENHAPADRAO", out var senhaPadrao))
            {
                conexao.SenhaPadrao = senhaPadrao;
            }

            try
            {
                string caminhoArqSenha = Path.Combine(pathGeradoresConexao, "senhabd.dat");

                if (File.Exists(caminhoArqSenha))
                {
                    // Only the first line is read, as ISO-8859-1, then passed to Decriptografa. An
                    // empty file throws here and takes the fallback.
                    senDefault = File.ReadAllLines(caminhoArqSenha, Encoding.GetEncoding("iso-8859-1"))[0];
                    senDefault = CNPUtilsInfra.Decriptografa(senDefault);
                }
            }
            catch (Exception)
            {
                // Any read or Decriptografa failure keeps the built-in default.
                senDefault = "DEFAULT_DB_PASSWORD";
            }

            // UsuarioBancoDeDados always receives the default user, not the USUARIO_ORACLE value.
            conexao.UsuarioBancoDeDados = usuDefault;
            conexao.SenhaBancoDeDados = senDefault;

            return conexao;
        }

        public static string TagConexaoDatParam(string tag)
        {
            try
            {
                // Every failure, including a missing file, is swallowed, so null means either an
                // absent key or a failed load.
                if (CarregouConexaoDat() && dicionarioValores.TryGetValue(tag, out var valorTag))
                {
                    return valorTag;
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
