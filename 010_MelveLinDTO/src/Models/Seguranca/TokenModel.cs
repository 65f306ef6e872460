/*
 * Defines two user session shapes with the same fields, except that only DadosGeraTokenModel holds
 * Password. Both carry the user code and name, login, group, Empresa and Revenda codes, the active
 * session id and the list of contracted modules. Data can therefore move from the first type to
 * the second field by field, losing only the password.
 */
using MelveLin.Utils.Enums;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Seguranca
{
    public class DadosGeraTokenModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int CodigoUsuario { get; set; }
        public List<string> ModulosContratados { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long IdSessaoAtiva { get; set; }
        public string NomeUsuario { get; set; }
        public string Grupo { get; set; }
    }
    public class DadosTokenLoginModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoUsuario { get; set; }
        public long IdSessaoAtiva { get; set; }
        public string UserName { get; set; }
        public string NomeUsuario { get; set; }
        public string Grupo { get; set; }
        public List<string> ModulosContratados { get; set; }

    }
}
