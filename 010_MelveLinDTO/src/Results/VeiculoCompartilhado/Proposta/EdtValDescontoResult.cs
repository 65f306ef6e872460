/*
 * ValDesconto and PerDesconto are double while ValTotal is decimal, so mixing them needs explicit
 * casts.
 */
using System;

namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class EdtValDescontoResult
    {
        public Double ValDesconto { get; set; }
        public Double PerDesconto { get; set; }
        public decimal ValTotal { get; set; }
    }
}
