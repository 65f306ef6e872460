/*
 * Pairs a situation with a destination situation within a company, using the same lowercase member
 * names as VeiTipoSituacaoDestinoModels.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiTipoSituacaoRelacaoModel
    {
        public int empresa { get; set; }
        public string situacao { get; set; }
        public string situacaoDestino { get; set; }
    }
}
