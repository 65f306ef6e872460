/*
 * Holds an optional order-type code of up to six characters and a company number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoCapaAux
    {
        [MaxLength(6)] public string TipoOs { get; set; }

        public int? Empresa { get; set; }
    }
}
