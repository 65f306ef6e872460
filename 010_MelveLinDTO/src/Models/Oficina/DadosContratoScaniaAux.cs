/*
 * Pairs a numeric contract identifier with its text; the contract tab model holds a list of these.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosContratoScaniaAux
    {
        public int IdContrato { get; set; }
        public string Contrato { get; set; }
    }

}
