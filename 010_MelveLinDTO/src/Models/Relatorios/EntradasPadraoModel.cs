/*
 * Report input shapes: an empty EntradasPadraoModel and an optional date range whose DataIncio and
 * DataFim both start as null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Relatorios
{
    public class EntradasPadraoModel
    {
    }

    public class DataPeriodoInicioFimModel 
    {
        public DateTime? DataIncio { get; set; } = null;
        public DateTime? DataFim { get; set; } = null;
    }
}
