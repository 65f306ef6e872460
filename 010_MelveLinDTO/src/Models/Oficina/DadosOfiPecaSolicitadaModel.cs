/*
 * Extends OfiPecaSolicitadaModel with one extra long field, NroOrcamento.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOfiPecaSolicitadaModel : OfiPecaSolicitadaModel
    {
        public long NroOrcamento { get; set; }
    }
}
