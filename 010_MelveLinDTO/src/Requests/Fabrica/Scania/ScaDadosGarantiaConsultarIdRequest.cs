/*
 * Defines two requests pairing IdGarantia with a Reclamacao or Reclamacao2 id, each bounded 0 to
 * 9999999999 with no Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2IdRequest
    {
        /// <summary>
        /// The upper bound exceeds int, so Range takes its double overload and compares the long as
        /// a double.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantiaReclama2 { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantia { get; set; }
    }

    public class ScaDadosGarantiaReclamacaoIdRequest
    {
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantiaReclama { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantia { get; set; }
    }
}
