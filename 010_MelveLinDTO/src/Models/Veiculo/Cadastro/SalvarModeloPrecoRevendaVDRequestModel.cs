using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para salvar preço de venda direta por revenda
    /// </summary>
    public class SalvarModeloPrecoRevendaVDRequestModel: VeiModeloPrecoVDModel
    {
    }
}
