using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    /// <summary>
    /// Earliest source date of an operation, read to bound the datamart initial load.
    /// </summary>
    public class CargaInicialLote
    {
        public DateTime DtCargaInicial { get; set; }
    }
}
