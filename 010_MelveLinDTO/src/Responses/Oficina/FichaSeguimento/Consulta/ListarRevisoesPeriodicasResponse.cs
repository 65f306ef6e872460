/*
 * One periodic review row with the order number, an optional issue date, the mileage and a short
 * description.
 */
using System;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarRevisoesPeriodicasResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public int Kilometragem { get; set; }
        public string DescricaoResumida { get; set; }
    }
}
