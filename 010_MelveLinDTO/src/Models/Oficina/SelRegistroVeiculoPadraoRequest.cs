/*
 * Adds an integer client code to the BuscaSelRegistro search request.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroVeiculoPadraoRequest : BuscaSelRegistro
    {
        public int Cliente { get; set; }

    }
}
