/*
 * Pairs a status code with the list of Consultants returned by a request.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ConsultantsGet
    {
        public int StatusCode { get; set; }

        public List<Consultants> Content { get; set; }
    }
}
