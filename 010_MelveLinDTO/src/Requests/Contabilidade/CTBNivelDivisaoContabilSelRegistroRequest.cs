using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Contabilidade
{
    /// <summary>
    /// Classe para passagem de parâmetros do endpoint do CTBNivelDivisaoContabilSelRegistroRequest
    /// </summary>
    public class CTBNivelDivisaoContabilSelRegistroRequest
    {
        /// <summary>
        /// Niivel divisao contabil
        /// </summary>
        public string NivelDivisaoContabil { get; set; }
    }
}
