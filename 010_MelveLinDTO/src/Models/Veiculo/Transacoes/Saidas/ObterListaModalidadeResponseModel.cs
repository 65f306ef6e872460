/*
 * Item of a modality list: a numeric Id paired with its Modalidade text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterListaModalidadeResponseModel
    {
        public int Id { get; set; }
        public string Modalidade { get; set; }
    }
}
