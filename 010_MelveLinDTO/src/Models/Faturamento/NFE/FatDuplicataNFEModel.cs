/*
 * One duplicata: its number as text, a non-nullable DataVencimento that reads DateTime.MinValue
 * when unset, and a ValorDuplicata that reads 0.
 */
using MelveLin.DTO.Attributes;
using System;

namespace MelveLin.DTO.Models.Faturamento.NFE
{
    public class FatDuplicataNFEModel
    {
        public string NroDuplicata { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorDuplicata { get; set; }

    }
}
