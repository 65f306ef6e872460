/*
 * Holds Int32 identifiers, a text filter, a single-char setting and a non-nullable DateTime range;
 * ApuracaoGestaoCustosOrigemRequest derives from it and adds one field.
 */
using System;

namespace MelveLin.DTO.Requests.Gerencial
{
    public class ApuracaoGestaoCustosModuloRequest
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public string Departamento { get; set; }
        public char DataBase { get; set; }
        public DateTime AnoMesIni { get; set; }
        public DateTime AnoMesFim { get; set; }
    }
}
