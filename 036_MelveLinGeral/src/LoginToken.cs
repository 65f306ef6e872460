/*
 * Turns a username and password into a session token. ValidaLoginToken logs the request, asks
 * Login for the user's id, and rejects inactive or blocked users through UsuariosModulo. It can
 * also resolve a company CNPJ into an "Empresa.Revenda" code, then asks Login for the full result
 * and returns its token. Every failure surfaces as a BeltaroException.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Seguranca;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using System;
using System.Diagnostics;

namespace MelveLin.Geral
{
    /// <summary>
    /// Classe de login via token dos módulos
    /// </summary>
    public class LoginToken : BaseModulo
    {
        private readonly UsuariosModulo _usuariosModulo;

        public LoginToken()
        {
            _usuariosModulo = new UsuariosModulo();
        }

        /// <summary>
        /// Valida o Login do Usuario
        /// </summary>
        /// <param name="dadosLogin"></param>
        /// <returns>Retorna o Token</returns>
        public Token ValidaLoginToken(DadosUsuarioLoginModel dadosLogin, IFatVendedorModulo fatVendedorModulo = null)
        {
            var login = dadosLogin.username;
            var senha = dadosLogin.password;
            var login2 = new Login();

            // An empty username or password skips everything and falls through to the final
            // wrong-credentials exception.
            if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(senha))
            {
                SisLogSingleton.GravarLogAsync(new()
                {
                    Descricao = "Solicitação de token para o usuário " + dadosLogin.username,
                    Processo = EnumListaProcessos.WEB,
                    Operacao = 1
                }, EnumListaSeveridades.Informacao);

                Int32 IdUsuario = login2.ApolloLogin(login, senha);

                // Any non-negative id, zero included, counts as a known user. A negative id falls
                // through to the same wrong-credentials exception as missing credentials.
                if (IdUsuario >= 0)
                {
                    if (!_usuariosModulo.UsuarioAtivo(Convert.ToInt32(IdUsuario)))
                        throw new BeltaroException("Usuário inativo não permite Login.", new StackTrace(true));

                    if (_usuariosModulo.UsuarioBloqueado(Convert.ToInt32(IdUsuario)))
                        throw new BeltaroException("Usuário bloqueado não permite Login.\nFavor entrar em contato com o Administrador do Sistema para desbloqueio.", new StackTrace(true));

                    // Without a CNPJ, CodigoFilial stays null in the login request.
                    string empRev = null;
                    if (!string.IsNullOrEmpty(dadosLogin.cnpjEmpresa))
                    {
                        empRev = EmpresaRevendaCnpj(dadosLogin.cnpjEmpresa);
                    }

                    var login1 = new EfetuarLogin()
                    {
                        login = dadosLogin.username,
                        senha = dadosLogin.password,
                        CodigoFilial = empRev
                    };

                    ResultadoLogin result = login2.ApolloResultadoLogin(IdUsuario, login1, fatVendedorModulo);

                    // Any positive error count aborts with the result's messages as the exception
                    // text, so the success log is never written.
                    if (result.Resposta.Erro > 0)
                        throw new BeltaroException(result.Resposta.Mensagens.ToString(), new StackTrace(true));

                    SisLogSingleton.GravarLogAsync(new()
                    {
                        Descricao = "Token autorizado para o usuário " + dadosLogin.username,
                        Processo = EnumListaProcessos.WEB,
                        Operacao = 1
                    }, EnumListaSeveridades.Informacao);

                    return result.Token;
                }
            }
            throw new BeltaroException("O nome de usuário ou senha está incorreta.", new StackTrace(true));
        }

        /// <summary>
        /// Busca a empresa e revenda a partir do cnpj informado
        /// </summary>
        private string EmpresaRevendaCnpj(string cnpjEmpresa)
        {
            try
            {
                var empresaRevenda = string.Empty;
                var query = "select GR.EMPRESA as Empresa, GR.REVENDA as Revenda from GER_REVENDA GR ";

                // Inputs of 2 to 8 characters after trimming are matched by prefix. For example,
                // "1234567" pads to "01234567" and matches any CNPJ starting with it.
                if (cnpjEmpresa.Trim().Length > 1 && cnpjEmpresa.Trim().Length <= 8)
                {
                    cnpjEmpresa = cnpjEmpresa.PadLeft(8, '0');

                    query += $" where GR.CNPJ like '{cnpjEmpresa.Replace("'", "''")}%'";
                }
                else
                {
                    // Everything else, a single character included, is padded to 14 characters and
                    // matched exactly. For example, "1" becomes "00000000000001".
                    cnpjEmpresa = cnpjEmpresa.PadLeft(14, '0');
                    query += $" where GR.CNPJ = '{cnpjEmpresa.Replace("'", "''")}'";
                }

                query += " order by GR.REVENDA";

                EmpresaRevenda result = DbContext.Obter<EmpresaRevenda>(query);
                // No matching row raises an error instead of returning a null code.
                if (result == null)
                {
                    throw new BeltaroException("Empresa.Revenda não encontrado para o CNPJ: " + cnpjEmpresa, new StackTrace(true));
                }
                else
                {
                    // Empresa "1" and Revenda "3" give "1.3", which ValidaLoginToken passes on as
                    // CodigoFilial.
                    empresaRevenda = result.Empresa + "." + result.Revenda;
                }
                return empresaRevenda;
            }
            catch (Exception e)
            {
                // Every failure, including the not-found exception above, is rethrown as a new
                // BeltaroException that keeps only the message and takes its stack trace here.
                throw new BeltaroException(e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Row shape that the query's Empresa and Revenda aliases map onto.
        /// </summary>
        private class EmpresaRevenda
        {
            public string Empresa { get; set; }
            public string Revenda { get; set; }
        }
    }
}
