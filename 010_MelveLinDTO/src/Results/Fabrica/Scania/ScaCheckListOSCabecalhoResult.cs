/*
 * Header data of a service-order checklist: model, chassis, plate, revision text, mileage as a
 * long, client, driver, technician and order number. The execution and delivery dates are
 * nullable, so an unset date is null rather than DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCheckListOSCabecalhoResult
    {
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string RevisaoXSML { get; set; }
        public long Km { get; set; }
        public DateTime? DataExecucao { get; set; }
        public string Cliente { get; set; }
        public string Motorista { get; set; }
        public DateTime? DataEntrega { get; set; }
        public string Tecnico { get; set; }
        public int NroOs { get; set; }
    }
}
