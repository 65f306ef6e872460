using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Financeiro.Alcadas
{
    /// <summary>
    /// User within an approval-limit group. Range limits apply only under data-annotation
    /// validation, and the messages on Usuario and Grupo both speak of empresa.
    /// </summary>
    public class UsuarioAlcadaResult
    {
        /// <summary>
        /// Usuario do GER_ALCADA.
        /// </summary>
        [Range(1, 99999, ErrorMessage = "Identificador de empresa pode ter um máximo de 5 digitos")]
        public int Usuario { get; set; }

        /// <summary>
        /// Código da alçada (GER_ALCADA.ALCADA)
        /// </summary>
        [Range(1, 999, ErrorMessage = "Identificador de empresa pode ter um máximo de 3 digitos")]
        public int Grupo { get; set; }

        /// <summary>
        /// Nome do grupo da alçada.
        /// </summary>
        public string NomeGrupo { get; set; }

        /// <summary>
        /// Login de acesso a aplicação.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Nome do usuário.
        /// </summary>
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Código do cargo ocupado pelo usuario.
        /// </summary>
        public int CodCargo { get; set; }

        /// <summary>
        /// Nome do cargo ocupado pelo usuario.
        /// </summary>
        public string DesCargo { get; set; }

        /// <summary>
        /// Empresas e revendas do usuario.
        /// </summary>
        public List<EmpresaRevenda> RevendaUsuario { get; set; }

        /// <summary>
        /// RevendaUsuario starts null, not empty, so callers must check for null before iterating.
        /// </summary>
        public UsuarioAlcadaResult()
        {
            this.RevendaUsuario = null;
        }
    }

    /// <summary>
    /// Company and dealer pair. Empresa must be 1 to 999999 and Revenda 1 to 99 when validated.
    /// </summary>
    public class EmpresaRevenda
    {
        /// <summary>
        /// Código da empresa da revenda.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda.
        /// </summary>
        [Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }
    }
}
