/*
 * Standard observation entry keyed by Empresa, Revenda and ObservacaoPadrao, holding both a short
 * form in Abreviada and the full Observacao text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ObservacaoPadraoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ObservacaoPadrao { get; set; }
        public string Abreviada { get; set; }
        public string Observacao { get; set; }
    }
}
