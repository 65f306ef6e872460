using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para obter lista de preços de venda de modelo
    /// </summary>
    public class ObterListaModeloPrecoVendaRequestModel : VeiModeloPrecoBaseModel
    {
    }
}
