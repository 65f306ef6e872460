/*
 * Holds a user name and password pair as two settable strings.
 */
using Newtonsoft.Json;

namespace MelveLin.Application.Financeiro.Modulo
{
    internal class ConnectCredenciais
    {
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }
}
