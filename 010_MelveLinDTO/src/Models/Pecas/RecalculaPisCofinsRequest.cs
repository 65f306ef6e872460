/*
 * Two nullable one-character switches, typed like CkbRecalculaNotasServico and
 * CkbRecalculaCustoMedio.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class RecalculaPisCofinsRequest
    {
        public Char? RecalculaNotasServico { get; set; }

        public Char? RecalculaCustoMedio { get; set; }
    }
}
