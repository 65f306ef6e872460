/*
 * Device registration record keyed by the integer dispositivo, with a lighter DispositivoAlias
 * type that carries just the alias text.
 */
namespace MelveLin.DTO.Models.Financeiro.Cadastros
{
    using System.ComponentModel.DataAnnotations;

    public class DispositivoModels
    {
        [Required, Key]
        public int dispositivo { get; set; }
        public string? alias { get; set; }
        public string? idDispositivo { get; set; }
        public string pinTempo { get; set; }
        public DateTime? dataValidade { get; set; }
    }
    public class DispositivoAlias
    {
        public string? alias { get; set; }
    }
}
