using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Financeiro.Alcadas
{
    /// <summary>
    /// Classe de resultado.
    /// </summary>
    public class GerRevendaAlcadasResult : GerEmpresaAlcadaResult
    {
        /// <summary>
        /// Código da revenda.
        /// </summary>
        [Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }
    }
}
