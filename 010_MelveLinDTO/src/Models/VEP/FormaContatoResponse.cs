/*
 * Returns the contact forms together with the initiative code and two flags that tell whether the
 * initiative field and the client attendance list are visible.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class FormaContatoResponse
    {
        public char? Iniciativa { get; set; }
        public bool IniciativaVisivel { get; set; }
        public bool ListaAtendimentosClienteVisivel { get; set; }
        public List<FormaContatoIniciativaModel> ListaFormaContato { get; set; }
    }
}
