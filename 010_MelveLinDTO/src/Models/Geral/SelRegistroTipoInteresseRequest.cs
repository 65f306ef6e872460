/*
 * Extends BuscaSelRegistro with an Empresa number that has no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroTipoInteresseRequest : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
