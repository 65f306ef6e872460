/*
 * Holds the integer number, the series string and a DateTime for one entry note, all without
 * validation.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosNfEntradaModel
    {
        public int NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public DateTime DataEntradaSaida { get; set; }
    }
}
