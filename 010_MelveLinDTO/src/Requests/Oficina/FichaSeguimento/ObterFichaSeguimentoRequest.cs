/*
 * Lookup by chassis; the Completa variant inherits the required chassis and adds the user.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class ObterFichaSeguimentoRequest
    {
        [Required]
        public string Chassi { get; set; }
    }

    public class ObterFichaSeguimentoCompletaRequest : ObterFichaSeguimentoRequest
    {
        public int Usuario { get; set; }
    }
}
