using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Classe que representa a requisição de busca tipos de comercializacao para o seletor de resultado do componente HandleKeyUpSelRegistro.
    /// </summary>
    public class SelRegistroTipoComercializacaoRequest : BuscaSelRegistro
    {
        /// <summary>
        /// Sale type lookup for the HandleKeyUpSelRegistro selector, always scoped to one company.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
    }
}
