/*
 * Holds query values: Empresa and Revenda default to 0, the dates and IdIntControle are nullable,
 * and a Descricao over 300 characters fails validation while null passes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class SisLogEcommerceConsultaRequest
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }

        [MaxLength(300)]
        public string Descricao { get; set; }
        public DateTime? DataInicioRegistroLog { get; set; }
        public DateTime? DataFinalRegistroLog { get; set; }
        public long? IdIntControle { get; set; }
    }
}
