/*
 * Asks to set KmAtual for the vehicle with the given Chassi under an Empresa and Revenda; no field
 * has a validation attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class AtualizarKMRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int KmAtual { get; set; }
        public string Chassi { get; set; }
    }
}
