/*
 * Groups one user's justification entries under Empresa, Revenda and Usuario; nothing validates
 * the list, so it may be null or empty.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.CRM
{
    public class JustificarAgendasBloqueadasUsuarioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public List<JustificativaAgendasBloqueadasRequest> AgendasJustificadas { get; set; }
    }
}
