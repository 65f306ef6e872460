/*
 * Flat row of int, DateTime and string values centered on NroOs; it carries no JSON attributes, so
 * Newtonsoft.Json binds each key to the property of the same name.
 */
using System;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class OSGarantiasPendentesClaraResponse
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroOs { get; set; }

        public DateTime DtaEmissao { get; set; }

        public DateTime DtaEncerramento { get; set; }

        public int Quilometragem { get; set; }

        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string Chassi { get; set; }
    }


}
