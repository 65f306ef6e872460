/*
 * Carries connection settings read from conexao.dat, plus the database user and password that the
 * factory resolves separately.
 */
namespace MelveLin.Infra
{
    public class ConexaoDatModel
    {
        #region propriedades do conexao.dat

        public string BancoDados { get; set; }
        public string Database { get; set; }
        public string UsuarioOracle { get; set; }
        public string LoginPadrao { get; set; }
        public string SenhaPadrao { get; set; }
        public string Editor { get; set; }
        #endregion

        /// <summary>
        /// The internal setters mean only the factory fills these, and it takes them from defaults
        /// and senhabd.dat rather than from conexao.dat keys.
        /// </summary>
        public string UsuarioBancoDeDados { get; internal set; }
        public string SenhaBancoDeDados { get; internal set; }

        public bool IsOracle
        {
            get { return BancoDados == "ORACLE"; }
        }

        public bool IsSqlServer
        {
            get { return BancoDados == "SQLSERVER"; }
        }

    }
}
