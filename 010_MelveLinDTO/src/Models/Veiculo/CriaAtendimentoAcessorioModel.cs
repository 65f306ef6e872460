/*
 * Six plain Int32 identifiers with no validation attributes, so any omitted value arrives as 0.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CriaAtendimentoAcessorioModel
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public Int32 Proposta { get; set; }
        public Int32 Negociacao { get; set; }
        public Int32 Usuario { get; set; }
        public Int32 Cliente { get; set; }
    }
}
