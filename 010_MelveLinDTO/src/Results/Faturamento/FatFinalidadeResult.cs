/*
 * Wraps a list of FatFinalidadeModel; the constructor starts the list empty, so callers can add
 * items without a null check.
 */
using MelveLin.DTO.Models.Faturamento;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Faturamento
{
    public class FatFinalidadeResult
    {
        public FatFinalidadeResult()
        {
            Finalidades = new List<FatFinalidadeModel>();
        }

        public List<FatFinalidadeModel> Finalidades { get; set; }
    }
}
