/*
 * Shapes a repair record from a web service. It holds the vehicle chassis, plate, optional
 * mileage, order, repair date, country, dealer data and workshop city, plus a list of jobs. Each
 * job has a number, group, item and causing part. Km is nullable while DtaReparo is not, so an
 * unset date reads as DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaWhiWebserviceResult
    {
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public int? Km { get; set; }
        public string Os { get; set; }
        public DateTime DtaReparo { get; set; }
        public string Pais { get; set; }
        public string Concessao { get; set; }
        public string Concessionaria { get; set; }
        public string CidadeOficina { get; set; }

        public List<Job> Jobs { get; set; }
    }

    public class Job
    {
        public int JobNumber { get; set; }
        public string GrupoAplicacao { get; set; }
        public string TipoLinha { get; set; }
        public string Produto { get; set; }
        public string TipoItem { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
        public string PecaCausadora { get; set; }
    }
}
