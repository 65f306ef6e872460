/*
 * Holds one boolean flag and one selection string, with no validation attributes on either.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AvaliacaoOpcional
    {
        public Boolean NaoAlterarOpcional { get; set; }
        public String SelRegistroOpcional { get; set; }
    }
}
