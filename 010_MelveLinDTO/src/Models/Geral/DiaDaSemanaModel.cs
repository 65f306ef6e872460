/*
 * Converts between weekday names and indices 0–6 in both directions, with "domingo" as 0. Unknown
 * input in either direction maps to 0 or "Domingo".
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public static class DiaDaSemanaModel
    {
        /// <summary>
        /// The input is lowercased before each comparison, so "Terca" and "TERÇA" both give 2. Any
        /// other text, including an empty string, gives 0, the same as "domingo". A null dia throws
        /// on ToLower.
        /// </summary>
        public static int DiaDaSemana(string dia)
        {
            if (dia.ToLower() == "domingo")
            {
                return 0;
            }
            else if (dia.ToLower() == "segunda")
            {
                return 1;

            }
            else if(dia.ToLower() == "terça")
            {
                return 2;
            }
            else if (dia.ToLower() == "terca")
            {
                return 2;
            }
            else if (dia.ToLower() == "quarta")
            {
                return 3;

            }
            else if (dia.ToLower() == "quinta")
            {
                return 4;
            }
            else if (dia.ToLower() == "sexta")
            {
                return 5;

            }
            else if (dia.ToLower() == "sabado")
            {
                return 6;
            }
            else if (dia.ToLower() == "sábado")
            {
                return 6;
            }

            return 0;
        }
        /// <summary>
        /// Out-of-range indices are set to 0, so DiaDaSemana(7) returns "Domingo" rather than
        /// throwing.
        /// </summary>
        public static string DiaDaSemana(int dia)
        {
            // The outputs use accented spellings, which the string overload accepts back after
            // lowercasing.
            var diaSemana = new[] { "Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sábado" };

            if(dia < 0 || dia > 6)
            {
                dia = 0;
            }

            return diaSemana[dia];

        }
    }
}
