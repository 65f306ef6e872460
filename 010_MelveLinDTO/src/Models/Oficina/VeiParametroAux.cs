/*
 * Four optional settings, two characters and two integers. Each defaults to null, so an unset
 * value differs from zero and from any character.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class VeiParametroAux
    {
        public char? IntegraOsInterna { get; set; } = null;
        public int? Despesa { get; set; } = null;
        public int? CategoriaOs { get; set; } = null;
        public char? BuscaDespesaEmpresa { get; set; } = null;
    }
}
