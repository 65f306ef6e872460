/*
 * Two plain data holders: default report fields (emission date, number, mechanic) and an update
 * request that pairs new record data with the identifier of the record to change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class CamposDefaultRelatorioVisitaModel
    {
        public DateTime DtaEmissao { get; set; }
        public string? NroRelatorio { get; set; }
        public int Mecanico { get; set; }
    }

    public class OfiRelatorioVisitaEstruturaUpdateModel
    {
        public OfiRelatorioVisitaCrudModel? NovosDadosRegistro { get; set; }
        public OfiRelatorioVisitaBaseModel? IdentificadorRegistro { get; set; }
    }
}
