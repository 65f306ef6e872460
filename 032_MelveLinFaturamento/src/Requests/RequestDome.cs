using MelveLin.DTO;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Faturamento.Requests
{
    internal class RequestDome
    {
    }

    /// <summary>
    /// Required on int does not catch a missing value, because an int defaults to 0 and is never
    /// null.
    /// </summary>
    public class Filial
    {
        /// <summary>
        /// Informe o Código da Empresa / Filial
        /// </summary>
        [Required(ErrorMessage = "Campo EMPRESA obrigatório. Não pode ser NULO ou VAZIO")]
        public int Empresa { get; set; }

        /// <summary>
        /// Informe o Código da Revenda / Matriz
        /// </summary>
        [Required(ErrorMessage = "Campo REVENDA obrigatório. Não pode ser NULO ou VAZIO")]
        public int Revenda { get; set; }
    }
}
