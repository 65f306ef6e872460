/*
 * A visibility flag, false by default, plus a contract list that may be null or empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntOrdemServicoDadosGeraisAbaDadosContratoScania
    {
        public bool AbaVisivel { get; set; }
        public List<DadosContratoScaniaAux>? ListaContrato { get; set; }
    }
}
