/*
 * Data is a non-nullable DateTime, so an omitted value arrives as DateTime.MinValue rather than
 * null.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class QuadroDeEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public DateTime Data { get; set; }
    }
}
