/*
 * Adds a non-nullable movement date range to the shared load filters for vehicle loads.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiCargaVeiculoRequest : PlrApiCargaRequestModel
    {
        public DateTime DataInicioMovimentacao { get; set; }
        public DateTime DataFimMovimentacao { get; set; }
    }
}
