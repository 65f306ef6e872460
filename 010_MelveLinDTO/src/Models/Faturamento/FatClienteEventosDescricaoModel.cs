/*
 * Event row with an added Descricao that has no Column attribute.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEventosDescricaoModel : FatClienteEventosModel
    {
        public string Descricao { get; set; }
    }
}
