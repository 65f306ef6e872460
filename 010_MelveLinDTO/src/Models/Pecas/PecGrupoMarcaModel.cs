/*
 * Pairs a Marca string with an Int32 Grupo, with no validation or key attributes.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGrupoMarcaModel
    {
        public String Marca { get; set; }
        public Int32 Grupo { get; set; }
    }
}
