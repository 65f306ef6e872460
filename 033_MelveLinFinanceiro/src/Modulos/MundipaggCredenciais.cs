/*
 * Holds a user name and password as two settable strings.
 */
namespace MelveLin.Financeiro.Modulos
{
    internal class MundipaggCredenciais
    {
        /// <summary>
        /// Both stay null until assigned.
        /// </summary>
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }
}
