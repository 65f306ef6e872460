using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Financeiro.Alcadas
{
    /// <summary>
    /// Classe de resultado 
    /// </summary>
    public class GerEmpresaAlcadaResult
    {
        /// <summary>
        /// Código da empresa (GER_EMPRESA.EMPRESA)
        /// </summary>
        [Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Nome da empresa.
        /// </summary>
        public string Nome { get; set; }
    }
}
